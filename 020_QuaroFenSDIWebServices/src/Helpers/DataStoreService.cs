/*
 * Wraps a generated DataStore web-service proxy to store and fetch byte payloads by identifier and
 * category, optionally turning objects into bytes with BinaryFormatter. Each constructor points
 * the shared proxy at a URL, and every Get and Put sets its timeout, builds a request carrying
 * Requestor, and runs the same retry loop bounded by NumOfTries. Typed Get reads the returned
 * bytes back through RestrictedBinder, which allows only types tied to the requested T. Dispose
 * releases the proxy, so calls must come before it.
 */
using System.IO;
using System.Net;
using System.Reflection;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using QuaroFen.SDI.WebServices.DataStore;
using log4net;

namespace QuaroFen.SDI.WebServices.Helpers
{
    using System;

    /// <summary>
    /// Helper / wrapper class for the SDI Web Service
    /// </summary>
#pragma warning disable 1591
    public class DataStoreService : BaseSDIService, IDataStoreService, IDisposable
    {
        /// <summary>
        /// One logger shared by all instances; every failed web attempt is written here before it
        /// is retried or rethrown.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The proxy is created once in each constructor and reused by every call, so its Url and
        /// Timeout settings persist between requests.
        /// </summary>
        private DataStore.DataStoreService _service;
        private string _Requestor;

        /// <summary>
        /// Limits which types BinaryFormatter may create while reading a payload to those related
        /// to the type the caller asked for.
        /// </summary>
        private sealed class RestrictedBinder : SerializationBinder
        {
            /// <summary>
            /// Assemblies that the requested type, its array element types and its generic
            /// arguments come from, not counting the core assembly that defines object.
            /// </summary>
            private readonly List<Assembly> _assemblies = new List<Assembly>();

            public RestrictedBinder(Type root)
            {
                AddAssemblies(root);
            }

            /// <summary>
            /// Walks the type recursively: for List&lt;Foo&gt;[] it goes from the array to
            /// List&lt;Foo&gt;, then to Foo, so Foo's assembly is recorded while List's core
            /// assembly is skipped.
            /// </summary>
            private void AddAssemblies(Type t)
            {
                if (t.IsArray)
                {
                    AddAssemblies(t.GetElementType());
                    return;
                }
                if (t.IsGenericType)
                {
                    foreach (Type a in t.GetGenericArguments())
                        AddAssemblies(a);
                }
                if (t.Assembly != typeof(object).Assembly && !_assemblies.Contains(t.Assembly))
                    _assemblies.Add(t.Assembly);
            }

            /// <summary>
            /// Arrays are judged by their element type, and closed generics need every type
            /// argument allowed and are then judged by their definition.
            /// </summary>
            private bool IsAllowed(Type t)
            {
                if (t.IsArray)
                    return IsAllowed(t.GetElementType());
                if (t.IsGenericType && !t.IsGenericTypeDefinition)
                {
                    foreach (Type a in t.GetGenericArguments())
                        if (!IsAllowed(a))
                            return false;
                    t = t.GetGenericTypeDefinition();
                }
                // Delegates and the holder type used to serialize them are always refused, even
                // when their assembly is on the list.
                if (typeof(Delegate).IsAssignableFrom(t) || t.FullName == "System.DelegateSerializationHolder")
                    return false;
                // A type from a recorded assembly is accepted whatever its namespace.
                if (_assemblies.Contains(t.Assembly))
                    return true;
                // Any other non-core assembly is refused, and core types pass only in System,
                // System.Collections or System.Collections.Generic, so a core type from System.IO
                // is refused.
                if (t.Assembly != typeof(object).Assembly)
                    return false;
                return t.Namespace == "System" || t.Namespace == "System.Collections" || t.Namespace == "System.Collections.Generic";
            }

            public override Type BindToType(string assemblyName, string typeName)
            {
                // Type.GetType returns null when the name cannot be resolved, which is treated the
                // same as a refused type.
                Type type = Type.GetType(Assembly.CreateQualifiedName(assemblyName, typeName));
                if (type == null || !IsAllowed(type))
                    throw new SerializationException("Type not permitted: " + typeName);
                return type;
            }
        }

        /// <summary>
        /// Uses the caller's endpoint URL as given; the other constructors build one from a
        /// location.
        /// </summary>
        public DataStoreService(string endPointUrl)
        {
            _service = new DataStore.DataStoreService();
            _service.Url = endPointUrl;
            Requestor = "client";
        }

        public DataStoreService()
        {
            _service = new DataStore.DataStoreService();
            // Without arguments the proxy always targets the Production location.
            _service.Url = SdiUrlBuilder.ManufacturingBuild(SdiServices.datastore_1_0, SdiLocations.Production);
            Requestor = "client";
        }

        public DataStoreService(SdiLocations location)
        {
            _service = new DataStore.DataStoreService();
            _service.Url = SdiUrlBuilder.ManufacturingBuild(SdiServices.datastore_1_0, location);
            Requestor = "client";
        }

