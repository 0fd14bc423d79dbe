// Stand-in for Android.App (Mono.Android): activities, the application, fragments and their manifest attributes.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidStandIn;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        Ok = -1,
        FirstUser = 1,
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public string Icon { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ApplicationAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
    }

    public class Application : Context
    {
        public Application()
        {
        }

        public Application(IntPtr javaReference, JniHandleOwnership transfer)
        {
        }

        /// <summary>The running application (set by the device before OnCreate).</summary>
        public static Context Context { get; internal set; }

        public virtual void OnCreate()
        {
        }
    }

    public class Activity : Context
    {
        internal readonly Android.Widget.FrameLayout Decor;
        internal bool Resumed, Created, MenuCreated;
        internal IMenu OptionsMenu;
        internal Activity ResultTo;
        internal int RequestCode = -1;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;
        Window window;
        FragmentManager fragmentManager;
        string title;

        public Activity()
        {
            Decor = new Android.Widget.FrameLayout(this);
        }

        public Intent Intent { get; set; }

        public Window Window
        {
            get { return window ?? (window = new Window(this)); }
        }

        public LayoutInflater LayoutInflater
        {
            get { return LayoutInflater.From(this); }
        }

        public MenuInflater MenuInflater
        {
            get { return new MenuInflater(this); }
        }

        public FragmentManager FragmentManager
        {
            get { return fragmentManager ?? (fragmentManager = new FragmentManager(this)); }
        }

        public Application Application
        {
            get { return Application.Context as Application; }
        }

        public View CurrentFocus
        {
            get { return Device.Focus != null && Device.Focus.IsIn(Decor) ? Device.Focus : null; }
        }

        public bool IsDestroyed { get; internal set; }

        public bool IsFinishing { get; internal set; }

        public string Title
        {
            get
            {
                if (title != null)
                    return title;
                var attr = (ActivityAttribute)Attribute.GetCustomAttribute(GetType(), typeof(ActivityAttribute));
                return attr != null && attr.Label != null ? attr.Label : "";
            }
            set { title = value; }
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
            Created = true;
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
        }

        public virtual bool OnCreateOptionsMenu(IMenu menu)
        {
            return true;
        }

        public virtual bool OnOptionsItemSelected(IMenuItem item)
        {
            return false;
        }

        public virtual void OnBackPressed()
        {
            Finish();
        }

        internal void CallCreate(Bundle state)
        {
            OnCreate(state);
        }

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

        internal void CallActivityResult(int requestCode, Result resultCode, Intent data)
        {
            OnActivityResult(requestCode, resultCode, data);
        }

        public virtual void SetContentView(int layoutResID)
        {
            Decor.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, Decor, true);
        }

        public virtual void SetContentView(View view)
        {
            Decor.RemoveAllViews();
            Decor.AddView(view);
        }

        public T FindViewById<T>(int id) where T : View
        {
            return Decor.FindViewById<T>(id);
        }

        public View FindViewById(int id)
        {
            return Decor.FindViewById(id);
        }

        public void RunOnUiThread(Action action)
        {
            Device.OnUi(action);
        }

        public virtual void Finish()
        {
            Device.OnUi(() => Device.FinishActivity(this));
        }

        public void StartActivityForResult(Intent intent, int requestCode)
        {
            Device.StartActivityFrom(this, intent, requestCode);
        }

        public void SetResult(Result resultCode)
        {
            SetResult(resultCode, null);
        }

        public void SetResult(Result resultCode, Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }
    }

    public class Fragment : Java.Lang.Object
    {
        internal Activity Owner;
        internal int ContainerId;
        View view;

        public Fragment()
        {
        }

        public Activity Activity
        {
            get { return Owner; }
        }

        public Bundle Arguments { get; set; }

        public View View
        {
            get { return view; }
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return null;
        }

        public virtual void OnResume()
        {
        }

        internal View CreateView(ViewGroup container)
        {
            view = OnCreateView(LayoutInflater.From(Owner), container, null);
            return view;
        }

        internal void CallResume()
        {
            OnResume();
        }
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal readonly Activity Owner;
        internal readonly List<Fragment> Active = new List<Fragment>();

        internal FragmentManager(Activity owner)
        {
            Owner = owner;
        }

        public FragmentTransaction BeginTransaction()
        {
            return new FragmentTransaction(this);
        }

        /// <summary>Creates the fragment's view into the container; resumes it now if the activity is already resumed.</summary>
        internal View Attach(Fragment fragment, ViewGroup container)
        {
            fragment.Owner = Owner;
            Active.Add(fragment);
            View v = fragment.CreateView(container);
            if (v != null)
                container.AddView(v);
            if (Owner.Resumed)
                fragment.CallResume();
            return v;
        }

        internal void Detach(Fragment fragment)
        {
            Active.Remove(fragment);
        }

        internal void ResumeAll()
        {
            foreach (var f in Active.ToList())
                f.CallResume();
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager manager;
        readonly List<Action> steps = new List<Action>();

        internal FragmentTransaction(FragmentManager manager)
        {
            this.manager = manager;
        }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            steps.Add(() =>
            {
                var container = manager.Owner.FindViewById(containerViewId) as ViewGroup;
                if (container == null)
                    throw new InvalidOperationException("No view found for id " + ResourceMap.IdName(containerViewId) + " for fragment " + fragment.GetType().Name);
                foreach (var old in manager.Active.Where(f => f.ContainerId == containerViewId).ToList())
                    manager.Detach(old);
                container.RemoveAllViews();
                fragment.ContainerId = containerViewId;
                manager.Attach(fragment, container);
            });
            return this;
        }

        public int Commit()
        {
            var todo = steps.ToList();
            Device.OnUi(() =>
            {
                foreach (var s in todo)
                    s();
            });
            return 0;
        }
    }
}
