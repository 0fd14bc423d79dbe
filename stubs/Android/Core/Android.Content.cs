// Stand-in for Android.Content, Android.Content.PM and Android.Content.Res (Mono.Android).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        public const string LocationService = "location";

        static readonly ContentResolver contentResolver = new ContentResolver();

        public Context()
        {
        }

        public virtual Android.Content.Res.Resources Resources
        {
            get { return Android.Content.Res.Resources.Instance; }
        }

        public virtual ContentResolver ContentResolver
        {
            get { return contentResolver; }
        }

        public virtual string PackageName
        {
            get { return AndroidStandIn.Device.PackageName; }
        }

        public virtual Android.Content.PM.PackageManager PackageManager
        {
            get { return Android.Content.PM.PackageManager.Instance; }
        }

        public virtual void StartActivity(Intent intent)
        {
            AndroidStandIn.Device.StartActivityFrom(this, intent, -1);
        }

        public virtual void StartActivity(Intent intent, Bundle options)
        {
            StartActivity(intent);
        }

        public Java.IO.File GetExternalFilesDir(string type)
        {
            string path = System.IO.Path.Combine(AndroidStandIn.Device.DataDir, "files");
            if (!string.IsNullOrEmpty(type))
                path = System.IO.Path.Combine(path, type);
            System.IO.Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }

        public Java.IO.File[] GetExternalFilesDirs(string type)
        {
            return new[] { GetExternalFilesDir(type) };
        }

        public void GrantUriPermission(string toPackage, Android.Net.Uri uri, ActivityFlags modeFlags)
        {
        }

        public Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case InputMethodService:
                    return new Android.Views.InputMethods.InputMethodManager();
                case LocationService:
                    return new Android.Locations.LocationManager();
                default:
                    return null;
            }
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1,
        GrantWriteUriPermission = 0x2,
        ClearTop = 0x4000000,
        NewTask = 0x10000000,
        ClearTask = 0x8000,
    }

    public class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionOpenDocument = "android.intent.action.OPEN_DOCUMENT";
        public const string ActionPick = "android.intent.action.PICK";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        Bundle extras;

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context packageContext, System.Type type)
        {
            Component = type;
        }

        /// <summary>The activity class this intent names (null: an intent for another app).</summary>
        public System.Type Component { get; private set; }

        public string Action { get; set; }

        public Android.Net.Uri Data { get; private set; }

        public string Type { get; private set; }

        public ActivityFlags Flags { get; private set; }

        public Bundle Extras
        {
            get { return extras; }
        }

        Intent Put(string name, object value)
        {
            if (extras == null)
                extras = new Bundle();
            extras.Values[name] = value;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            return Put(name, value);
        }

        public Intent PutExtra(string name, string[] value)
        {
            return Put(name, value);
        }

        public Intent PutExtra(string name, int value)
        {
            return Put(name, value);
        }

        public Intent PutExtra(string name, IParcelable value)
        {
            return Put(name, value);
        }

        public bool HasExtra(string name)
        {
            return extras != null && extras.Values.ContainsKey(name);
        }

        public string GetStringExtra(string name)
        {
            object v = null;
            if (extras != null)
                extras.Values.TryGetValue(name, out v);
            return v as string;
        }

        public int GetIntExtra(string name, int defaultValue)
        {
            object v = null;
            if (extras != null)
                extras.Values.TryGetValue(name, out v);
            return v is int ? (int)v : defaultValue;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.Put(ExtraIntent, target);
            chooser.Put(ExtraTitle, title);
            return chooser;
        }

        /// <summary>Set by the device on the target of a chooser it unwraps (for printing).</summary>
        internal string ChooserTitle { get; set; }

        /// <summary>The extras as the device prints them.</summary>
        internal IEnumerable<KeyValuePair<string, object>> ExtraValues
        {
            get { return extras == null ? Enumerable.Empty<KeyValuePair<string, object>>() : extras.Values; }
        }
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor Remove(string key);
        ISharedPreferencesEditor Clear();
        bool Commit();
        void Apply();
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        int GetInt(string key, int defValue);
        bool GetBoolean(string key, bool defValue);
        bool Contains(string key);
        ISharedPreferencesEditor Edit();
    }

    public class ActivityNotFoundException : Java.Lang.Exception
    {
        public ActivityNotFoundException()
        {
        }

        public ActivityNotFoundException(string message) : base(message)
        {
        }
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; private set; }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
    }

    [Flags]
    public enum PackageInfoFlags
    {
        MatchDefaultOnly = 0x10000,
    }

    public class ActivityInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
    }

    public class ResolveInfo : Java.Lang.Object
    {
        public ActivityInfo ActivityInfo { get; set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager Instance = new PackageManager();

        /// <summary>One entry when an app registered with the device answers the intent's action.</summary>
        public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags)
        {
            var list = new List<ResolveInfo>();
            if (AndroidStandIn.Device.AnswersAction(intent))
                list.Add(new ResolveInfo { ActivityInfo = new ActivityInfo { PackageName = "standin." + intent.Action } });
            return list;
        }
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources Instance = new Resources();

        public Android.Graphics.Color GetColor(int id)
        {
            return AndroidStandIn.ResourceMap.GetColor(id);
        }

        public Android.Graphics.Drawables.Drawable GetDrawable(int id)
        {
            return AndroidStandIn.ResourceMap.GetDrawable(id);
        }

        public string GetString(int id)
        {
            return AndroidStandIn.ResourceMap.GetString(id);
        }
    }
}