        /// <summary>
        /// Sent as the requestor in every request; the constructors default it to "client".
        /// </summary>
        public string Requestor
        {
            get { return _Requestor; }
            set
            {
                _Requestor = value;
            }
        }

        public byte[] Get(string identifier, string category)
        {
            // service call does not time out properly so we have our own timeout
            _service.Timeout = TimeOut;

            RetrieveRequestType oBody = new RetrieveRequestType();
            oBody.requestor = Requestor;
            oBody.identifier = identifier;
            oBody.objecttype = category;
            RetrieveResponseType response = null;

            int count = 0;
            // With NumOfTries set to 3, the first two WebExceptions are logged and retried and the
            // third is rethrown; other exception types leave at once with no retry.
            while (response == null && count < NumOfTries)
            {
                count++;
                try
                {
                    response = _service.retrieve(oBody);
                }
                catch (WebException ex)
                {
                    logger.Error(string.Format("({0}) - Failed to retrieve from webservice for server (identifier='{1}',category='{2}')", count, identifier, category), ex);
                    if (count >= NumOfTries)
                        throw;
                }
            }
            
            // Only the first item's data is returned, whatever else the response holds.
            return response.response[0].dataitem;
        }

        public T Get<T>(string identifier, string category)
        {
            // service call does not time out properly so we have our own timeout
            _service.Timeout = TimeOut;

            RetrieveRequestType oBody = new RetrieveRequestType();
            oBody.requestor = Requestor;
            oBody.identifier = identifier;
            oBody.objecttype = category;
            RetrieveResponseType response = null;

            int count = 0;
            while (response == null && count < NumOfTries)
            {
                count++;
                try
                {
                    response = _service.retrieve(oBody);
                }
                catch (WebException ex)
                {
                    logger.Error(string.Format("({0}) - Failed to retrieve from webservice for server (identifier='{1}',category='{2}')", count, identifier, category), ex);
                    if (count >= NumOfTries)
                        throw;
                }
            }
            using (MemoryStream stream = new MemoryStream())
            {
                stream.Write(response.response[0].dataitem, 0, response.response[0].dataitem.Length);
                stream.Position = 0;
                BinaryFormatter binFormatter = new BinaryFormatter();
                // The binder is built from T on each call, so the same payload may read under one
                // T and be refused under another.
                binFormatter.Binder = new RestrictedBinder(typeof(T));
                // Deserialization starts at position 0 after the write, and the cast fails if the
                // stored graph's root is not a T.
                return (T)binFormatter.Deserialize(stream);
            }
        }


        public bool Put(string identifier, string category, string description, byte[] data)
        {
            // service call does not time out properly so we have our own timeout
            _service.Timeout = TimeOut;
            StoreRequestType oBody = new StoreRequestType();
            oBody.requestor = Requestor;
            oBody.identifier = identifier;
            oBody.objecttype = category;
            oBody.dataitem = data;
            oBody.description = description;
            StoreResponseType response = null;
            int count = 0;
            while (response == null && count < NumOfTries)
            {
                count++;
                try
                {
                    response = _service.store(oBody);
                }
                catch (WebException ex)
                {
                    logger.Error(string.Format("({0}) - Failed to retrieve from webservice for server (identifier='{1}',category='{2}')", count, identifier, category), ex);
                    if (count >= NumOfTries)
                        throw;
                }
            }
            // Reports success only when a response arrived; after the last WebException the method
            // throws and never returns.
            return (response != null);
        }

        public bool Put(string identifier, string category, string description, object obj)
        {
            // service call does not time out properly so we have our own timeout
            _service.Timeout = TimeOut;
            byte[] bArray;
            using (var tempStream = new MemoryStream())
            {
                // The whole object graph is written with no binder, so every type in it must be
                // serializable.
                new BinaryFormatter().Serialize(tempStream, obj);
                bArray = new byte[tempStream.Length];
                tempStream.Position = 0;
                // Copies the full serialized stream back into an array of exactly its length
                // before it goes into the request.
                tempStream.Read(bArray, 0, bArray.Length);
            }
            StoreRequestType oBody = new StoreRequestType();
            oBody.requestor = Requestor;
            oBody.identifier = identifier;
            oBody.objecttype = category;
            oBody.dataitem = bArray;
            oBody.description = description;

            StoreResponseType response = null;
            int count = 0;
            while (response == null && count < NumOfTries)
            {
                count++;
                try
                {
                    response = _service.store(oBody);
                }
                catch (WebException ex)
                {
                    logger.Error(string.Format("({0}) - Failed to retrieve from webservice for server (identifier='{1}',category='{2}')", count, identifier, category), ex);
                    if (count >= NumOfTries)
                        throw;
                }
            }
            return (response != null);

        }

        /// <summary>
        /// Releases the proxy; the field is not cleared, so later calls still use the disposed
        /// proxy.
        /// </summary>
        public void Dispose()
        {
            if (_service != null)
            {
                _service.Dispose();
            }
        }
    }
}
