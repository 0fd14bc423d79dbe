// Stand-in for the Android support libraries (Xamarin.Android.Support.*): V4 (ActivityOptionsCompat, Pair, ViewPager,
// PagerAdapter, NestedScrollView), V7 (AppCompatActivity, ActionBar, AlertDialog, RecyclerView, Toolbar),
// V13 (FragmentStatePagerAdapter) and Design (CoordinatorLayout, AppBarLayout, CollapsingToolbarLayout,
// FloatingActionButton, Snackbar).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidStandIn;

namespace Android.Support.V4.Util
{
    public class Pair : Java.Lang.Object
    {
        public Pair(Java.Lang.Object first, Java.Lang.Object second)
        {
            First = first;
            Second = second;
        }

        public Java.Lang.Object First { get; private set; }

        public Java.Lang.Object Second { get; private set; }
    }
}

namespace Android.Support.V4.App
{
    public class ActivityOptionsCompat : Java.Lang.Object
    {
        public static ActivityOptionsCompat MakeSceneTransitionAnimation(Activity activity, params Android.Support.V4.Util.Pair[] sharedElements)
        {
            return new ActivityOptionsCompat();
        }

        public Bundle ToBundle()
        {
            return new Bundle();
        }
    }
}

namespace Android.Support.V4.Widget
{
    public class NestedScrollView : FrameLayout
    {
        public NestedScrollView(Context context) : base(context)
        {
        }

        public NestedScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}

namespace Android.Support.V4.View
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        internal readonly List<ViewPager> Observers = new List<ViewPager>();

        public abstract int Count { get; }

        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            throw new NotSupportedException("Required method InstantiateItem was not overridden");
        }

        public virtual bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object)
        {
            return view == @object;
        }

        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            container.RemoveView(@object as Android.Views.View);
        }

        public void NotifyDataSetChanged()
        {
            Device.OnUi(() =>
            {
                foreach (var pager in Observers.ToList())
                    pager.Populate();
            });
        }
    }

    /// <summary>Instantiates every page at once (they become its children); the device prints only the current one.</summary>
    public class ViewPager : ViewGroup
    {
        PagerAdapter adapter;
        int current;
        readonly List<Java.Lang.Object> pages = new List<Java.Lang.Object>();

        public ViewPager(Context context) : base(context)
        {
        }

        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position)
            {
                Position = position;
            }

            public int Position { get; private set; }
        }

        public event EventHandler<PageSelectedEventArgs> PageSelected;

        public PagerAdapter Adapter
        {
            get { return adapter; }
            set
            {
                Clear();
                if (adapter != null)
                    adapter.Observers.Remove(this);
                adapter = value;
                if (adapter != null)
                    adapter.Observers.Add(this);
                Populate();
            }
        }

        public int CurrentItem
        {
            get { return current; }
            set { SetCurrentItem(value, true); }
        }

        public void SetCurrentItem(int item, bool smoothScroll)
        {
            int count = adapter == null ? 0 : adapter.Count;
            if (count > 0)
                item = Math.Max(0, Math.Min(item, count - 1));
            bool changed = item != current;
            current = item;
            var handler = PageSelected;
            if (changed && adapter != null && handler != null)
                handler(this, new PageSelectedEventArgs(item));
        }

        public virtual bool OnTouchEvent(MotionEvent e)
        {
            return false;
        }

        public virtual bool OnInterceptTouchEvent(MotionEvent ev)
        {
            return false;
        }

        void Clear()
        {
            if (adapter != null)
                for (int i = 0; i < pages.Count; i++)
                    adapter.DestroyItem(this, i, pages[i]);
            pages.Clear();
            RemoveAllViews();
        }

        internal void Populate()
        {
            Clear();
            if (adapter == null)
                return;
            int count = adapter.Count;
            for (int i = 0; i < count; i++)
                pages.Add(adapter.InstantiateItem(this, i));
            if (count > 0 && current >= count)
                current = count - 1;
        }

        internal int PageCount
        {
            get { return pages.Count; }
        }

        internal Android.Views.View PageView(int position)
        {
            if (adapter == null || position < 0 || position >= pages.Count)
                return null;
            return Children.FirstOrDefault(c => adapter.IsViewFromObject(c, pages[position]));
        }

        internal override IEnumerable<Android.Views.View> ShownChildren
        {
            get
            {
                var v = PageView(current);
                return v == null ? Enumerable.Empty<Android.Views.View>() : new[] { v };
            }
        }

        internal override string Describe()
        {
            return "page " + current + " (" + pages.Count + " pages)";
        }
    }
}

