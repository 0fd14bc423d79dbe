using Android.Content;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using System;

namespace Zenbedex.Droid.Others
{
    /// <summary>
    /// A ViewPager whose touch handlers catch any exception thrown by the base pager, log its
    /// message and carry on, instead of letting it propagate.
    /// </summary>
    public class ViewPagerFixed : ViewPager
    {
        public ViewPagerFixed(Context context) : base(context)
        {
        }

        public ViewPagerFixed(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            try
            {
                return base.OnTouchEvent(e);
            }
            catch(Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
            // False reports the event as unhandled after a failure.
            return false;
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            try
            {
                return base.OnInterceptTouchEvent(ev);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
            // Returning false leaves the event to the child views rather than the pager.
            return false;
        }
    }
}
