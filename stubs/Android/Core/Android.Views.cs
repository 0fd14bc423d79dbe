// Stand-in for Android.Views and Android.Views.InputMethods (Mono.Android): views as plain objects in a tree,
// the layout and menu inflaters, menus, touch events and the window.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Util;
using AndroidStandIn;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
    }

    public class MotionEvent : Java.Lang.Object
    {
        internal MotionEvent(MotionEventActions action)
        {
            Action = action;
        }

        public MotionEventActions Action { get; }
    }

    public class View : Java.Lang.Object
    {
        sealed class Binder : Java.Lang.Object, IBinder { }

        static readonly IBinder token = new Binder();
        readonly Dictionary<int, Java.Lang.Object> tags = new();

        public View(Context context)
        {
            Context = context;
        }

        public View(Context context, IAttributeSet attrs) : this(context) { }

        public Context Context { get; }

        public int Id { get; set; }

        public ViewStates Visibility { get; set; }

        public bool Enabled { get; set; } = true;

        internal ViewGroup ParentGroup { get; set; }

        public event EventHandler Click;

        public event EventHandler<TouchEventArgs> Touch;

        public class TouchEventArgs : EventArgs
        {
            internal TouchEventArgs(MotionEvent e)
            {
                Event = e;
            }

            public MotionEvent Event { get; }
        }

        internal virtual void PerformClick() => Click?.Invoke(this, EventArgs.Empty);

        internal void DispatchTouch(MotionEventActions action) => Touch?.Invoke(this, new TouchEventArgs(new MotionEvent(action)));

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public View FindViewById(int id)
        {
            if (Id == id)
                return this;
            return (this as ViewGroup)?.Children.ToList().Select(c => c.FindViewById(id)).FirstOrDefault(v => v != null);
        }

        public void SetTag(int key, Java.Lang.Object tag) => tags[key] = tag;

        public Java.Lang.Object GetTag(int key) => tags.TryGetValue(key, out var tag) ? tag : null;

        /// <summary>
        /// Sets no background; Android loads the drawable resource.
        /// </summary>
        public void SetBackgroundResource(int resid) { }

        /// <summary>
        /// Android schedules a redraw; nothing is drawn here.
        /// </summary>
        public void Invalidate() { }

        public ViewTreeObserver ViewTreeObserver => new ViewTreeObserver();

        /// <summary>
        /// Every view shares one token, attached or not; Android gives null for a view not attached
        /// to a window.
        /// </summary>
        public IBinder WindowToken => token;

        public View RootView => ParentGroup?.RootView ?? this;

        /// <summary>
        /// Leaves the rectangle unchanged; Android fills it with the view's bounds in its parent.
        /// </summary>
        public void GetHitRect(Android.Graphics.Rect outRect) { }

        // Visible, and so are all its parents.
        public bool GetLocalVisibleRect(Android.Graphics.Rect r) => Visibility == ViewStates.Visible && (ParentGroup?.GetLocalVisibleRect(r) ?? true);

        internal bool IsIn(View root) => this == root || ParentGroup != null && ParentGroup.IsIn(root);

        // What the device prints after the id and kind.
        internal virtual string Describe() => "";
    }

    public class ViewGroup : View
    {
        internal readonly List<View> Children = new();

        public ViewGroup(Context context) : base(context) { }

        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public class LayoutParams : Java.Lang.Object
        {
            public const int WrapContent = -2;

            public LayoutParams(int width, int height) { }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }

            public void SetMargins(int left, int top, int right, int bottom) { }
        }

        internal View GetChildAt(int index) => index >= 0 && index < Children.Count ? Children[index] : null;

        public void AddView(View child)
        {
            if (child.ParentGroup != null)
                throw new InvalidOperationException("The specified child already has a parent.");
            child.ParentGroup = this;
            Children.Add(child);
        }

        /// <summary>
        /// The layout parameters are dropped, unlike Android, which applies them to the child.
        /// </summary>
        public void AddView(View child, LayoutParams @params) => AddView(child);

        public void RemoveView(View view)
        {
            if (view != null && Children.Remove(view))
                view.ParentGroup = null;
        }

        public void RemoveAllViews()
        {
            Children.ForEach(c => c.ParentGroup = null);
            Children.Clear();
        }

        // The children the device prints (a pager prints only its current page).
        internal virtual IEnumerable<View> ShownChildren => Children;
    }

    public class ViewTreeObserver : Java.Lang.Object
    {
        public interface IOnScrollChangedListener
        {
            void OnScrollChanged();
        }

        // Nothing scrolls here, so the listener is never called.
        public void AddOnScrollChangedListener(IOnScrollChangedListener listener) { }
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        IMenuItem SetVisible(bool visible);
        IMenuItem SetTitle(string title);
    }

    public interface IMenu
    {
        IMenuItem FindItem(int id);
    }

    internal sealed class MenuItem : Java.Lang.Object, IMenuItem
    {
        public int ItemId { get; set; }
        public string Title { get; set; }
        public bool IsVisible { get; set; } = true;

        public IMenuItem SetVisible(bool visible) => this.Also(() => IsVisible = visible);

        public IMenuItem SetTitle(string title) => this.Also(() => Title = title);
    }

    internal sealed class Menu : Java.Lang.Object, IMenu
    {
        public readonly List<MenuItem> Items = new();

        public IMenuItem FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id);
    }

    public class MenuInflater : Java.Lang.Object
    {
        public MenuInflater(Context context) { }

        public void Inflate(int menuRes, IMenu menu) => ((Menu)menu).Items.AddRange(LayoutReader.ReadMenu(menuRes));
    }

    public class LayoutInflater : Java.Lang.Object
    {
        readonly Context context;

        LayoutInflater(Context context)
        {
            this.context = context;
        }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            View view = LayoutReader.Inflate(context, resource);
            if (root == null || !attachToRoot)
                return view;
            root.AddView(view);
            return root;
        }
    }

    public enum WindowManagerFlags
    {
        DrawsSystemBarBackgrounds = unchecked((int)0x80000000),
    }

    public class Window : Java.Lang.Object
    {
        readonly Android.App.Activity activity;

        internal Window(Android.App.Activity activity)
        {
            this.activity = activity;
        }

        /// <summary>
        /// Ignored here, as is the status bar color below; Android changes how the window draws its
        /// system bars.
        /// </summary>
        public void AddFlags(WindowManagerFlags flags) { }

        public void SetStatusBarColor(Android.Graphics.Color color) { }

        public View DecorView => activity.Decor;
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags { None }

    public class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) => windowToken != null;
    }
}
