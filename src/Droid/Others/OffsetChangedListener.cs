using Android.Support.Design.Widget;
using Android.Views;
using Java.Lang;
using System;

namespace Zenbedex.Droid.Others
{
    /// <summary>
    /// Hides the cart menu item while the app bar is expanded or only partly collapsed.
    /// </summary>
    public class OffsetChangedListener : Java.Lang.Object, Android.Support.Design.Widget.AppBarLayout.IOnOffsetChangedListener
    {
        IMenuItem cartItem;

        public OffsetChangedListener(IMenuItem cartItem) : base()
        {
            this.cartItem = cartItem;
        }

        public void OnOffsetChanged(AppBarLayout layout, int verticalOffset)
        {
            // The offset is 0 when fully expanded and grows more negative as the bar collapses.
            // The item is hidden while the bar is less than 400 pixels collapsed, and shown again
            // beyond that.
            if (verticalOffset == 0 || verticalOffset > -400) //This number will need change depending on your layout
                cartItem.SetVisible(false);
            else
                cartItem.SetVisible(true);
        }
    }
}