namespace Android.Support.V13.App
{
    public abstract class FragmentStatePagerAdapter : Android.Support.V4.View.PagerAdapter
    {
        readonly FragmentManager manager;

        public FragmentStatePagerAdapter(FragmentManager fm)
        {
            manager = fm;
        }

        public abstract Fragment GetItem(int position);

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            var fragment = GetItem(position);
            manager.Attach(fragment, container);
            return fragment;
        }

        public override bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object)
        {
            var fragment = @object as Fragment;
            return fragment != null && fragment.View == view;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            var fragment = @object as Fragment;
            if (fragment == null)
                return;
            manager.Detach(fragment);
            container.RemoveView(fragment.View);
        }
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context)
        {
        }

        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public string Title { get; set; }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public LinearLayoutManager(Context context)
        {
        }
    }

    /// <summary>Creates and binds a row for every item (at the next layout pass, i.e. a UI post).</summary>
    public class RecyclerView : ViewGroup
    {
        Adapter adapter;
        LayoutManager layoutManager;
        readonly List<ViewHolder> holders = new List<ViewHolder>();
        readonly List<int[]> inserted = new List<int[]>();
        bool fullRebind, layoutPending;

        public RecyclerView(Context context) : base(context)
        {
        }

        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(Android.Views.View itemView)
            {
                if (itemView == null)
                    throw new ArgumentNullException(nameof(itemView), "itemView may not be null");
                ItemView = itemView;
                Position = -1;
            }

            public Android.Views.View ItemView { get; private set; }

            public int Position { get; internal set; }

            public int AdapterPosition
            {
                get { return Position; }
            }

            public int LayoutPosition
            {
                get { return Position; }
            }

            internal int ViewType { get; set; }
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal readonly List<RecyclerView> Observers = new List<RecyclerView>();

            public abstract int ItemCount { get; }

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            public virtual int GetItemViewType(int position)
            {
                return 0;
            }

            public void NotifyDataSetChanged()
            {
                Device.OnUi(() =>
                {
                    foreach (var r in Observers.ToList())
                        r.RequestLayout(true, null);
                });
            }

            public void NotifyItemRangeInserted(int positionStart, int itemCount)
            {
                Device.OnUi(() =>
                {
                    foreach (var r in Observers.ToList())
                        r.RequestLayout(false, new[] { positionStart, itemCount });
                });
            }
        }

        public void SetAdapter(Adapter adapter)
        {
            if (this.adapter != null)
                this.adapter.Observers.Remove(this);
            this.adapter = adapter;
            if (adapter != null)
                adapter.Observers.Add(this);
            holders.Clear();
            RemoveAllViews();
            RequestLayout(true, null);
        }

        public Adapter GetAdapter()
        {
            return adapter;
        }

        public void SetLayoutManager(LayoutManager layout)
        {
            layoutManager = layout;
            RequestLayout(true, null);
        }

        public LayoutManager GetLayoutManager()
        {
            return layoutManager;
        }

        internal void RequestLayout(bool all, int[] range)
        {
            if (all)
            {
                fullRebind = true;
                inserted.Clear();
            }
            else if (!fullRebind)
                inserted.Add(range);
            if (layoutPending)
                return;
            layoutPending = true;
            Device.Post(Layout);
        }

        void Layout()
        {
            layoutPending = false;
            if (adapter == null || layoutManager == null)
                return; // as Android: no layout manager, no rows
            var ranges = inserted.ToList();
            inserted.Clear();
            bool all = fullRebind;
            fullRebind = false;
            if (!all)
            {
                foreach (var r in ranges)
                {
                    int start = Math.Max(0, Math.Min(r[0], holders.Count));
                    for (int i = 0; i < r[1]; i++)
                        holders.Insert(start + i, null);
                }
                if (holders.Count != adapter.ItemCount)
                    all = true;
            }
            if (all)
            {
                int count = adapter.ItemCount;
                while (holders.Count > count)
                    holders.RemoveAt(holders.Count - 1);
                while (holders.Count < count)
                    holders.Add(null);
            }
            RemoveAllViews();
            var toBind = new List<int>();
            for (int i = 0; i < holders.Count; i++)
            {
                var h = holders[i];
                if (h != null && all && h.ViewType != adapter.GetItemViewType(i))
                    h = null;
                if (h == null)
                {
                    int type = adapter.GetItemViewType(i);
                    h = adapter.OnCreateViewHolder(this, type);
                    h.ViewType = type;
                    holders[i] = h;
                    toBind.Add(i);
                }
                else if (all)
                    toBind.Add(i);
                h.Position = i;
                if (h.ItemView.ParentGroup != null)
                    h.ItemView.ParentGroup.RemoveView(h.ItemView);
                AddView(h.ItemView);
            }
            foreach (int i in toBind)
                adapter.OnBindViewHolder(holders[i], i);
        }

        internal void ClickRow(int position)
        {
            if (position < 0 || position >= holders.Count)
                throw new ArgumentException("no row " + position);
            holders[position].ItemView.PerformClick();
        }

        internal override string Describe()
        {
            return Children.Count + " rows";
        }
    }
}

