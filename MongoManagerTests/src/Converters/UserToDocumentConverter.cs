using System;
using AutoMapper;
using MongoDB.Driver;
using MongoManager.Tests.Entities;

namespace MongoManager.Tests.Converters
{
    /// <summary>
    /// AutoMapper Custom Type Converter
    /// Used for mapping the User Entity to a Mongo Document.
    /// The Document type is used in the data acces to MongoDB.
    /// </summary>
    public class UserToDocumentConverter : ITypeConverter<User, Document>
    {
        public Document Convert(User source, Document destination, ResolutionContext context)
        {
            Document document = new Document();

            // A user without an ID produces a document without "_id", so the store treats it as
            // new.
            if (!string.IsNullOrEmpty(source.ID))
                document["_id"] = new Oid(source.ID);

            if (!string.IsNullOrEmpty(source.UserName))
                document["UserName"] = source.UserName;

            if (!string.IsNullOrEmpty(source.EmailAddress))
                document["EmailAddress"] = source.EmailAddress;

            if (!string.IsNullOrEmpty(source.Password))
                document["Password"] = source.Password;

            // Dates are stored as strings from the current culture's ToString, and read back with
            // DateTime.Parse, so the round trip needs the same culture.
            if (source.RegistrationDate != DateTime.MinValue)
                document["RegistrationDate"] = source.RegistrationDate.ToString();

            if (source.LastLoginDate != DateTime.MinValue)
                document["LastLoginDate"] = source.LastLoginDate.ToString();

            return document;
        }
    }
}
