// Stand-in for the Firebase realtime database client (Firebase.Xamarin.Database): reads and
// writes the database's JSON tree over its REST interface (GET/POST/PUT/DELETE on
// <base url>/<path>.json, the auth token as the "auth" query parameter).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Firebase.Xamarin.Database.Query;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Firebase.Xamarin.Database
{
    public class FirebaseClient
    {
        private readonly Func<Task<string>> m_authTokenAsyncFactory;

        public FirebaseClient(string baseUrl, Func<Task<string>> authTokenAsyncFactory = null)
        {
            if (baseUrl == null)
                throw new ArgumentNullException(nameof(baseUrl));
            BaseUrl = baseUrl.EndsWith("/") ? baseUrl : baseUrl + "/";
            m_authTokenAsyncFactory = authTokenAsyncFactory;
            HttpClient = new HttpClient();
        }

        public string BaseUrl { get; }

        internal HttpClient HttpClient { get; }

        public ChildQuery Child(string resourceName)
        {
            return new ChildQuery(this, null, resourceName);
        }

        internal async Task<string> BuildUrlAsync(string path)
        {
            var url = BaseUrl + path + ".json";
            if (m_authTokenAsyncFactory != null)
            {
                var token = await m_authTokenAsyncFactory().ConfigureAwait(false);
                if (!string.IsNullOrEmpty(token))
                    url += "?auth=" + Uri.EscapeDataString(token);
            }
            return url;
        }
    }

    /// <summary>A child of a node: its key and its value.</summary>
    public class FirebaseObject<T>
    {
        public FirebaseObject(string key, T obj)
        {
            Key = key;
            Object = obj;
        }

        public string Key { get; }
        public T Object { get; }
    }

    public class FirebaseException : Exception
    {
        public FirebaseException(string requestUrl, string responseData, Exception innerException)
            : base("Firebase request to " + requestUrl + " failed: " + responseData, innerException)
        {
            RequestUrl = requestUrl;
            ResponseData = responseData;
        }

        public string RequestUrl { get; }
        public string ResponseData { get; }
    }
}

namespace Firebase.Xamarin.Database.Query
{
    public class ChildQuery
    {
        private readonly FirebaseClient m_client;
        private readonly ChildQuery m_parent;
        private readonly string m_name;

        internal ChildQuery(FirebaseClient client, ChildQuery parent, string name)
        {
            m_client = client;
            m_parent = parent;
            m_name = name.Trim('/');
        }

        public string Path => m_parent == null ? m_name : m_parent.Path + "/" + m_name;

        public ChildQuery Child(string name)
        {
            return new ChildQuery(m_client, this, name);
        }

        /// <summary>The node's value; default(T) when the node does not exist.</summary>
        public async Task<T> OnceSingleAsync<T>()
        {
            var json = await SendAsync(HttpMethod.Get, null).ConfigureAwait(false);
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>The node's children, each with its key.</summary>
        public async Task<IReadOnlyCollection<FirebaseObject<T>>> OnceAsync<T>()
        {
            var json = await SendAsync(HttpMethod.Get, null).ConfigureAwait(false);
            var result = new List<FirebaseObject<T>>();
            var token = JToken.Parse(json);
            if (token is JObject obj)
            {
                foreach (var property in obj.Properties())
                    result.Add(new FirebaseObject<T>(property.Name, property.Value.ToObject<T>()));
            }
            else if (token is JArray array)
            {
                for (int i = 0; i < array.Count; i++)
                {
                    if (array[i].Type != JTokenType.Null)
                        result.Add(new FirebaseObject<T>(i.ToString(), array[i].ToObject<T>()));
                }
            }
            return result;
        }

        /// <summary>Adds obj as a new child under a key the database generates.</summary>
        public async Task<FirebaseObject<T>> PostAsync<T>(T obj)
        {
            var json = await SendAsync(HttpMethod.Post, JsonConvert.SerializeObject(obj)).ConfigureAwait(false);
            var key = JObject.Parse(json).Value<string>("name");
            return new FirebaseObject<T>(key, obj);
        }

        /// <summary>Sets the node's value to obj.</summary>
        public async Task PutAsync<T>(T obj)
        {
            await SendAsync(HttpMethod.Put, JsonConvert.SerializeObject(obj)).ConfigureAwait(false);
        }

        public async Task DeleteAsync()
        {
            await SendAsync(HttpMethod.Delete, null).ConfigureAwait(false);
        }

        private async Task<string> SendAsync(HttpMethod method, string body)
        {
            var url = await m_client.BuildUrlAsync(Path).ConfigureAwait(false);
            string responseData = null;
            try
            {
                using (var request = new HttpRequestMessage(method, url))
                {
                    if (body != null)
                        request.Content = new StringContent(body, Encoding.UTF8, "application/json");
                    using (var response = await m_client.HttpClient.SendAsync(request).ConfigureAwait(false))
                    {
                        responseData = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        response.EnsureSuccessStatusCode();
                        return responseData;
                    }
                }
            }
            catch (Exception ex) when (!(ex is FirebaseException))
            {
                throw new FirebaseException(url, responseData, ex);
            }
        }
    }
}
