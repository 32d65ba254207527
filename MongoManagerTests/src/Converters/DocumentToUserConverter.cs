using System;
using MongoDB.Driver;
using AutoMapper;
using MongoManager.Tests.Entities;

namespace MongoManager.Tests.Converters
{
    /// <summary>
    /// AutoMapper Custom Type Converter
    /// Used for mapping the Mongo Document to a User Entity.
    /// The Document type is used in the data acces to MongoDB.
    /// </summary>
    public class DocumentToUserConverter : ITypeConverter<Document, User>
    {
        public User Convert(Document source, User destination, ResolutionContext context)
        {
            User user = new User();

            if (source["_id"] != null)
                user.ID = source["_id"].ToString().Trim().Substring(10, 24);         
            
            if (source["UserName"] != null)
                user.UserName = source["UserName"].ToString();

            if (source["EmailAddress"] != null)
                user.EmailAddress = source["EmailAddress"].ToString();

            if (source["Password"] != null)
                user.Password = source["Password"].ToString();

            // Parse throws if the stored text is not a date in the current culture, such as text
            // written under a different culture.
            if (source["RegistrationDate"] != null)
                user.RegistrationDate = DateTime.Parse(source["RegistrationDate"].ToString());

            if (source["LastLoginDate"] != null)
                user.LastLoginDate = DateTime.Parse(source["LastLoginDate"].ToString());
                        
            return user;
        }
    }
}
