// Stand-in for the Firebase Realtime Database client (FirebaseDatabase.net): a JSON tree in memory, loaded from and saved to the file FIREBASE_DB_FILE names; no network.
#pragma warning disable CS1998
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Firebase.Database.Query;

namespace Firebase.Database
{
    public class FirebaseClient
    {
        /// <summary>
        /// baseUrl is ignored and all clients share DatabaseStandIn.Root, unlike the library, which
        /// addresses the database at that URL.
        /// </summary>
        public FirebaseClient(string baseUrl) { }
        public ChildQuery Child(string resourceName) => new ChildQuery(resourceName);
    }

    public class FirebaseObject<T>
    {
        public FirebaseObject(string key, T obj) { Key = key; Object = obj; }
        public string Key { get; }
        public T Object { get; }
    }

    // Test hook: the whole database; Reset empties it.
    public static class DatabaseStandIn
    {
        static readonly string strFile = Environment.GetEnvironmentVariable("FIREBASE_DB_FILE");
        public static JsonObject Root { get; set; } = !string.IsNullOrEmpty(strFile) && File.Exists(strFile) ? JsonNode.Parse(File.ReadAllText(strFile)).AsObject() : new JsonObject();
        public static void Reset() => Root = new JsonObject();
        internal static void Save() { if (!string.IsNullOrEmpty(strFile)) { File.WriteAllText(strFile, Root.ToJsonString()); } }
    }
}

namespace Firebase.Database.Query
{
    public class ChildQuery
    {
        static readonly JsonSerializerOptions Options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
        readonly string[] path;

        internal ChildQuery(string resourceName) { path = resourceName.Split('/', StringSplitOptions.RemoveEmptyEntries); }

        public ChildQuery Child(string resourceName) => new ChildQuery(string.Join("/", path) + "/" + resourceName);

        JsonNode Node()
        {
            JsonNode node = DatabaseStandIn.Root;
            foreach (string name in path) { node = (node as JsonObject)?[name]; }
            return node;
        }

        void Set(JsonNode value)
        {
            JsonObject parent = DatabaseStandIn.Root;
            foreach (string name in path.Take(path.Length - 1))
            {
                if (parent[name] is not JsonObject next) { next = new JsonObject(); parent[name] = next; }
                parent = next;
            }
            if (value == null) { parent.Remove(path[^1]); } else { parent[path[^1]] = value; }
            DatabaseStandIn.Save();
        }

        public async Task<IReadOnlyCollection<FirebaseObject<T>>> OnceAsync<T>() =>
            (Node() as JsonObject)?.Select(p => new FirebaseObject<T>(p.Key, p.Value.Deserialize<T>(Options))).ToList() ?? new List<FirebaseObject<T>>();

        public async Task<T> OnceSingleAsync<T>()
        {
            JsonNode node = Node();
            return node == null ? default : node.Deserialize<T>(Options);
        }

        public async Task PutAsync<T>(T obj) => Set(JsonSerializer.SerializeToNode(obj, Options));

        public async Task<FirebaseObject<T>> PostAsync<T>(T obj)
        {
            // Keys here are random GUIDs, so sorting children by key does not follow insertion
            // order the way Firebase's time-ordered push ids do.
            string key = Guid.NewGuid().ToString("N");
            await Child(key).PutAsync(obj);
            return new FirebaseObject<T>(key, obj);
        }

        public async Task DeleteAsync() => Set(null);
    }
}
