// Stand-in for Android.OS (Mono.Android): Bundle, Build, version codes, thread priority, storage folders.
using System.Collections.Generic;

namespace Android.OS
{
    public interface IParcelable { }

    public interface IBinder { }

    public class Bundle : Java.Lang.Object, IParcelable
    {
        internal readonly Dictionary<string, object> Values = new();

        internal object this[string key] => Values.TryGetValue(key, out object v) ? v : null;

        public void PutString(string key, string value) => Values[key] = value;

        public string GetString(string key) => this[key] as string;

        public void PutInt(string key, int value) => Values[key] = value;

        public int GetInt(string key) => this[key] is int i ? i : 0;

        public Java.Lang.Object Get(string key)
        {
            object v = this[key];
            return v == null ? null : v as Java.Lang.Object ?? new Java.Lang.Object.Value(v);
        }
    }

    public enum BuildVersionCodes
    {
        Kitkat = 19,
        Lollipop = 21,
        P = 28,
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Fixed at API level 28 here; Android reports the level of the device running the app.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
        }
    }

    public static class Environment
    {
        public const string DirectoryPictures = "Pictures";

        public static Java.IO.File ExternalStorageDirectory => AndroidStandIn.Device.Folder("external");
    }
}
