/*
 * Caches the views of a product row: image, cart and promo icons, title, current and previous
 * price, category and location. This lets binding a recycled row skip the FindViewById lookups. A
 * click anywhere on the row reports its position and view to the listener.
 */
using System;
using Android.Views;
using Android.Widget;
using static Android.Support.V7.Widget.RecyclerView;

namespace Zenbedex.Droid.Holders
{
    // The ItemHolder is a View Holder for the items in our ItemAdapter Recycler View
    public class ItemHolder : ViewHolder
    {
        public ImageView ImgItem;
        public ImageView ImgCart;
        public ImageView ImgPromo;
        public TextView TxtTitle;
        public TextView TxtPrice;
        public TextView TxtPriceBefore;
        public TextView TxtCategory;
        public TextView TxtLocation;
        public View View;

        public ItemHolder(View itemView, Action<int, View> listener) : base(itemView)
        {
            // Locate and cache view references
            this.ImgItem = itemView.FindViewById<ImageView>(Resource.Id.imgItem);
            this.ImgCart = itemView.FindViewById<ImageView>(Resource.Id.imgCart);
            this.TxtPrice = itemView.FindViewById<TextView>(Resource.Id.txtPrice);
            this.TxtPriceBefore = itemView.FindViewById<TextView>(Resource.Id.txtPriceBefore);
            this.TxtTitle = itemView.FindViewById<TextView>(Resource.Id.txtTitle);
            this.TxtCategory = itemView.FindViewById<TextView>(Resource.Id.txtCategory);
            this.TxtLocation = itemView.FindViewById<TextView>(Resource.Id.txtLocation);
            this.ImgCart = itemView.FindViewById<ImageView>(Resource.Id.imgCart);
            this.ImgPromo = itemView.FindViewById<ImageView>(Resource.Id.imgPromo);

            // Position is read at click time, so a recycled holder reports the row it is bound to
            // now, not the one it was created for.
            itemView.Click += (sender, e) => listener (base.Position, itemView);
        }
    }
}
