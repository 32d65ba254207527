using System;
using System.Collections.Generic;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using MongoManager.Tests.Entities;
using AutoMapper;
using MongoDB.Driver;
using MongoManager.Tests.Converters;


namespace MongoManager.Tests
{
    /// <summary>
    /// Every test and the cleanup use the same database and "Users" collection, so counts in one
    /// test depend on the cleanup having emptied it after the previous test.
    /// </summary>
    [TestClass]
    public class MongoManagerTests
    {
        /// <summary>
        /// Default Constructor - Register mappers for user entity.
        /// </summary>
        public MongoManagerTests()
        {
            // These maps let a Document be turned into a User and back through the custom
            // converters; they are registered again each time the class is constructed.
            // Initialize throws when called again, so the earlier registration is reset first.
            Mapper.Reset();
            Mapper.Initialize(cfg =>
            {
                cfg.CreateMap<Document, User>()
                   .ConvertUsing<DocumentToUserConverter>();
                cfg.CreateMap<User, Document>()
                   .ConvertUsing<UserToDocumentConverter>();
            });
        }

        private const string DATABASE_NAME = "MongoManagerTestDB";
        private TestContext testContextInstance;

        /// <summary>
        ///Gets or sets the test context which provides
        ///information about and functionality for the current test run.
        ///</summary>
        public TestContext TestContext
        {
            get
            {
                return testContextInstance;
            }
            set
            {
                testContextInstance = value;
            }
        }

        /// <summary>
        /// Test Cleanup Method - Utilized to clean up any extraneous records from previous tests.
        /// </summary>
        [TestCleanup]
        public void MyTestCleanup()
        {
            // Deletes every user left in the collection after each test, so that the next test
            // starts with an empty "Users" collection.
            MongoManager<User> mgr = new MongoManager<User>(DATABASE_NAME, "Users");

            List<User> list = mgr.FindAll();

            foreach (User user in list)
            {
                mgr.Delete(user);
            }
        }

        /// <summary>
        /// Test case for the constructors: each reaches the server that its hosts name, a pair by
        /// its left server.
        /// </summary>
        [TestMethod]
        public void TestOpen()
        {
            User user = new User();
            user.UserName = "MyTest1";
            new MongoManager<User>(DATABASE_NAME, "Users").Save(ref user);

            Assert.AreEqual(1, new MongoManager<User>(DATABASE_NAME, "Users", "localhost", 27017).FindAll().Count);
            Assert.AreEqual(1, new MongoManager<User>(DATABASE_NAME, "Users", "localhost", 27017, "otherhost", 27018).FindAll().Count);
            Assert.AreEqual(1, new MongoManager<User>(DATABASE_NAME, "Users", "localhost", 27017, "otherhost", 27018, true).FindAll().Count);
            Assert.AreEqual(0, new MongoManager<User>(DATABASE_NAME, "Users", "localhost", 27018).FindAll().Count);
        }

        /// <summary>
        /// Test case for the Find method in the MongoManager class.
        /// </summary>
        [TestMethod]
        public void TestFind()
        {
            MongoManager<User> mgr = new MongoManager<User>(DATABASE_NAME, "Users");

            User query = new User();

            query.UserName = "MyTest1";
            query.Password = "testpassword";
            query.EmailAddress = "mytest@test.com";
            query.RegistrationDate = DateTime.Now;
            query.LastLoginDate = DateTime.Now;

            // Save takes the user by ref, so the instance may be replaced or given values by the
            // manager.
            mgr.Save(ref query);

            // The same user, once saved, is passed back as the query object to search by its
            // fields.
            List<User> users = mgr.Find(query);
            
            Assert.IsTrue(users.Count > 0);
        }

        /// <summary>
        /// Test case for the Delete method in the MongoManager class.
        /// </summary>
        [TestMethod]
        public void TestDelete()
        {
            MongoManager<User> mgr = new MongoManager<User>(DATABASE_NAME, "Users");

            User query = new User();

            query.UserName = "MyTest1";
            query.Password = "testpassword";
            query.EmailAddress = "mytest@test.com";
            query.RegistrationDate = DateTime.Now;
            query.LastLoginDate = DateTime.Now;

            mgr.Save(ref query);
            List<User> users = mgr.Find(query);

            // Assumes Find returned at least one user; an empty list would throw here instead of
            // failing the assertion.
            mgr.Delete(users[0]);
            
            users = mgr.Find(query);

            // Passes only if no stored user still matches the query after the delete.
            Assert.IsTrue(users.Count == 0);
        }

