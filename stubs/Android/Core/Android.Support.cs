// Stand-in for the Android support libraries (Xamarin.Android.Support.*): V4, V7 (AppCompat, RecyclerView),
// V13 (FragmentStatePagerAdapter) and Design.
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
        /// <summary>
        /// Both elements are dropped; Android's Pair keeps them as its first and second fields.
        /// </summary>
        public Pair(Java.Lang.Object first, Java.Lang.Object second) { }
    }
}

namespace Android.Support.V4.App
{
    public class ActivityOptionsCompat : Java.Lang.Object
    {
        /// <summary>
        /// Ignores the activity and shared elements, and ToBundle gives an empty bundle, so no
        /// scene transition is described; Android builds the transition options.
        /// </summary>
        public static ActivityOptionsCompat MakeSceneTransitionAnimation(Activity activity, params Android.Support.V4.Util.Pair[] sharedElements) => new ActivityOptionsCompat();

        public Bundle ToBundle() => new Bundle();
    }
}

namespace Android.Support.V4.Widget
{
    public class NestedScrollView : FrameLayout
    {
        public NestedScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace Android.Support.V4.View
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }

        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => null;

        public virtual bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object) => view == @object;

        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) => container.RemoveView(@object as Android.Views.View);
    }

    // Instantiates every page at once (they become its children); the device prints only the current one.
    public class ViewPager : ViewGroup
    {
        PagerAdapter adapter;
        readonly List<Java.Lang.Object> pages = new();

        public ViewPager(Context context) : base(context) { }

        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public class PageSelectedEventArgs : EventArgs { }

        public event EventHandler<PageSelectedEventArgs> PageSelected;

        public PagerAdapter Adapter
        {
            get => adapter;
            set
            {
                for (int i = 0; i < pages.Count; i++)
                    adapter.DestroyItem(this, i, pages[i]);
                pages.Clear();
                RemoveAllViews();
                adapter = value;
                int count = adapter == null ? 0 : adapter.Count;
                for (int i = 0; i < count; i++)
                    pages.Add(adapter.InstantiateItem(this, i));
                if (count > 0 && CurrentItem >= count)
                    CurrentItem = count - 1;
            }
        }

        public int CurrentItem { get; private set; }

        /// <summary>
        /// The smoothScroll flag is ignored and the switch is instant; Android animates the page
        /// change when it is true.
        /// </summary>
        public void SetCurrentItem(int item, bool smoothScroll)
        {
            int count = adapter == null ? 0 : adapter.Count;
            if (count > 0)
                item = Math.Max(0, Math.Min(item, count - 1));
            bool changed = item != CurrentItem;
            CurrentItem = item;
            if (changed && adapter != null)
                PageSelected?.Invoke(this, new PageSelectedEventArgs());
        }

        /// <summary>
        /// Touches are never handled, so no swipe turns a page; Android's pager consumes horizontal
        /// drags.
        /// </summary>
        public virtual bool OnTouchEvent(MotionEvent e) => false;

        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;

        internal Android.Views.View PageView(int position)
        {
            if (position < 0 || position >= pages.Count)
                return null;
            return Children.FirstOrDefault(c => adapter.IsViewFromObject(c, pages[position]));
        }

        internal override IEnumerable<Android.Views.View> ShownChildren => new[] { PageView(CurrentItem) }.Where(v => v != null);

        internal override string Describe() => "page " + CurrentItem + " (" + pages.Count + " pages)";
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

        public override bool IsViewFromObject(View view, Java.Lang.Object @object) => (@object as Fragment)?.View == view;

        /// <summary>
        /// Android's FragmentStatePagerAdapter saves the fragment's state here for later restoring;
        /// this stub saves none.
        /// </summary>
        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            var fragment = (Fragment)@object;
            manager.Active.Remove(fragment);
            container.RemoveView(fragment.View);
        }
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public LinearLayoutManager(Context context) { }
    }

    // Creates and binds a row for every item (at the next layout pass, i.e. a UI post).
    public class RecyclerView : ViewGroup
    {
        Adapter adapter;
        LayoutManager layoutManager;
        readonly List<ViewHolder> holders = new();
        readonly List<int[]> inserted = new List<int[]>();
        bool fullRebind, layoutPending;

        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public abstract class LayoutManager : Java.Lang.Object { }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView)
            {
                ItemView = itemView;
                Position = -1;
            }

            public View ItemView { get; }

            public int Position { get; internal set; }

            internal int ViewType;
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal readonly List<RecyclerView> Observers = new();

            public abstract int ItemCount { get; }

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            public virtual int GetItemViewType(int position) => 0;

            public void NotifyDataSetChanged() => Device.OnUi(() => Observers.ToList().ForEach(r => r.RequestLayout(null)));

            public void NotifyItemRangeInserted(int positionStart, int itemCount) => Device.OnUi(() => Observers.ToList().ForEach(r => r.RequestLayout(new[] { positionStart, itemCount })));
        }

        public void SetAdapter(Adapter adapter)
        {
            this.adapter?.Observers.Remove(this);
            this.adapter = adapter;
            adapter?.Observers.Add(this);
            holders.Clear();
            RemoveAllViews();
            RequestLayout(null);
        }

        public void SetLayoutManager(LayoutManager layout)
        {
            layoutManager = layout;
            RequestLayout(null);
        }

        // range null: every row changed; else {start, count} of inserted rows.
        internal void RequestLayout(int[] range)
        {
            if (range == null)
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
            bool all = fullRebind;
            fullRebind = false;
            if (!all)
            {
                foreach (var r in inserted)
                    holders.InsertRange(Math.Max(0, Math.Min(r[0], holders.Count)), new ViewHolder[r[1]]);
                all = holders.Count != adapter.ItemCount;
            }
            inserted.Clear();
            if (all)
            {
                int count = adapter.ItemCount;
                if (holders.Count > count)
                    holders.RemoveRange(count, holders.Count - count);
                while (holders.Count < count)
                    holders.Add(null);
            }
            RemoveAllViews();
            var toBind = new List<int>();
            for (int i = 0; i < holders.Count; i++)
            {
                var h = holders[i];
                bool fresh = h == null || all && h.ViewType != adapter.GetItemViewType(i);
                if (fresh)
                {
                    int type = adapter.GetItemViewType(i);
                    h = holders[i] = adapter.OnCreateViewHolder(this, type);
                    h.ViewType = type;
                }
                if (fresh || all)
                    toBind.Add(i);
                h.Position = i;
                h.ItemView.ParentGroup?.RemoveView(h.ItemView);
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

        internal override string Describe() => Children.Count + " rows";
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
            get => activity.Title;
            set => activity.Title = value;
        }

        /// <summary>
        /// This and the three setters below change nothing; Android shows or hides the title and
        /// the home or up button.
        /// </summary>
        public void SetHomeButtonEnabled(bool enabled) { }

        public void SetDisplayShowTitleEnabled(bool showTitle) { }

        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) { }

        public void SetDisplayShowHomeEnabled(bool showHome) { }
    }

    public class AppCompatActivity : Activity
    {
        /// <summary>
        /// A new wrapper on each read and never null; Android returns null when the activity has no
        /// action bar.
        /// </summary>
        public ActionBar SupportActionBar => new ActionBar(this);

        /// <summary>
        /// The toolbar is not installed as the action bar, unlike Android.
        /// </summary>
        public void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar) { }

        /// <summary>
        /// Finishes at once with no exit transition.
        /// </summary>
        public void SupportFinishAfterTransition() => Finish();
    }

    public class AlertDialog : Java.Lang.Object
    {
        internal readonly Context Context;
        internal string Title, Message;
        internal View View;
        // The positive and the negative button (which -1, -2), then the list items (which 0, 1...).
        internal readonly string[] Buttons = new string[2];
        internal string[] Items = new string[0];
        internal readonly EventHandler<DialogClickEventArgs>[] Handlers = new EventHandler<DialogClickEventArgs>[3];

        internal AlertDialog(Context context)
        {
            Context = context;
        }

        public void SetView(View view) => View = view;

        /// <summary>
        /// Ignored; Android lets a touch outside the dialog cancel it when set.
        /// </summary>
        public void SetCanceledOnTouchOutside(bool cancel) { }

        public void Show() => Device.OnUi(() =>
        {
            if (!Device.Dialogs.Contains(this))
                Device.Dialogs.Add(this);
        });

        public void Cancel() => Dismiss();

        public void Dismiss() => Device.OnUi(() => Device.Dialogs.Remove(this));

        // Presses the button (or list item) with that text.
        internal bool Press(string text)
        {
            int i = Array.FindIndex(Buttons.Concat(Items).ToArray(), b => string.Equals(b, text, StringComparison.OrdinalIgnoreCase));
            if (i < 0)
                return false;
            Handlers[Math.Min(i, 2)]?.Invoke(this, new DialogClickEventArgs(i < 2 ? -1 - i : i - 2));
            Dismiss();
            return true;
        }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog;

            public Builder(Context context)
            {
                dialog = new AlertDialog(context);
            }

            /// <summary>
            /// The theme is ignored; Android styles the dialog with it.
            /// </summary>
            public Builder(Context context, int themeResId) : this(context) { }

            public Builder SetTitle(string title) => this.Also(() => dialog.Title = title);

            public Builder SetMessage(string message) => this.Also(() => dialog.Message = message);

            public Builder SetView(View view) => this.Also(() => dialog.View = view);

            Builder Set(int index, string[] texts, EventHandler<DialogClickEventArgs> handler) => this.Also(() =>
            {
                if (index < 2)
                    dialog.Buttons[index] = texts[0];
                else
                    dialog.Items = texts;
                dialog.Handlers[index] = handler;
            });

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Set(0, new[] { text }, handler);

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Set(1, new[] { text }, handler);

            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) => Set(2, items, handler);

            public AlertDialog Create() => dialog;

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
        public CoordinatorLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class AppBarLayout : LinearLayout
    {
        public AppBarLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public interface IOnOffsetChangedListener
        {
            void OnOffsetChanged(AppBarLayout appBarLayout, int verticalOffset);
        }

        // Hears the expanded bar (offset 0) at the next layout pass.
        public void AddOnOffsetChangedListener(IOnOffsetChangedListener listener) => Device.Post(() => listener.OnOffsetChanged(this, 0));
    }

    public class CollapsingToolbarLayout : FrameLayout
    {
        public CollapsingToolbarLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public string Title { get; set; }

        internal override string Describe() => string.IsNullOrEmpty(Title) ? "" : Printer.Quote(Title);
    }

    public class FloatingActionButton : ImageView
    {
        public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class Snackbar : Java.Lang.Object
    {
        public const int LengthLong = 0;

        readonly string text;

        Snackbar(string text)
        {
            this.text = text;
        }

        /// <summary>
        /// The view and duration are ignored; Android finds a parent of the view to show the bar in
        /// and hides it after the duration.
        /// </summary>
        public static Snackbar Make(View view, string text, int duration) => new Snackbar(text);

        /// <summary>
        /// No action button is added and the listener is not kept; Android shows the text as a
        /// button that calls the listener.
        /// </summary>
        public Snackbar SetAction(string text, Action<View> listener) => this;

        public void Show() => Device.OnUi(() => Device.Snackbars.Add(text));
    }
}
