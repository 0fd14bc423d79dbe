using Android.Views;
using Android.Widget;
using Java.Lang;
using System;
using static Android.Support.V7.Widget.RecyclerView;

namespace Zenbedex.Droid.Holders
{
    /// <summary>
    /// Caches a filter row's name text and status icon. Clicking the icon reports the row position
    /// and the row view to the listener.
    /// </summary>
    class FiltersHolder : Android.Support.V7.Widget.RecyclerView.ViewHolder
    {
        public TextView txtName;

        public ImageView imgStatus;

        public FiltersHolder(View itemView, Action<int, View> listener) : base(itemView)
        {
            // Locate and cache view references
            this.txtName = itemView.FindViewById<TextView>(Resource.Id.txtName);
            this.imgStatus = itemView.FindViewById<ImageView>(Resource.Id.imgStatus);

            // Position is read when the click happens, so a recycled holder reports the row it
            // currently shows.
            this.imgStatus.Click += (sender, e) => listener(base.Position, itemView);
        }
    }
}
