// Stand-in for Android.Widget (Mono.Android): text, image, check and progress views, layouts, ListView with
// BaseAdapter (rows really created and bound) and Toast.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using AndroidStandIn;

namespace Android.Widget
{
    public class TextView : View
    {
        string text = "";

        public TextView(Context context) : base(context) { }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public string Text
        {
            get => text;
            set => text = value ?? "";
        }

        /// <summary>
        /// The colour is ignored and nothing records it, unlike Android, where the text is drawn in
        /// that colour.
        /// </summary>
        public void SetTextColor(Color color) { }

        internal override string Describe() => Printer.Quote(Text);
    }

    public class EditText : TextView
    {
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class Button : TextView
    {
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class CompoundButton : Button
    {
        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public bool Checked { get; set; }

        // A tap toggles the check, then the listener runs.
        internal override void PerformClick()
        {
            Checked = !Checked;
            base.PerformClick();
        }

        internal override string Describe() => (Checked ? "[x] " : "[ ] ") + base.Describe();
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ImageView : View
    {
        Bitmap bitmap;
        Drawable drawable;
        int resource;

        public ImageView(Context context) : base(context) { }

        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public void SetImageBitmap(Bitmap bm) => Set(bm, null, 0);

        public void SetImageDrawable(Drawable d) => Set(null, d, 0);

        public void SetImageResource(int resId) => Set(null, null, resId);

        void Set(Bitmap bm, Drawable d, int resId)
        {
            bitmap = bm;
            drawable = d;
            resource = resId;
        }

        internal override string Describe()
        {
            if (bitmap != null)
                return "[bitmap " + bitmap.Width + "x" + bitmap.Height + "]";
            if (drawable != null || resource != 0)
                return "[drawable " + (drawable?.Name ?? ResourceMap.Name(resource)) + "]";
            return "[empty]";
        }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public int Max { get; set; } = 100;

        public int Progress { get; set; }

        internal override string Describe() => Progress + "/" + Max;
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }

        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public new class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }

    public interface IListAdapter
    {
        int Count { get; }
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        internal readonly List<ListView> Observers = new();

        public abstract int Count { get; }

        public abstract Java.Lang.Object GetItem(int position);

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        /// <summary>
        /// The only observers here are the ListViews that hold this adapter, and each rebuilds all
        /// of its rows on a later UI post rather than through Android's DataSetObserver callbacks.
        /// </summary>
        public void NotifyDataSetChanged() => Device.OnUi(() => Observers.ToList().ForEach(l => l.RequestLayout()));
    }

    public class AdapterView : ViewGroup
    {
        public AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public class ItemClickEventArgs : EventArgs
        {
            internal ItemClickEventArgs(int position)
            {
                Position = position;
            }

            public int Position { get; }
        }
    }

    public class ListView : AdapterView
    {
        IListAdapter adapter;
        bool layoutPending;

        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public IListAdapter Adapter
        {
            get => adapter;
            set
            {
                (adapter as BaseAdapter)?.Observers.Remove(this);
                adapter = value;
                (adapter as BaseAdapter)?.Observers.Add(this);
                RemoveAllViews();
                RequestLayout();
            }
        }

        // Rows are made at the next layout pass (a UI post); the row at a position comes back as convertView.
        internal void RequestLayout()
        {
            if (layoutPending)
                return;
            layoutPending = true;
            Device.Post(() =>
            {
                layoutPending = false;
                var old = Children.ToList();
                RemoveAllViews();
                int count = adapter == null ? 0 : adapter.Count;
                // A row is built for every position up to Count, not only for the rows that fit on
                // screen as on Android.
                for (int i = 0; i < count; i++)
                {
                    View row = adapter.GetView(i, i < old.Count ? old[i] : null, this);
                    if (row != null)
                    {
                        row.ParentGroup?.RemoveView(row);
                        AddView(row);
                    }
                }
            });
        }

        internal void ClickRow(int position)
        {
            if (position < 0 || position >= Children.Count)
                throw new ArgumentException("no row " + position);
            ItemClick?.Invoke(this, new ItemClickEventArgs(position));
        }

        internal override string Describe() => Children.Count + " rows";
    }

    /// <summary>
    /// Only Long is defined here; Android also has Short, with the value 0.
    /// </summary>
    public enum ToastLength
    {
        Long = 1,
    }

    public class Toast : Java.Lang.Object
    {
        readonly string text;

        Toast(string text)
        {
            this.text = text;
        }

        /// <summary>
        /// The context and the duration are ignored; the toast keeps only its text.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        /// <summary>
        /// Nothing is displayed or timed out: the text is only appended to the device's toast list,
        /// and the screen printout shows the last entry.
        /// </summary>
        public void Show() => Device.OnUi(() => Device.Toasts.Add(text));
    }
}
