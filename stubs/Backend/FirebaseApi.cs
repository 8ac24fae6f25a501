// Part of the stand-in for the backend servers: the Firebase realtime database REST interface
// (GET, PUT, POST, PATCH and DELETE on <path>.json, with the auth, shallow, print and
// orderBy/equalTo/startAt/endAt/limitToFirst/limitToLast query parameters) over FirebaseDatabase.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Backend
{
    /// <summary>
    /// Serves realtime database REST requests. Handle checks the optional auth token under the
    /// store's lock, then chooses the method, taking the override query parameter or header before
    /// the request's own method. It parses the body of a write and sends a read to Read. Read
    /// returns the shallow keys, the whole value, or the children that Query orders, filters and
    /// limits.
    /// </summary>
    internal class FirebaseApi
    {
        private readonly BackendStore store;

        public FirebaseApi(BackendStore store)
        {
            this.store = store;
        }

        public void Handle(Exchange x)
        {
            // Only a token issued at sign-in is accepted; a request without one reads and writes
            // as an unauthenticated client.
            var auth = x.Query["auth"];
            // With no auth parameter, this stub checks no rules, so every read and write succeeds;
            // in Firebase, the database's security rules decide.
            if (auth != null)
            {
                lock (store.Sync)
                {
                    if (store.UserOfToken(auth, TokenKind.Firebase) == null)
                    {
                        x.Json(401, new JObject { ["error"] = "Permission denied" });
                        return;
                    }
                }
            }

            var path = Uri.UnescapeDataString(x.Path.Substring(0, x.Path.Length - ".json".Length));
            var method = x.Query["x-http-method-override"] ?? x.Header("X-HTTP-Method-Override") ?? x.Method;
            var silent = x.Query["print"] == "silent";

            JToken body = null;
            if (method == "PUT" || method == "POST" || method == "PATCH")
            {
                try
                {
                    body = Exchange.ParseJson(x.Body);
                }
                catch (JsonReaderException)
                {
                    x.Json(400, new JObject { ["error"] = "Invalid data; couldn't parse JSON object, array, or value." });
                    return;
                }
            }

            switch (method.ToUpperInvariant())
            {
                case "GET":
                    Read(x, path);
                    return;
                case "PUT":
                    Answer(x, silent, store.Database.Set(path, body));
                    return;
                case "POST":
                    var name = store.Database.Push(path, body);
                    Answer(x, silent, new JObject { ["name"] = name });
                    return;
                case "PATCH":
                    var patch = body as JObject;
                    if (patch == null)
                    {
                        x.Json(400, new JObject { ["error"] = "Invalid data; couldn't parse JSON object. Are you sending a JSON object with valid key names?" });
                        return;
                    }
                    store.Database.Update(path, patch);
                    Answer(x, silent, body);
                    return;
                case "DELETE":
                    store.Database.Delete(path);
                    Answer(x, silent, null);
                    return;
                default:
                    x.Json(405, new JObject { ["error"] = "Method not allowed" });
                    return;
            }
        }

        private static void Answer(Exchange x, bool silent, JToken body)
        {
            if (silent)
                x.Empty(204);
            else
                x.Json(200, body);
        }

        private void Read(Exchange x, string path)
        {
            var value = store.Database.Get(path);

            if (x.Query["shallow"] == "true")
            {
                if (value is JContainer container && (value is JObject || value is JArray))
                {
                    var keys = new JObject();
                    if (value is JObject obj)
                        foreach (var p in obj.Properties()) keys[p.Name] = true;
                    else
                        for (int i = 0; i < container.Count; i++) if (container[i].Type != JTokenType.Null) keys[i.ToString()] = true;
                    value = keys;
                }
                x.Json(200, value);
                return;
            }

            var orderBy = ParseParam(x.Query["orderBy"]);
            if (orderBy == null)
            {
                if (x.Query["equalTo"] != null || x.Query["startAt"] != null || x.Query["endAt"] != null ||
                    x.Query["limitToFirst"] != null || x.Query["limitToLast"] != null)
                {
                    x.Json(400, new JObject { ["error"] = "orderBy must be defined when other query parameters are defined" });
                    return;
                }
                x.Json(200, value);
                return;
            }

            x.Json(200, Query(value, (string)orderBy, x));
        }

        private static JToken ParseParam(string text)
        {
            if (text == null)
                return null;
            try
            {
                return Exchange.ParseJson(text);
            }
            catch (JsonReaderException)
            {
                return new JValue(text);
            }
        }

        /// <summary>Filters the children of value; the result is an object keyed like the source.</summary>
        private static JToken Query(JToken value, string orderBy, Exchange x)
        {
            var children = new List<KeyValuePair<string, JToken>>();
            if (value is JObject obj)
            {
                children.AddRange(obj.Properties().Select(p => new KeyValuePair<string, JToken>(p.Name, p.Value)));
            }
            else if (value is JArray array)
            {
                for (int i = 0; i < array.Count; i++)
                    if (array[i].Type != JTokenType.Null) children.Add(new KeyValuePair<string, JToken>(i.ToString(), array[i]));
            }
            else
            {
                return value;
            }

            Func<KeyValuePair<string, JToken>, JToken> sortValue;
            // $key compares keys as plain strings, so "10" sorts before "9". Firebase instead puts
            // keys that parse as 32-bit integers first, in numeric order.
            if (orderBy == "$key")
                sortValue = kv => new JValue(kv.Key);
            else if (orderBy == "$value")
                sortValue = kv => kv.Value;
            else if (orderBy == "$priority")
                sortValue = kv => (kv.Value as JObject)?[".priority"];
            else
            {
                // Ordering by a child path needs no index in this stub, unlike Firebase, which
                // rejects orderBy on a child that has no matching .indexOn rule.
                var childPath = FirebaseDatabase.SplitPath(orderBy);
                sortValue = kv =>
                {
                    JToken node = kv.Value;
                    foreach (var segment in childPath)
                        node = (node as JObject)?[segment];
                    return node;
                };
            }

            var ordered = children
                .Select(kv => new { kv.Key, kv.Value, Sort = sortValue(kv) })
                .OrderBy(c => c.Sort, Comparer<JToken>.Create(Compare))
                .ThenBy(c => c.Key, StringComparer.Ordinal)
                .ToList();

            var equalTo = ParseParam(x.Query["equalTo"]);
            var startAt = ParseParam(x.Query["startAt"]);
            var endAt = ParseParam(x.Query["endAt"]);
            if (equalTo != null)
                ordered = ordered.Where(c => Compare(c.Sort, equalTo) == 0).ToList();
            if (startAt != null)
                ordered = ordered.Where(c => Compare(c.Sort, startAt) >= 0).ToList();
            if (endAt != null)
                ordered = ordered.Where(c => Compare(c.Sort, endAt) <= 0).ToList();

            int limit;
            if (int.TryParse(x.Query["limitToFirst"], out limit))
                ordered = ordered.Take(limit).ToList();
            if (int.TryParse(x.Query["limitToLast"], out limit))
                ordered = ordered.Skip(Math.Max(0, ordered.Count - limit)).ToList();

            var result = new JObject();
            foreach (var c in ordered)
                result[c.Key] = c.Value;
            return result;
        }

        /// <summary>Firebase ordering: missing and null, false, true, numbers, strings, objects.</summary>
        private static int Compare(JToken a, JToken b)
        {
            int ra = Rank(a), rb = Rank(b);
            if (ra != rb)
                return ra.CompareTo(rb);
            switch (ra)
            {
                case 3:
                    return ((double)a).CompareTo((double)b);
                case 4:
                    return string.CompareOrdinal((string)a, (string)b);
                default:
                    return 0;
            }
        }

        private static int Rank(JToken t)
        {
            if (t == null || t.Type == JTokenType.Null) return 0;
            if (t.Type == JTokenType.Boolean) return (bool)t ? 2 : 1;
            if (t.Type == JTokenType.Integer || t.Type == JTokenType.Float) return 3;
            if (t.Type == JTokenType.String || t.Type == JTokenType.Date || t.Type == JTokenType.Guid) return 4;
            return 5;
        }
    }
}
