// Stand-in for Android.App (Mono.Android): activities, the application, fragments and their manifest attributes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidStandIn;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        Ok = -1,
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
    }

    public sealed class ApplicationAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
    }

    public class Application : Context
    {
        public Application(IntPtr javaReference, JniHandleOwnership transfer) { }

        // The running application (set by the device before OnCreate).
        public static Context Context { get; internal set; }

        public virtual void OnCreate() { }
    }

    public class Activity : Context
    {
        internal readonly FrameLayout Decor;
        internal bool Resumed, IsFinishing;
        internal Menu OptionsMenu;
        internal Activity ResultTo;
        internal int RequestCode = -1;
        FragmentManager fragmentManager;
        string title;

        public Activity()
        {
            Decor = new FrameLayout(this);
        }

        public Intent Intent { get; set; }

        public Window Window => new Window(this);

        public LayoutInflater LayoutInflater => LayoutInflater.From(this);

        public FragmentManager FragmentManager => fragmentManager ?? (fragmentManager = new FragmentManager(this));

        public Application Application => Application.Context as Application;

        public View CurrentFocus => Device.Focus != null && Device.Focus.IsIn(Decor) ? Device.Focus : null;

        public bool IsDestroyed { get; internal set; }

        public string Title
        {
            get => title ?? GetType().GetCustomAttribute<ActivityAttribute>()?.Label ?? "";
            set => title = value;
        }

        protected virtual void OnCreate(Bundle savedInstanceState) { }

        protected virtual void OnResume() { }

        protected virtual void OnDestroy() { }

        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnBackPressed() => Finish();

        /// <summary>
        /// OnCreate always receives null here, unlike Android, which passes the saved state when it
        /// recreates an activity.
        /// </summary>
        internal void CallCreate() => OnCreate(null);

        internal void CallResume()
        {
            OnResume();
            Resumed = true;
            FragmentManager.ResumeAll();
        }

        internal void CallDestroy()
        {
            Resumed = false;
            IsDestroyed = true;
            OnDestroy();
        }

        internal void CallActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        public void SetContentView(int layoutResID)
        {
            Decor.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, Decor, true);
        }

        public T FindViewById<T>(int id) where T : View => Decor.FindViewById<T>(id);

        public View FindViewById(int id) => Decor.FindViewById(id);

        public void RunOnUiThread(Action action) => Device.OnUi(action);

        public void Finish() => Device.OnUi(() => Device.FinishActivity(this));

        public void StartActivityForResult(Intent intent, int requestCode) => Device.StartActivityFrom(this, intent, requestCode);
    }

    public class Fragment : Java.Lang.Object
    {
        internal int ContainerId;

        public Activity Activity { get; internal set; }

        public Bundle Arguments { get; set; }

        public View View { get; internal set; }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnResume() { }
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal readonly Activity Owner;
        internal readonly List<Fragment> Active = new();

        internal FragmentManager(Activity owner)
        {
            Owner = owner;
        }

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        // Resumes the fragment now if the activity is already resumed.
        internal void Attach(Fragment fragment, ViewGroup container)
        {
            fragment.Activity = Owner;
            Active.Add(fragment);
            fragment.View = fragment.OnCreateView(LayoutInflater.From(Owner), container, null);
            if (fragment.View != null)
                container.AddView(fragment.View);
            if (Owner.Resumed)
                fragment.OnResume();
        }

        internal void ResumeAll()
        {
            foreach (var f in Active.ToList())
                f.OnResume();
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager manager;
        readonly List<Action> steps = new();

        internal FragmentTransaction(FragmentManager manager)
        {
            this.manager = manager;
        }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            steps.Add(() =>
            {
                var container = (ViewGroup)manager.Owner.FindViewById(containerViewId);
                manager.Active.RemoveAll(f => f.ContainerId == containerViewId);
                container.RemoveAllViews();
                fragment.ContainerId = containerViewId;
                manager.Attach(fragment, container);
            });
            return this;
        }

        /// <summary>
        /// Returns 0 in this stub and runs the steps later on the UI thread. Android instead
        /// returns a negative number when the transaction was not added to the back stack.
        /// </summary>
        public int Commit()
        {
            var todo = steps.ToList();
            Device.OnUi(() => todo.ForEach(s => s()));
            return 0;
        }
    }
}