namespace Android.Support.V7.App
{
    public class ActionBar : Java.Lang.Object
    {
        readonly Activity activity;

        internal ActionBar(Activity activity)
        {
            this.activity = activity;
        }

        public string Title
        {
            get { return activity.Title; }
            set { activity.Title = value; }
        }

        public void SetHomeButtonEnabled(bool enabled)
        {
        }

        public void SetDisplayShowTitleEnabled(bool showTitle)
        {
        }

        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp)
        {
        }

        public void SetDisplayShowHomeEnabled(bool showHome)
        {
        }
    }

    public class AppCompatActivity : Activity
    {
        ActionBar actionBar;

        public ActionBar SupportActionBar
        {
            get { return actionBar ?? (actionBar = new ActionBar(this)); }
        }

        public void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar)
        {
        }

        public void SupportFinishAfterTransition()
        {
            Finish();
        }
    }

    public class AlertDialog : Java.Lang.Object
    {
        internal readonly Context Context;
        internal string Title, Message;
        internal Android.Views.View View;
        internal bool Cancelable = true;
        internal readonly List<Tuple<string, int, EventHandler<DialogClickEventArgs>>> Buttons = new List<Tuple<string, int, EventHandler<DialogClickEventArgs>>>();
        internal string[] Items;
        internal EventHandler<DialogClickEventArgs> ItemsHandler;

        internal AlertDialog(Context context)
        {
            Context = context;
        }

        public bool IsShowing
        {
            get { return Device.Dialogs.Contains(this); }
        }

        public void SetTitle(string title)
        {
            Title = title;
        }

        public void SetMessage(string message)
        {
            Message = message;
        }

        public void SetView(Android.Views.View view)
        {
            View = view;
        }

        public void SetCancelable(bool flag)
        {
            Cancelable = flag;
        }

        public void SetCanceledOnTouchOutside(bool cancel)
        {
        }

        public void Show()
        {
            Device.OnUi(() =>
            {
                if (!Device.Dialogs.Contains(this))
                    Device.Dialogs.Add(this);
            });
        }

        public void Cancel()
        {
            Dismiss();
        }

        public void Dismiss()
        {
            Device.OnUi(() => Device.Dialogs.Remove(this));
        }

        /// <summary>Presses the button (or list item) with that text; false if there is none.</summary>
        internal bool Press(string text)
        {
            foreach (var b in Buttons)
                if (string.Equals(b.Item1, text, StringComparison.OrdinalIgnoreCase))
                {
                    if (b.Item3 != null)
                        b.Item3(this, new DialogClickEventArgs(b.Item2));
                    Dismiss();
                    return true;
                }
            if (Items != null)
                for (int i = 0; i < Items.Length; i++)
                    if (string.Equals(Items[i], text, StringComparison.OrdinalIgnoreCase))
                    {
                        if (ItemsHandler != null)
                            ItemsHandler(this, new DialogClickEventArgs(i));
                        Dismiss();
                        return true;
                    }
            return false;
        }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog;

            public Builder(Context context)
            {
                dialog = new AlertDialog(context);
            }

            public Builder(Context context, int themeResId) : this(context)
            {
            }

            public Builder SetTitle(string title)
            {
                dialog.Title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                dialog.Message = message;
                return this;
            }

            public Builder SetView(Android.Views.View view)
            {
                dialog.View = view;
                return this;
            }

            public Builder SetCancelable(bool cancelable)
            {
                dialog.Cancelable = cancelable;
                return this;
            }

            Builder Button(string text, int which, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.Buttons.RemoveAll(b => b.Item2 == which);
                dialog.Buttons.Add(Tuple.Create(text, which, handler));
                dialog.Buttons.Sort((a, b) => a.Item2.CompareTo(b.Item2) * -1);
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                return Button(text, -1, handler);
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                return Button(text, -2, handler);
            }

            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.Items = items;
                dialog.ItemsHandler = handler;
                return this;
            }

            public AlertDialog Create()
            {
                return dialog;
            }

            public AlertDialog Show()
            {
                dialog.Show();
                return dialog;
            }
        }
    }
}

