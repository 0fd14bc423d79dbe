using Android.Support.Design.Widget;
using Android.Views;
using Java.Lang;
using System;

namespace Zenbedex.Droid.Others
{
    /// <summary>
    /// Hides the chart menu item while the app bar is expanded or only partly collapsed.
    /// </summary>
    public class OffsetChangedListener : Java.Lang.Object, Android.Support.Design.Widget.AppBarLayout.IOnOffsetChangedListener
    {
        IMenuItem chartItem;

        public OffsetChangedListener(IMenuItem chartItem) : base()
        {
            this.chartItem = chartItem;
        }

        public void OnOffsetChanged(AppBarLayout layout, int verticalOffset)
        {
            // The offset is 0 when fully expanded and grows more negative as the bar collapses.
            // The item is hidden while the bar is less than 400 pixels collapsed, and shown again
            // beyond that.
            if (verticalOffset == 0 || verticalOffset > -400) //This number will need change depending on your layout
                chartItem.SetVisible(false);
            else
                chartItem.SetVisible(true);
        }
    }
}
