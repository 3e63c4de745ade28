// Stand-in for the Firebase realtime database: a JSON tree kept in firebase.json under persistentDataPath.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Firebase.Database
{
    public class FirebaseDatabase
    {
        public static FirebaseDatabase DefaultInstance { get; } = new FirebaseDatabase();

        public DatabaseReference RootReference => new DatabaseReference("");

        public DatabaseReference GetReference(string path) => new DatabaseReference(path.Trim('/'));

        // The local tree is always reachable, so the connection switches change nothing.
        public void GoOnline() { }

        public void GoOffline() { }

        static string FilePath => Path.Combine(Application.persistentDataPath, "firebase.json");

        internal static JObject Load() => File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject();

        internal static void Store(JObject root)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, root.ToString());
        }
    }

    public class DatabaseReference
    {
        static long pushCount;
        readonly string path;

        internal DatabaseReference(string path)
        {
            this.path = path;
        }

        public string Key => path.Split('/').Last();

        public DatabaseReference Child(string pathString) =>
            new DatabaseReference(path == "" ? pathString.Trim('/') : path + "/" + pathString.Trim('/'));

        public DatabaseReference Push() =>
            Child("-" + DateTime.UtcNow.Ticks.ToString("x") + (pushCount++).ToString("x4"));

        public Task SetRawJsonValueAsync(string jsonValue) => Set(ServerValues(JToken.Parse(jsonValue)));

        public Task SetValueAsync(object value) => Set(value == null ? null : JToken.FromObject(value));

        public Task<DataSnapshot> GetValueAsync()
        {
            JToken node = FirebaseDatabase.Load();
            foreach (var part in Parts) node = (node as JObject)?[part];
            return Task.FromResult(new DataSnapshot(node));
        }

        string[] Parts => path.Split('/', StringSplitOptions.RemoveEmptyEntries);

        Task Set(JToken value)
        {
            var root = FirebaseDatabase.Load();
            var node = root;
            var parts = Parts;
            for (int i = 0; i < parts.Length - 1; i++)
            {
                if (!(node[parts[i]] is JObject next)) node[parts[i]] = next = new JObject();
                node = next;
            }
            if (value == null || value.Type == JTokenType.Null) node.Remove(parts.Last());
            else node[parts.Last()] = value;
            FirebaseDatabase.Store(root);
            return Task.CompletedTask;
        }

        static JToken ServerValues(JToken t)
        {
            if (t is JObject o)
            {
                if (o[".sv"]?.ToString() == "timestamp") return new JValue(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
                foreach (var p in o.Properties().ToList()) p.Value = ServerValues(p.Value);
            }
            return t;
        }
    }

    public class DataSnapshot
    {
        readonly JToken node;

        internal DataSnapshot(JToken node)
        {
            this.node = node;
        }

        public bool Exists => node != null && node.Type != JTokenType.Null;

        public object Value => (node as JValue)?.Value;

        public DataSnapshot Child(string path)
        {
            var n = node;
            foreach (var part in path.Split('/', StringSplitOptions.RemoveEmptyEntries)) n = (n as JObject)?[part];
            return new DataSnapshot(n);
        }
    }
}
