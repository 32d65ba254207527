using System;
using System.Collections.Generic;
using MongoDB.Driver;
using AutoMapper;

namespace MongoManager
{
    public interface IMongoEntity
    {
        String ID { get; set; }
        String DatabaseName { get; set; }
        String CollectionName { get; set; }    
    }// End IMongoEntity interface

    public class MongoManager<T> where T : IMongoEntity
    {
        private String _databaseName;
        private String _collectionName;

        /// <summary>
        /// With no hosts given, this connects to the single server at localhost:27017, without
        /// reads from the secondary.
        /// </summary>
        public MongoManager(string databaseName, string collectionName)
            : this(databaseName, collectionName, "localhost", 27017, "localhost", 27017, false) 
        { 
                
        }

        public MongoManager(string databaseName, string collectionName, string host, int port)
            : this(databaseName, collectionName, host, port, "localhost", 27017, false)
        {


        }

        public MongoManager(string databaseName, string collectionName, string leftHost, int leftPort, string rightHost, int rightPort)
            :this(databaseName, collectionName, leftHost,leftPort, rightHost, rightPort, false)
        {


        }

        private Mongo _mongo = null;
        private Database _database = null;
        private IMongoCollection _collection = null;

        public MongoManager(string databaseName, string collectionName, string leftHost, int leftPort, string rightHost, int rightPort, bool slaveOk)
        { 
            _databaseName = databaseName;
            _collectionName = collectionName;

            // The shorter constructors pass localhost:27017 as the right server to mean no pair,
            // so the pair is used whenever the right server differs from that, in host or port.
            if (rightHost != "localhost" || rightPort != 27017)
                _mongo = new Mongo(leftHost, leftPort, rightHost, rightPort, slaveOk);
            else
                _mongo = new Mongo(leftHost, leftPort);

            // The connection opens here, so a server that cannot be reached makes construction
            // fail.
            _mongo.Connect();
        }

        public Database Database
        {
            get
            {
                // The database and collection handles are fetched on first access and then reused.
                if (_database == null)
                    _database = _mongo.getDB(_databaseName);

                return _database;
            }
        }

        public IMongoCollection Collection
        {
            get
            {
                if (_collection == null)
                    _collection = Database.GetCollection(_collectionName);

                return _collection;
            }
        }

        /*
         *  
         * CRUD :  Load, Save, Delete, Find
         * 
         */
        public T Load(T item)
        {
            // The item's mapped fields serve as the query, so Load, Delete and Find all match on
            // every field the mapping produces.
            Document document = Mapper.Map<T, Document>(item);
            Document resultsDoc = Collection.FindOne(document);

            // With no matching record there is nothing to map, and the result is the default.
            if (resultsDoc == null)
                return default(T);

            T resultsItem = Mapper.Map<Document,T>(resultsDoc);

            return resultsItem;
        }

        public void Delete(T item)
        {
            Document document = Mapper.Map<T, Document>(item);

            Collection.Delete(document);
        }

        public void Save(ref T item)
        {
            Document document = Mapper.Map<T, Document>(item);

            // A null or empty ID is treated as a new record, and any other ID as an update.
            if (String.IsNullOrEmpty(item.ID))
            {
                Collection.Insert(document);
                // Insert gives the document its new "_id", so the ID is read back from the
                // document itself, not from a query that older records with the same fields match.
                item.ID = Mapper.Map<Document, T>(document).ID;
            }
            else
                Collection.Update(document);            
            
        }

        public List<T> FindAll()
        {
            List<T> allOfThem = new List<T>();

            foreach (Document doc in Collection.FindAll().Documents)
            {
                T item = Mapper.Map<Document, T>(doc);
                allOfThem.Add(item);
            }

            return allOfThem;
        }

        public List<T> Find(T userToFind)
        {
            List<T> allOfThem = new List<T>();

            Document document = Mapper.Map<T, Document>(userToFind);

            foreach (Document doc in Collection.Find(document).Documents)
            {
                T item = Mapper.Map<Document, T>(doc);
                allOfThem.Add(item);
            }

            return allOfThem;
        }
    }    
}
