// Stand-in for Android's default shared preferences: one JSON file (shared_prefs.json) in Device.DataDir.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content;
using Newtonsoft.Json;

namespace AndroidStandIn
{
    internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        static SharedPreferences instance;
        readonly object gate = new object();
        readonly Dictionary<string, object> values;

        SharedPreferences()
        {
            values = File.Exists(FilePath)
                ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, object>()
                : new Dictionary<string, object>();
        }

        static string FilePath
        {
            get { return Path.Combine(Device.DataDir, "shared_prefs.json"); }
        }

        public static SharedPreferences Default
        {
            get { return instance ?? (instance = new SharedPreferences()); }
        }

        /// <summary>Forgets the loaded values (the next use reads the file again).</summary>
        public static void Reset()
        {
            instance = null;
        }

        object Value(string key)
        {
            lock (gate)
            {
                object v;
                return values.TryGetValue(key, out v) ? v : null;
            }
        }

        public string GetString(string key, string defValue)
        {
            return Value(key) as string ?? defValue;
        }

        public int GetInt(string key, int defValue)
        {
            object v = Value(key);
            return v is long || v is int ? Convert.ToInt32(v) : defValue;
        }

        public bool GetBoolean(string key, bool defValue)
        {
            object v = Value(key);
            return v is bool ? (bool)v : defValue;
        }

        public bool Contains(string key)
        {
            return Value(key) != null;
        }

        public ISharedPreferencesEditor Edit()
        {
            return new Editor(this);
        }

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences prefs;
            readonly List<Action<Dictionary<string, object>>> changes = new List<Action<Dictionary<string, object>>>();

            public Editor(SharedPreferences prefs)
            {
                this.prefs = prefs;
            }

            ISharedPreferencesEditor Change(Action<Dictionary<string, object>> change)
            {
                changes.Add(change);
                return this;
            }

            public ISharedPreferencesEditor PutString(string key, string value)
            {
                return Change(d => d[key] = value);
            }

            public ISharedPreferencesEditor PutInt(string key, int value)
            {
                return Change(d => d[key] = (long)value);
            }

            public ISharedPreferencesEditor PutBoolean(string key, bool value)
            {
                return Change(d => d[key] = value);
            }

            public ISharedPreferencesEditor Remove(string key)
            {
                return Change(d => d.Remove(key));
            }

            public ISharedPreferencesEditor Clear()
            {
                return Change(d => d.Clear());
            }

            public bool Commit()
            {
                lock (prefs.gate)
                {
                    foreach (var c in changes)
                        c(prefs.values);
                    changes.Clear();
                    File.WriteAllText(FilePath, JsonConvert.SerializeObject(prefs.values, Formatting.Indented));
                }
                return true;
            }

            public void Apply()
            {
                Commit();
            }
        }
    }
}
