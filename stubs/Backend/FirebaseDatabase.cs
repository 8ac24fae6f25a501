// Part of the stand-in for the backend servers: the realtime database as one JSON tree, kept the
// way the Firebase realtime database keeps it (arrays stored as keyed children, empty nodes
// removed, server timestamps filled in, push keys ordered by time).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Backend
{
    public class FirebaseDatabase
    {
        private const string PushChars = "-0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ_abcdefghijklmnopqrstuvwxyz";
        private readonly object sync = new object();
        private readonly Random random = new Random();
        private JObject root = new JObject();
        private long lastPushTime;
        private readonly int[] lastRandomChars = new int[12];

        public static string[] SplitPath(string path)
        {
            return (path ?? string.Empty).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>The value at path as read back (keyed children with dense integer keys become arrays), or null.</summary>
        public JToken Get(string path)
        {
            lock (sync)
            {
                var node = Find(SplitPath(path));
                return node == null ? null : Export(node);
            }
        }

        /// <summary>Replaces the value at path; null or an empty object removes it.</summary>
        public JToken Set(string path, JToken value)
        {
            lock (sync)
            {
                SetAt(SplitPath(path), Import(value));
                return Get(path);
            }
        }

        /// <summary>Writes each child of patch under path; a child key may itself be a path.</summary>
        public void Update(string path, JObject patch)
        {
            lock (sync)
            {
                var basePath = SplitPath(path);
                foreach (var property in patch.Properties().ToList())
                    SetAt(basePath.Concat(SplitPath(property.Name)).ToArray(), Import(property.Value));
            }
        }

        /// <summary>Adds value under a new time-ordered key and returns that key.</summary>
        public string Push(string path, JToken value)
        {
            lock (sync)
            {
                var key = NextPushKey();
                SetAt(SplitPath(path).Concat(new[] { key }).ToArray(), Import(value));
                return key;
            }
        }

        public void Delete(string path)
        {
            lock (sync)
            {
                SetAt(SplitPath(path), null);
            }
        }

        private JToken Find(string[] segments)
        {
            JToken node = root;
            foreach (var segment in segments)
            {
                var obj = node as JObject;
                if (obj == null)
                    return null;
                node = obj[segment];
                if (node == null)
                    return null;
            }
            return node;
        }

        private void SetAt(string[] segments, JToken value)
        {
            if (segments.Length == 0)
            {
                root = value as JObject ?? new JObject();
                return;
            }

            // Walk down, turning a leaf in the way into an object, as a write below it replaces it.
            var parents = new List<JObject> { root };
            var node = root;
            for (int i = 0; i < segments.Length - 1; i++)
            {
                var child = node[segments[i]] as JObject;
                if (child == null)
                {
                    if (value == null)
                        return;
                    child = new JObject();
                    node[segments[i]] = child;
                }
                node = child;
                parents.Add(node);
            }

            var last = segments[segments.Length - 1];
            if (value == null)
                node.Remove(last);
            else
                node[last] = value;

            // Parents left without children disappear.
            for (int i = parents.Count - 1; i > 0; i--)
            {
                if (parents[i].HasValues)
                    break;
                parents[i - 1].Remove(segments[i - 1]);
            }
        }

        /// <summary>
        /// Stored form: arrays become keyed children, nulls and empty objects are dropped and
        /// {".sv":"timestamp"} becomes the server time in milliseconds.
        /// </summary>
        private static JToken Import(JToken value)
        {
            if (value == null || value.Type == JTokenType.Null || value.Type == JTokenType.Undefined)
                return null;
            if (value is JArray array)
            {
                var obj = new JObject();
                for (int i = 0; i < array.Count; i++)
                {
                    var child = Import(array[i]);
                    if (child != null)
                        obj[i.ToString()] = child;
                }
                return obj.HasValues ? obj : null;
            }
            if (value is JObject source)
            {
                if (source.Count == 1 && (string)source[".sv"] == "timestamp")
                    return new JValue(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
                var obj = new JObject();
                foreach (var property in source.Properties())
                {
                    var child = Import(property.Value);
                    if (child != null)
                        obj[property.Name] = child;
                }
                return obj.HasValues ? obj : null;
            }
            return value.DeepClone();
        }

        /// <summary>
        /// Read form: an object whose keys are all integers, with more than half of 0..max in use,
        /// comes back as an array (missing indexes as null).
        /// </summary>
        private static JToken Export(JToken node)
        {
            var obj = node as JObject;
            if (obj == null)
                return node.DeepClone();

            var indexes = new List<int>();
            foreach (var property in obj.Properties())
            {
                int index;
                if (!int.TryParse(property.Name, out index) || index < 0 || index.ToString() != property.Name)
                {
                    indexes = null;
                    break;
                }
                indexes.Add(index);
            }

            if (indexes != null && indexes.Count > 0 && indexes.Count * 2 > indexes.Max() + 1)
            {
                var array = new JArray();
                for (int i = 0; i <= indexes.Max(); i++)
                    array.Add(obj[i.ToString()] == null ? JValue.CreateNull() : Export(obj[i.ToString()]));
                return array;
            }

            var result = new JObject();
            foreach (var property in obj.Properties())
                result[property.Name] = Export(property.Value);
            return result;
        }

        /// <summary>20 characters: 8 for the time in milliseconds, 12 random, incremented within one millisecond.</summary>
        private string NextPushKey()
        {
            var now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            var duplicateTime = now <= lastPushTime;
            if (duplicateTime)
                now = lastPushTime;
            lastPushTime = now;

            var timeChars = new char[8];
            for (int i = 7; i >= 0; i--)
            {
                timeChars[i] = PushChars[(int)(now % 64)];
                now /= 64;
            }

            if (!duplicateTime)
            {
                for (int i = 0; i < 12; i++)
                    lastRandomChars[i] = random.Next(64);
            }
            else
            {
                int i = 11;
                for (; i >= 0 && lastRandomChars[i] == 63; i--)
                    lastRandomChars[i] = 0;
                if (i >= 0)
                    lastRandomChars[i]++;
            }

            var key = new StringBuilder(new string(timeChars));
            foreach (var c in lastRandomChars)
                key.Append(PushChars[c]);
            return key.ToString();
        }
    }
}
