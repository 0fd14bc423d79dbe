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
        Move = 2,
        Cancel = 3,
    }

    public class MotionEvent : Java.Lang.Object
    {
        internal MotionEvent(MotionEventActions action)
        {
            Action = action;
        }

        public MotionEventActions Action { get; private set; }
    }

    public interface IViewParent
    {
    }

    public class View : Java.Lang.Object
    {
        internal static readonly IBinder Token = new WindowTokenBinder();
        readonly Dictionary<int, Java.Lang.Object> tags = new Dictionary<int, Java.Lang.Object>();
        ViewTreeObserver observer;

        public View(Context context)
        {
            Context = context;
        }

        public View(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public Context Context { get; private set; }

        public int Id { get; set; }

        public ViewStates Visibility { get; set; }

        public bool Enabled { get; set; } = true;

        public IViewParent Parent
        {
            get { return ParentGroup; }
        }

        internal ViewGroup ParentGroup { get; set; }

        internal int BackgroundResource { get; private set; }

        public event EventHandler Click;

        public event EventHandler<TouchEventArgs> Touch;

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            public bool Handled { get; set; }

            public MotionEvent Event { get; private set; }
        }

        /// <summary>Raises Click as a tap does; returns whether a listener was there.</summary>
        public virtual bool PerformClick()
        {
            var handler = Click;
            if (handler == null)
                return false;
            handler(this, EventArgs.Empty);
            return true;
        }

        internal bool HasClickOrTouch
        {
            get { return Click != null || Touch != null; }
        }

        internal void DispatchTouch(MotionEventActions action)
        {
            var handler = Touch;
            if (handler != null)
                handler(this, new TouchEventArgs(true, new MotionEvent(action)));
        }

        public T FindViewById<T>(int id) where T : View
        {
            return (T)FindViewById(id);
        }

        public View FindViewById(int id)
        {
            return Find(v => v.Id == id);
        }

        internal View Find(Func<View, bool> match)
        {
            if (match(this))
                return this;
            var group = this as ViewGroup;
            if (group != null)
                foreach (var child in group.Children.ToList())
                {
                    var found = child.Find(match);
                    if (found != null)
                        return found;
                }
            return null;
        }

        public void SetTag(int key, Java.Lang.Object tag)
        {
            tags[key] = tag;
        }

        public Java.Lang.Object GetTag(int key)
        {
            Java.Lang.Object tag;
            return tags.TryGetValue(key, out tag) ? tag : null;
        }

        public void SetBackgroundResource(int resid)
        {
            BackgroundResource = resid;
        }

        public void Invalidate()
        {
        }

        public ViewTreeObserver ViewTreeObserver
        {
            get { return observer ?? (observer = new ViewTreeObserver()); }
        }

        public IBinder WindowToken
        {
            get { return Token; }
        }

        public View RootView
        {
            get
            {
                View v = this;
                while (v.ParentGroup != null)
                    v = v.ParentGroup;
                return v;
            }
        }

        public void GetHitRect(Android.Graphics.Rect outRect)
        {
        }

        public bool GetLocalVisibleRect(Android.Graphics.Rect r)
        {
            return IsShownIn(null);
        }

        internal bool IsIn(View root)
        {
            for (View v = this; v != null; v = v.ParentGroup)
                if (v == root)
                    return true;
            return false;
        }

        /// <summary>Visible, and so are all its parents up to root (null: the top).</summary>
        internal bool IsShownIn(View root)
        {
            for (View v = this; v != null && v != root; v = v.ParentGroup)
                if (v.Visibility != ViewStates.Visible)
                    return false;
            return root == null || root.Visibility == ViewStates.Visible;
        }

        /// <summary>What the device prints after the id and kind ("" for nothing).</summary>
        internal virtual string Describe()
        {
            return "";
        }

        sealed class WindowTokenBinder : Java.Lang.Object, IBinder
        {
        }
    }

    public class ViewGroup : View, IViewParent
    {
        internal readonly List<View> Children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int FillParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }

            public void SetMargins(int left, int top, int right, int bottom)
            {
            }
        }

        public int ChildCount
        {
            get { return Children.Count; }
        }

        public View GetChildAt(int index)
        {
            return index >= 0 && index < Children.Count ? Children[index] : null;
        }

        public virtual void AddView(View child)
        {
            AddView(child, -1);
        }

        public virtual void AddView(View child, LayoutParams @params)
        {
            AddView(child, -1);
        }

        public virtual void AddView(View child, int index)
        {
            if (child == null)
                throw new ArgumentNullException(nameof(child), "Cannot add a null child view to a ViewGroup");
            if (child.ParentGroup != null)
                throw new InvalidOperationException("The specified child already has a parent. You must call RemoveView() on the child's parent first.");
            child.ParentGroup = this;
            if (index < 0 || index > Children.Count)
                Children.Add(child);
            else
                Children.Insert(index, child);
        }

        public virtual void RemoveView(View view)
        {
            if (view != null && Children.Remove(view))
                view.ParentGroup = null;
        }

        public virtual void RemoveAllViews()
        {
            foreach (var c in Children)
                c.ParentGroup = null;
            Children.Clear();
        }

        /// <summary>The children the device prints (a pager prints only its current page).</summary>
        internal virtual IEnumerable<View> ShownChildren
        {
            get { return Children; }
        }
    }

    public class ViewTreeObserver : Java.Lang.Object
    {
        readonly List<IOnScrollChangedListener> scrollListeners = new List<IOnScrollChangedListener>();

        public interface IOnScrollChangedListener
        {
            void OnScrollChanged();
        }

        public void AddOnScrollChangedListener(IOnScrollChangedListener listener)
        {
            scrollListeners.Add(listener);
        }
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        bool IsVisible { get; }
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

        public IMenuItem SetVisible(bool visible)
        {
            IsVisible = visible;
            return this;
        }

        public IMenuItem SetTitle(string title)
        {
            Title = title;
            return this;
        }
    }

    internal sealed class Menu : Java.Lang.Object, IMenu
    {
        public readonly List<MenuItem> Items = new List<MenuItem>();

        public IMenuItem FindItem(int id)
        {
            return Items.FirstOrDefault(i => i.ItemId == id);
        }
    }

    public class MenuInflater : Java.Lang.Object
    {
        public MenuInflater(Context context)
        {
        }

        public void Inflate(int menuRes, IMenu menu)
        {
            var target = (Menu)menu;
            foreach (var item in LayoutReader.ReadMenu(menuRes))
                target.Items.Add(item);
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        readonly Context context;

        LayoutInflater(Context context)
        {
            this.context = context;
        }

        public static LayoutInflater From(Context context)
        {
            return new LayoutInflater(context);
        }

        public View Inflate(int resource, ViewGroup root)
        {
            return Inflate(resource, root, root != null);
        }

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            View view = LayoutReader.Inflate(context, resource);
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }
    }

    [Flags]
    public enum WindowManagerFlags
    {
        KeepScreenOn = 0x80,
        Fullscreen = 0x400,
        DrawsSystemBarBackgrounds = unchecked((int)0x80000000),
    }

    public class Window : Java.Lang.Object
    {
        readonly Android.App.Activity activity;

        internal Window(Android.App.Activity activity)
        {
            this.activity = activity;
        }

        internal WindowManagerFlags Flags { get; private set; }

        public void AddFlags(WindowManagerFlags flags)
        {
            Flags |= flags;
        }

        public void SetStatusBarColor(Android.Graphics.Color color)
        {
        }

        public View DecorView
        {
            get { return activity.Decor; }
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
        NotAlways = 2,
    }

    public class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags)
        {
            return windowToken != null;
        }
    }
}
