// Stand-in for Realm's storage engine: one in-memory store per file, saved as JSON at each commit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Realms
{
    /// <summary>
    /// The objects of one database file, kept per class (by full type name). Classes read from
    /// the file stay as JSON until first asked for. One writer at a time; reads take a short lock.
    /// </summary>
    internal class RealmStore
    {
        /// <summary>
        /// One store per path is shared by every thread that opens it, and its objects can be read
        /// on any thread; Realm instead confines each instance and its objects to one thread and
        /// throws when they are used on another.
        /// </summary>
        static readonly Dictionary<string, RealmStore> stores = new Dictionary<string, RealmStore>(StringComparer.Ordinal);

        internal readonly object Sync = new object();
        internal readonly string Path;
        internal ulong SchemaVersion;

        readonly Dictionary<string, List<RealmObject>> classes = new Dictionary<string, List<RealmObject>>();
        readonly Dictionary<string, JArray> rawClasses = new Dictionary<string, JArray>();
        readonly SemaphoreSlim writeLock = new SemaphoreSlim(1, 1);
        int writerThread;
        JObject snapshot;
        Dictionary<string, List<RealmObject>> snapshotInstances;

        RealmStore(string path)
        {
            Path = path;
        }

        internal static RealmStore For(string fullPath, ulong schemaVersion)
        {
            lock (stores)
            {
                RealmStore store;
                if (!stores.TryGetValue(fullPath, out store))
                {
                    store = new RealmStore(fullPath);
                    store.Load();
                    stores[fullPath] = store;
                }
                lock (store.Sync)
                {
                    // Unlike Realm, which refuses to open a file with a schema version lower than
                    // the stored one, this stub keeps the higher of the two and never migrates.
                    if (schemaVersion > store.SchemaVersion)
                        store.SchemaVersion = schemaVersion;
                }
                return store;
            }
        }

        void Load()
        {
            if (!File.Exists(Path))
                return;
            JObject root;
            using (var reader = new JsonTextReader(new StreamReader(Path)) { DateParseHandling = DateParseHandling.None })
                root = JObject.Load(reader);
            var version = root["SchemaVersion"];
            if (version != null && version.Type == JTokenType.Integer)
                SchemaVersion = version.Value<ulong>();
            var saved = root["Classes"] as JObject;
            if (saved != null)
            {
                foreach (var entry in saved.Properties())
                {
                    if (entry.Value is JArray)
                        rawClasses[entry.Name] = (JArray)entry.Value;
                }
            }
        }

        /// <summary>
        /// The live list of a class; call under Sync.
        /// </summary>
        internal List<RealmObject> ClassList(Type type)
        {
            List<RealmObject> list;
            if (classes.TryGetValue(type.FullName, out list))
                return list;
            list = new List<RealmObject>();
            JArray raw;
            if (rawClasses.TryGetValue(type.FullName, out raw))
            {
                foreach (var item in raw)
                {
                    var obj = (RealmObject)RealmSchema.FromToken(type, item);
                    obj.Owner = this;
                    list.Add(obj);
                }
                rawClasses.Remove(type.FullName);
            }
            classes[type.FullName] = list;
            return list;
        }

        /// <summary>
        /// The whole store in its file form; call under Sync.
        /// </summary>
        JObject ToJson()
        {
            var saved = new JObject();
            foreach (var entry in rawClasses)
                saved[entry.Key] = entry.Value.DeepClone();
            foreach (var entry in classes)
                saved[entry.Key] = new JArray(entry.Value.Select(o => (JToken)RealmSchema.Serialize(o)));
            return new JObject(new JProperty("SchemaVersion", SchemaVersion), new JProperty("Classes", saved));
        }

        internal bool InWriteOnThisThread
        {
            get { return writerThread == Environment.CurrentManagedThreadId; }
        }

        internal void EnsureInWrite()
        {
            if (!InWriteOnThisThread)
                throw new InvalidOperationException("Realm: objects can be added or removed only inside a write transaction (BeginWrite/Write).");
        }

        internal void BeginWrite()
        {
            if (InWriteOnThisThread)
                throw new InvalidOperationException("Realm: this thread is already in a write transaction.");
            writeLock.Wait();
            writerThread = Environment.CurrentManagedThreadId;
            try
            {
                lock (Sync)
                {
                    snapshot = ToJson();
                    snapshotInstances = classes.ToDictionary(e => e.Key, e => new List<RealmObject>(e.Value));
                }
            }
            catch
            {
                EndWrite();
                throw;
            }
        }

        /// <summary>
        /// Stored objects are plain instances whose properties can be changed outside a write;
        /// Realm throws on such a change, while here it is simply saved at the next commit.
        /// </summary>
        internal void Commit()
        {
            try
            {
                string text;
                lock (Sync)
                    text = ToJson().ToString(Formatting.Indented);
                var dir = System.IO.Path.GetDirectoryName(Path);
                if (!string.IsNullOrEmpty(dir))
                    Directory.CreateDirectory(dir);
                var temp = Path + ".tmp";
                File.WriteAllText(temp, text);
                File.Move(temp, Path, true);
            }
            catch
            {
                Rollback();
                throw;
            }
            EndWrite();
        }

        /// <summary>
        /// Puts back the state at BeginWrite: the same instances refilled from the snapshot,
        /// objects added since then unmanaged again.
        /// </summary>
        internal void Rollback()
        {
            try
            {
                lock (Sync)
                {
                    var saved = (JObject)snapshot["Classes"];
                    foreach (var name in classes.Keys.ToList())
                    {
                        var list = classes[name];
                        foreach (var obj in list)
                            obj.Owner = null;
                        list.Clear();

                        var array = saved[name] as JArray;
                        List<RealmObject> before;
                        if (snapshotInstances.TryGetValue(name, out before))
                        {
                            for (int i = 0; i < before.Count; i++)
                            {
                                RealmSchema.Populate(before[i], (JObject)array[i]);
                                before[i].Owner = this;
                                list.Add(before[i]);
                            }
                        }
                        else
                        {
                            // Read from the file during the transaction: back to its file form.
                            classes.Remove(name);
                            if (array != null)
                                rawClasses[name] = array;
                        }
                    }
                }
            }
            finally
            {
                EndWrite();
            }
        }

        void EndWrite()
        {
            snapshot = null;
            snapshotInstances = null;
            if (writerThread != 0)
            {
                writerThread = 0;
                writeLock.Release();
            }
        }
    }
}
