/*
 * Holds one user's fields as plain properties over private fields, in the shape that the two
 * converters turn to and from a Mongo Document; neither converter reads or writes DatabaseName or
 * CollectionName.
 */
using System;

namespace MongoManager.Tests.Entities
{
    public class User : IMongoEntity
    {
        private string _emailAddress;
        private string _username;
        private string _password;
        private DateTime _registrationDate;
        private DateTime _lastLoginDate;
        private string _id;
        private string _databaseName;
        private string _collectionName;
        
        /// <summary>
        /// Both dates start at DateTime.MinValue, which UserToDocumentConverter treats as unset, so
        /// a user saved without dates gets no date fields in its document.
        /// </summary>
        public User()
        {
            this.RegistrationDate = DateTime.MinValue;
            this.LastLoginDate = DateTime.MinValue;
        }
        
        public string EmailAddress
        {
            get { return _emailAddress; }
            set { _emailAddress = value; }
        }

        public string UserName
        {
            get { return _username; }
            set { _username = value; }
        }

        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        public DateTime RegistrationDate
        {
            get { return _registrationDate; }
            set { _registrationDate = value; }
        }

        public DateTime LastLoginDate
        {
            get { return _lastLoginDate; }
            set { _lastLoginDate = value; }
        }
        
        /// <summary>
        /// When read back, this holds the 24 characters that DocumentToUserConverter cuts from the
        /// trimmed _id text, starting at index 10.
        /// </summary>
        public string ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public string DatabaseName
        {
            get { return _databaseName; }
            set { _databaseName = value; }
        }

        public string CollectionName
        {
            get { return _collectionName; }
            set { _collectionName=value;}
        }
    }
}
