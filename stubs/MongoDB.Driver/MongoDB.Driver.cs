// Stand-in for the mongodb-csharp driver and the MongoDB server together, neither of which can
// be had here. It holds only the members that the manager, the converters and the tests call.
// Each host and port is one server whose databases and collections live in this process, are
// made on first use and are shared by every Mongo connected to it. A server pair is served by its
// left server: the stand-in never fails over, and slaveOk changes nothing.
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson;

namespace MongoDB.Driver
{
    /// <summary>
    /// A connection to one server, or to a pair of servers.
    /// </summary>
    public class Mongo
    {
        // Every server of this process by "host:port", each with its databases by name.
        private static readonly Dictionary<string, Dictionary<string, Database>> _servers =
            new Dictionary<string, Dictionary<string, Database>>();

        // The server that this connection reaches, as "host:port".
        private readonly string _server;
        private Dictionary<string, Database> _databases;

        public Mongo(string host, int port)
        {
            _server = host + ":" + port;
        }

        /// <summary>
        /// A pair is served by its left server; the right server and slaveOk are not used.
        /// </summary>
        public Mongo(string leftHost, int leftPort, string rightHost, int rightPort, bool slaveOk)
            : this(leftHost, leftPort)
        {

        }

        public void Connect()
        {
            _databases = Store.GetOrAdd(_servers, _server);
        }

        public Database getDB(string name)
        {
            return Store.GetOrAdd(_databases, name);
        }
    }

    public class Database
    {
        private readonly Dictionary<string, MongoCollection> _collections =
            new Dictionary<string, MongoCollection>();

        public IMongoCollection GetCollection(string name)
        {
            return Store.GetOrAdd(_collections, name);
        }
    }

    public interface IMongoCollection
    {
        Document FindOne(Document spec);
        Cursor Find(Document spec);
        Cursor FindAll();
        void Insert(Document document);
        void Update(Document document);
        void Delete(Document spec);
    }

    /// <summary>
    /// The documents of one collection, in the order they were stored.
    /// </summary>
    internal class MongoCollection : IMongoCollection
    {
        private readonly List<Document> _documents = new List<Document>();

        /// <summary>
        /// The first stored document that matches the query, or null.
        /// </summary>
        public Document FindOne(Document spec)
        {
            return _documents.FirstOrDefault(document => document.Matches(spec));
        }

        public Cursor Find(Document spec)
        {
            return new Cursor(_documents.Where(document => document.Matches(spec)).ToList());
        }

        public Cursor FindAll()
        {
            return Find(new Document());
        }

        /// <summary>
        /// A document without "_id" is given a new Oid before it is stored.
        /// </summary>
        public void Insert(Document document)
        {
            if (document["_id"] == null)
                document["_id"] = new Oid(ObjectId.GenerateNewId().ToString());

            _documents.Add(document);
        }

        /// <summary>
        /// Replaces the stored document that has the same "_id"; without one, nothing changes.
        /// </summary>
        public void Update(Document document)
        {
            int index = _documents.FindIndex(stored => Equals(stored["_id"], document["_id"]));

            if (index >= 0)
                _documents[index] = document;
        }

        /// <summary>
        /// Removes every stored document that matches the query.
        /// </summary>
        public void Delete(Document spec)
        {
            _documents.RemoveAll(document => document.Matches(spec));
        }
    }

    /// <summary>
    /// The results of a query.
    /// </summary>
    public class Cursor
    {
        private readonly List<Document> _documents;

        internal Cursor(List<Document> documents)
        {
            _documents = documents;
        }

        public IEnumerable<Document> Documents
        {
            get { return _documents; }
        }
    }

    /// <summary>
    /// Named fields and their values; a field that the document lacks reads as null.
    /// </summary>
    public class Document
    {
        private readonly Dictionary<string, object> _fields = new Dictionary<string, object>();

        public object this[string name]
        {
            get
            {
                object value;
                _fields.TryGetValue(name, out value);
                return value;
            }
            set { _fields[name] = value; }
        }

        /// <summary>
        /// True when every field of the query stands in this document with an equal value, so an
        /// empty query matches every document.
        /// </summary>
        internal bool Matches(Document query)
        {
            return query._fields.All(field => Equals(this[field.Key], field.Value));
        }
    }

    /// <summary>
    /// A document ID of 24 hex digits, equal to another with the same digits.
    /// </summary>
    public class Oid
    {
        private readonly ObjectId _value;

        public Oid(string value)
        {
            _value = ObjectId.Parse(value);
        }

        public override bool Equals(object obj)
        {
            Oid other = obj as Oid;
            return other != null && _value == other._value;
        }

        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }

        public override string ToString()
        {
            return "ObjectId(\"" + _value + "\")";
        }
    }

    internal static class Store
    {
        /// <summary>
        /// The value stored under the key, made and stored on first use.
        /// </summary>
        public static TValue GetOrAdd<TValue>(Dictionary<string, TValue> values, string key)
            where TValue : new()
        {
            TValue value;
            if (!values.TryGetValue(key, out value))
            {
                value = new TValue();
                values[key] = value;
            }

            return value;
        }
    }
}
