using System;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace Zenbedex.Droid.Holders
{
    /// <summary>
    /// Row view for the news list: title and date; a tap reports the row's position.
    /// </summary>
    class NewsHolder : RecyclerView.ViewHolder
    {
        public TextView TxtTitle;
        public TextView TxtDate;

        public NewsHolder(View itemView, Action<int> listener) : base(itemView)
        {
            TxtTitle = itemView.FindViewById<TextView>(Resource.Id.txtNewsTitle);
            TxtDate = itemView.FindViewById<TextView>(Resource.Id.txtNewsDate);
            itemView.Click += (sender, e) => listener(base.Position);
        }
    }
}
