/*
 * Holds the text and progress bar of a points row, looked up once when the holder is created; it
 * has no click handling.
 */
using Android.Views;
using Android.Widget;
using static Android.Support.V7.Widget.RecyclerView;

namespace Zenbedex.Droid.Holders
{
    class PointsHolder : ViewHolder
    {
        public TextView txtPoints;

        public ProgressBar progressPoints;

        public PointsHolder(View itemView) : base(itemView)
        {
            this.txtPoints = itemView.FindViewById<TextView>(Resource.Id.txtPoints);
            this.progressPoints = itemView.FindViewById<ProgressBar>(Resource.Id.progressPoints);
        }
    }
}
