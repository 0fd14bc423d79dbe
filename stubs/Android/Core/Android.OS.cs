// Stand-in for Android.OS (Mono.Android): Bundle, Build, version codes, thread priority, storage folders.
using System;
using System.Collections.Generic;

namespace Android.OS
{
    public interface IParcelable
    {
    }

    public interface IBinder
    {
    }

    public class Bundle : Java.Lang.Object, IParcelable
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public Bundle()
        {
        }

        public void PutString(string key, string value)
        {
            Values[key] = value;
        }

        public string GetString(string key)
        {
            object v;
            return Values.TryGetValue(key, out v) ? v as string : null;
        }

        public void PutInt(string key, int value)
        {
            Values[key] = value;
        }

        public int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public int GetInt(string key, int defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public bool ContainsKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public Java.Lang.Object Get(string key)
        {
            object v;
            if (!Values.TryGetValue(key, out v) || v == null)
                return null;
            return v as Java.Lang.Object ?? new Java.Lang.Object.Value(v);
        }
    }

    public enum BuildVersionCodes
    {
        Kitkat = 19,
        Lollipop = 21,
        M = 23,
        N = 24,
        O = 26,
        P = 28,
        Q = 29,
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt
            {
                get { return BuildVersionCodes.P; }
            }
        }
    }

    public enum ThreadPriority
    {
        Default = 0,
        Background = 10,
        UrgentAudio = -19,
    }

    public static class Environment
    {
        public const string DirectoryPictures = "Pictures";

        public static Java.IO.File ExternalStorageDirectory
        {
            get
            {
                string path = System.IO.Path.Combine(AndroidStandIn.Device.DataDir, "external");
                System.IO.Directory.CreateDirectory(path);
                return new Java.IO.File(path);
            }
        }
    }
}