namespace Android.Support.Design.Widget
{
    public class CoordinatorLayout : ViewGroup
    {
        public CoordinatorLayout(Context context) : base(context)
        {
        }

        public CoordinatorLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class AppBarLayout : LinearLayout
    {
        public AppBarLayout(Context context) : base(context)
        {
        }

        public AppBarLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public interface IOnOffsetChangedListener
        {
            void OnOffsetChanged(AppBarLayout appBarLayout, int verticalOffset);
        }

        /// <summary>The listener hears the expanded bar (offset 0) at the next layout pass, as on Android.</summary>
        public void AddOnOffsetChangedListener(IOnOffsetChangedListener listener)
        {
            Device.Post(() => listener.OnOffsetChanged(this, 0));
        }
    }

    public class CollapsingToolbarLayout : FrameLayout
    {
        public CollapsingToolbarLayout(Context context) : base(context)
        {
        }

        public CollapsingToolbarLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public string Title { get; set; }

        internal override string Describe()
        {
            return string.IsNullOrEmpty(Title) ? "" : Printer.Quote(Title);
        }
    }

    public class FloatingActionButton : ImageButton
    {
        public FloatingActionButton(Context context) : base(context)
        {
        }

        public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class Snackbar : Java.Lang.Object
    {
        public const int LengthIndefinite = -2;
        public const int LengthShort = -1;
        public const int LengthLong = 0;

        readonly string text;

        Snackbar(string text)
        {
            this.text = text;
        }

        public static Snackbar Make(Android.Views.View view, string text, int duration)
        {
            if (view == null)
                throw new ArgumentNullException(nameof(view), "No suitable parent found from the given view. Please provide a valid view.");
            return new Snackbar(text);
        }

        public Snackbar SetAction(string text, Action<Android.Views.View> listener)
        {
            return this;
        }

        public void Show()
        {
            Device.OnUi(() => Device.Snackbars.Add(text));
        }
    }
}
