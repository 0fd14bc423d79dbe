using Android.Graphics;
using Android.Views;
using Java.Lang;
using System;

namespace Zenbedex.Droid.Others
{
    /// <summary>
    /// Scroll listener that shows the collapsing toolbar's title only after the activity's own
    /// title text has scrolled out of view, so the two never show together.
    /// </summary>
    public class ViewObserver : Java.Lang.Object, ViewTreeObserver.IOnScrollChangedListener
    {
        CollapsibleActivity activity;

        public ViewObserver(CollapsibleActivity activity) : base()
        {
            this.activity = activity;
        }
        public void OnScrollChanged()
        {
            Rect bounds = new Rect();
            activity.txtTitle.GetHitRect(bounds);
            // GetLocalVisibleRect returns true while any part of the view is on screen; in that
            // case the toolbar title is blanked.
            if (activity.txtTitle.GetLocalVisibleRect(bounds))
            {
                activity.collapsing.Title = "";
            }
            else
            {
                activity.collapsing.Title = activity.title;
            }
        }
    }
}
