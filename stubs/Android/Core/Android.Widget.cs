// Stand-in for Android.Widget (Mono.Android): text, image, check and progress views, layouts, ListView with
// BaseAdapter (rows really created and bound) and Toast.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using AndroidStandIn;

namespace Android.Widget
{
    public class TextView : View
    {
        string text = "";

        public TextView(Context context) : base(context)
        {
        }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public string Text
        {
            get { return text; }
            set { text = value ?? ""; }
        }

        internal Android.Graphics.Color TextColor { get; private set; }

        public void SetTextColor(Android.Graphics.Color color)
        {
            TextColor = color;
        }

        internal override string Describe()
        {
            return Printer.Quote(Text);
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }

        public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }

        public Button(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class CompoundButton : Button
    {
        public CompoundButton(Context context) : base(context)
        {
        }

        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public bool Checked { get; set; }

        /// <summary>A tap toggles the check, then the click listener runs (as on Android).</summary>
        public override bool PerformClick()
        {
            Checked = !Checked;
            return base.PerformClick();
        }

        internal override string Describe()
        {
            return (Checked ? "[x] " : "[ ] ") + base.Describe();
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context)
        {
        }

        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class ImageView : View
    {
        Android.Graphics.Bitmap bitmap;
        Android.Graphics.Drawables.Drawable drawable;
        int resource;

        public ImageView(Context context) : base(context)
        {
        }

        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public Android.Graphics.Drawables.Drawable Drawable
        {
            get { return drawable; }
        }

        public virtual void SetImageBitmap(Android.Graphics.Bitmap bm)
        {
            bitmap = bm;
            drawable = null;
            resource = 0;
        }

        public virtual void SetImageDrawable(Android.Graphics.Drawables.Drawable d)
        {
            drawable = d;
            bitmap = null;
            resource = 0;
        }

        public virtual void SetImageResource(int resId)
        {
            resource = resId;
            bitmap = null;
            drawable = null;
        }

        internal override string Describe()
        {
            if (bitmap != null)
                return "[bitmap " + bitmap.Width + "x" + bitmap.Height + "]";
            if (drawable != null)
                return "[drawable " + drawable.Name + "]";
            if (resource != 0)
                return "[drawable " + ResourceMap.Name(resource) + "]";
            return "[empty]";
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context)
        {
        }

        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context)
        {
        }

        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int Max { get; set; } = 100;

        public int Progress { get; set; }

        internal override string Describe()
        {
            return Progress + "/" + Max;
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context)
        {
        }

        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }

        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public new class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }
        }
    }

    public interface IListAdapter
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        internal readonly List<ListView> Observers = new List<ListView>();

        public abstract int Count { get; }

        public abstract Java.Lang.Object GetItem(int position);

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public void NotifyDataSetChanged()
        {
            Device.OnUi(() =>
            {
                foreach (var list in Observers.ToList())
                    list.RequestLayout();
            });
        }
    }

    public class AdapterView : ViewGroup
    {
        public AdapterView(Context context) : base(context)
        {
        }

        public AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; private set; }
            public View View { get; private set; }
            public int Position { get; private set; }
            public long Id { get; private set; }
        }
    }

    public class ListView : AdapterView
    {
        IListAdapter adapter;
        bool layoutPending;

        public ListView(Context context) : base(context)
        {
        }

        public ListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public IListAdapter Adapter
        {
            get { return adapter; }
            set
            {
                var old = adapter as BaseAdapter;
                if (old != null)
                    old.Observers.Remove(this);
                adapter = value;
                var now = adapter as BaseAdapter;
                if (now != null)
                    now.Observers.Add(this);
                RemoveAllViews();
                RequestLayout();
            }
        }

        /// <summary>The rows are made at the next layout pass (a UI post), as on Android.</summary>
        internal void RequestLayout()
        {
            if (layoutPending)
                return;
            layoutPending = true;
            Device.Post(() =>
            {
                layoutPending = false;
                Rebind();
            });
        }

        /// <summary>GetView for every row; the row already at a position is handed back as convertView.</summary>
        internal void Rebind()
        {
            var old = Children.ToList();
            RemoveAllViews();
            if (adapter == null)
                return;
            int count = adapter.Count;
            for (int i = 0; i < count; i++)
            {
                View row = adapter.GetView(i, i < old.Count ? old[i] : null, this);
                if (row != null)
                {
                    if (row.ParentGroup != null)
                        row.ParentGroup.RemoveView(row);
                    AddView(row);
                }
            }
        }

        internal void ClickRow(int position)
        {
            if (adapter == null || position < 0 || position >= Children.Count)
                throw new ArgumentException("no row " + position);
            var handler = ItemClick;
            if (handler != null)
                handler(this, new ItemClickEventArgs(this, Children[position], position, adapter.GetItemId(position)));
        }

        internal override string Describe()
        {
            return Children.Count + " rows";
        }
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }

    public class Toast : Java.Lang.Object
    {
        readonly string text;

        Toast(string text)
        {
            this.text = text;
        }

        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            return new Toast(text);
        }

        public void Show()
        {
            Device.OnUi(() => Device.Toasts.Add(text));
        }
    }
}
