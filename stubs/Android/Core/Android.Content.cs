// Stand-in for Android.Content, Android.Content.PM and Android.Content.Res (Mono.Android).
using System;
using System.Collections.Generic;
using Android.OS;
using AndroidStandIn;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        public const string LocationService = "location";

        public Android.Content.Res.Resources Resources { get; } = new();

        public ContentResolver ContentResolver { get; } = new();

        public string PackageName => Device.PackageName;

        public Android.Content.PM.PackageManager PackageManager { get; } = new();

        public void StartActivity(Intent intent) => Device.StartActivityFrom(this, intent, -1);

        /// <summary>
        /// The options bundle is dropped, so no transition animation runs; Android applies the
        /// options to the launch.
        /// </summary>
        public void StartActivity(Intent intent, Bundle options) => StartActivity(intent);

        public Java.IO.File GetExternalFilesDir(string type) => Device.Folder(System.IO.Path.Combine("files", type ?? ""));

        /// <summary>
        /// Always one folder here; Android gives one entry per storage volume.
        /// </summary>
        public Java.IO.File[] GetExternalFilesDirs(string type) => new[] { GetExternalFilesDir(type) };

        public Java.IO.File CacheDir => Device.Folder("cache");

        /// <summary>
        /// Grants nothing; Android records the permission for the other package.
        /// </summary>
        public void GrantUriPermission(string toPackage, Android.Net.Uri uri, ActivityFlags modeFlags) { }

        /// <summary>
        /// Only these two service names give an object here and every other name gives null, while
        /// Android also serves many more, such as the connectivity or notification services.
        /// </summary>
        public Java.Lang.Object GetSystemService(string name)
        {
            if (name == InputMethodService)
                return new Android.Views.InputMethods.InputMethodManager();
            return name == LocationService ? new Android.Locations.LocationManager() : null;
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1,
        GrantWriteUriPermission = 0x2,
        ClearTop = 0x4000000,
        ClearTask = 0x8000,
    }

    public class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionOpenDocument = "android.intent.action.OPEN_DOCUMENT";
        public const string ActionPick = "android.intent.action.PICK";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        public Intent() { }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        // The activity class this intent names (null: an intent for another app).
        internal Type Component { get; }

        // Set by the device on the target of a chooser it unwraps (for printing).
        internal string ChooserTitle;

        public string Action { get; set; }

        public Android.Net.Uri Data { get; private set; }

        internal string Type { get; private set; }

        internal ActivityFlags Flags { get; private set; }

        public Bundle Extras { get; private set; }

        Intent Put(string name, object value) => this.Also(() => (Extras ?? (Extras = new Bundle())).Values[name] = value);

        public Intent PutExtra(string name, string value) => Put(name, value);

        public Intent PutExtra(string name, string[] value) => Put(name, value);

        public Intent PutExtra(string name, int value) => Put(name, value);

        public Intent PutExtra(string name, IParcelable value) => Put(name, value);

        public bool HasExtra(string name) => Extras != null && Extras.Values.ContainsKey(name);

        public string GetStringExtra(string name) => Extras?[name] as string;

        public int GetIntExtra(string name, int defaultValue) => Extras?[name] is int i ? i : defaultValue;

        public Intent AddFlags(ActivityFlags flags) => this.Also(() => Flags |= flags);

        public Intent SetFlags(ActivityFlags flags) => this.Also(() => Flags = flags);

        public Intent SetData(Android.Net.Uri data) => this.Also(() => Data = data);

        public Intent SetType(string type) => this.Also(() => Type = type);

        public Intent SetAction(string action) => this.Also(() => Action = action);

        public static Intent CreateChooser(Intent target, string title) => new Intent(ActionChooser).Put(ExtraIntent, target).Put(ExtraTitle, title);
    }

    public interface ISharedPreferences { }

    public class ActivityNotFoundException : Java.Lang.Exception { }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Portrait = 1,
    }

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
        public Android.Graphics.Color GetColor(int id) => AndroidStandIn.ResourceMap.GetColor(id);

        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => new Android.Graphics.Drawables.Drawable { Name = AndroidStandIn.ResourceMap.Name(id) };
    }
}