        /// <summary>
        /// Test case for the Save method_ test data gets inserted into the data store upon save.
        /// </summary>
        [TestMethod]
        public void TestInsert()
        {
            MongoManager<User> mgr = new MongoManager<User>(DATABASE_NAME, "Users");

            User query = new User();

            query.UserName = "MyTest1";
            query.Password = "testpassword";
            query.EmailAddress = "mytest@test.com";
            query.RegistrationDate = DateTime.Now;
            query.LastLoginDate = DateTime.Now;

            mgr.Save(ref query);
        }

        /// <summary>
        /// Test case for the Save method: two users with equal fields are given different IDs.
        /// </summary>
        [TestMethod]
        public void TestInsertSameFields()
        {
            MongoManager<User> mgr = new MongoManager<User>(DATABASE_NAME, "Users");

            User user1 = new User();
            user1.UserName = "MyTest1";
            mgr.Save(ref user1);

            User user2 = new User();
            user2.UserName = "MyTest1";
            mgr.Save(ref user2);

            Assert.AreNotEqual(user1.ID, user2.ID);
        }

        /// <summary>
        /// Test case for the Save method upon record update.
        /// </summary>
        [TestMethod]
        public void TestUpdate()
        {
            MongoManager<User> mgr = new MongoManager<User>(DATABASE_NAME, "Users");

            User query = new User();

            query.UserName = "MyTest1";
            query.Password = "testpassword";
            query.EmailAddress = "mytest@test.com";
            query.RegistrationDate = DateTime.Now;
            query.LastLoginDate = DateTime.Now;

            // The first save inserts the new user; the second save below is expected to update the
            // found record rather than insert another.
            mgr.Save(ref query);

            List<User> users = mgr.Find(query);
            if (users.Count > 0)
                query = users[0];
            else
                Assert.IsTrue(false); //Should have found one user with criteria.

            // Only the email changes, so the later Find uses the new address along with the
            // unchanged fields.
            query.EmailAddress = "newemailaddress@test.com";

            mgr.Save(ref query);

            users = mgr.Find(query);

            // Checks only the first match.
            Assert.IsTrue(users[0].EmailAddress == "newemailaddress@test.com");
        }

        /// <summary>
        /// Test case for the FindAll method in the MongoManager class.
        /// </summary>
        [TestMethod]
        public void TestFindAll()
        {
            MongoManager<User> mgr = new MongoManager<User>(DATABASE_NAME, "Users");

            User user1 = new User();
            user1.UserName = "MyTest1";
            user1.Password = "testpassword";
            user1.EmailAddress = "mytest@test.com";
            user1.RegistrationDate = DateTime.Now;
            user1.LastLoginDate = DateTime.Now;
            mgr.Save(ref user1);

            User user2 = new User();
            user2.UserName = "MyTest2";
            user2.Password = "testpassword2";
            user2.EmailAddress = "mytest2@test.com";
            user2.RegistrationDate = DateTime.Now;
            user2.LastLoginDate = DateTime.Now;
            mgr.Save(ref user2);

            List<User> users = mgr.FindAll();

            // Exactly two matches only if the collection was empty before this test, which the
            // cleanup after every test is there to ensure.
            Assert.IsTrue(users.Count == 2);
        }

        /// <summary>
        /// Test case for the Load method in the MongoManager class.
        /// </summary>
        [TestMethod]
        public void TestLoad()
        {
            MongoManager<User> mgr = new MongoManager<User>(DATABASE_NAME, "Users");

            User user1 = new User();
            user1.UserName = "MyTest1";
            user1.Password = "testpassword";
            user1.EmailAddress = "mytest@test.com";
            user1.RegistrationDate = DateTime.Now;
            user1.LastLoginDate = DateTime.Now;
            mgr.Save(ref user1);

            // After Save, the ID is expected to be filled on the ref argument, showing that it was
            // stored.
            Assert.IsTrue(!string.IsNullOrEmpty(user1.ID));

            // Load queries by the saved user's fields, without its ID, and returns the stored
            // record with its ID.
            User query = new User();
            query.UserName = user1.UserName;
            query.EmailAddress = user1.EmailAddress;
            User loaded = mgr.Load(query);
            Assert.AreEqual(user1.ID, loaded.ID);

            // A user that matches no stored record loads as null.
            query.UserName = "MyTest2";
            Assert.IsNull(mgr.Load(query));
        }
    }
}
