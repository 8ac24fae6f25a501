// Part of the stand-in for the backend servers: one HTTP request and its answer.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Backend
{
    /// <summary>
    /// Wraps one HttpListener request: the constructor reads the method, the path, the path's
    /// unescaped segments, the query and the whole UTF-8 body. The Json, Message, Text, Bytes and
    /// Empty methods set the status and write the answer, and they mark the exchange Answered.
    /// </summary>
    public class Exchange
    {
        private readonly HttpListenerContext context;

        public string Method { get; }

        /// <summary>Absolute path, still escaped, e.g. /api/rm-login.</summary>
        public string Path { get; }

        /// <summary>Path segments, unescaped, without empty ones.</summary>
        public string[] Segments { get; }

        public NameValueCollection Query { get; }

        public string Body { get; }

        public bool Answered { get; private set; }

        public Exchange(HttpListenerContext context)
        {
            this.context = context;
            Method = context.Request.HttpMethod.ToUpperInvariant();
            Path = context.Request.Url.AbsolutePath;
            var parts = Path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < parts.Length; i++)
                parts[i] = Uri.UnescapeDataString(parts[i]);
            Segments = parts;
            Query = context.Request.QueryString;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                Body = reader.ReadToEnd();
        }

        public string Header(string name)
        {
            return context.Request.Headers[name];
        }

        /// <summary>
        /// The token of an Authorization header with the given scheme ("JWT", "Bearer"), or null.
        /// </summary>
        public string AuthorizationToken(string scheme)
        {
            var value = Header("Authorization");
            if (value == null || !value.StartsWith(scheme + " ", StringComparison.OrdinalIgnoreCase))
                return null;
            return value.Substring(scheme.Length + 1).Trim();
        }

        /// <summary>The body parsed as JSON, or null when it is empty or not JSON.</summary>
        public JToken JsonBody()
        {
            if (string.IsNullOrWhiteSpace(Body))
                return null;
            try
            {
                return ParseJson(Body);
            }
            catch (JsonReaderException)
            {
                return null;
            }
        }

        /// <summary>Parses JSON keeping date-like strings as strings.</summary>
        public static JToken ParseJson(string text)
        {
            using (var reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None })
            {
                var token = JToken.ReadFrom(reader);
                while (reader.Read())
                {
                    if (reader.TokenType != JsonToken.Comment)
                        throw new JsonReaderException("Additional text after the JSON value.");
                }
                return token;
            }
        }

        public void Json(int status, JToken body)
        {
            Text(status, body == null ? "null" : body.ToString(Formatting.None), "application/json");
        }

        public void Message(int status, string message)
        {
            Json(status, new JObject { ["message"] = message });
        }

        public void Text(int status, string body, string contentType)
        {
            Bytes(status, Encoding.UTF8.GetBytes(body ?? string.Empty), contentType + "; charset=utf-8");
        }

        public void Bytes(int status, byte[] body, string contentType)
        {
            Answered = true;
            var response = context.Response;
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = body.Length;
            if (body.Length > 0)
                response.OutputStream.Write(body, 0, body.Length);
        }

        public void Empty(int status)
        {
            Answered = true;
            context.Response.StatusCode = status;
            context.Response.ContentLength64 = 0;
        }

        public void Location(string url)
        {
            context.Response.RedirectLocation = url;
        }
    }
}
