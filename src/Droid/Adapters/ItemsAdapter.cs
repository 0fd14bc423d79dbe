/*
 * Feeds a RecyclerView with item rows. The constructor sets up the image loader,
 * OnCreateViewHolder creates rows that call OnItemClick, and OnBindViewHolder fills each row with
 * image, promo badge, title, category, prices, city and cart icon. Binding the last row asks the
 * owner for the next page, and AddItems appends the results to the same list the adapter reads.
 * Tapping a row opens a detail screen that carries the item as JSON.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V4.Util;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Com.Nostra13.Universalimageloader.Core;
using Zenbedex.Droid.Fragments;
using Newtonsoft.Json;

namespace Zenbedex.Droid.Adapters
{
    public class ItemsAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// This is the caller's own list, not a copy, and AddItems appends to it in place.
        /// </summary>
        public List<Item> items;
        ImageLoader imageLoader;
        Context context;
        /// <summary>
        /// Holds the last page asked for. It starts at 0, so the first request asks for page 1.
        /// </summary>
        int pagePosition;
        // The list length at which the next page was last asked for.
        int requestedAt;
        IDataAdapter owner;
        PromoEvent promo;

        public ItemsAdapter(List<Item> _items, Context context, IDataAdapter owner, PromoEvent promo = null)
        {
            items = _items;
            this.owner = owner;
            this.context = context;
            this.promo = promo;
            InitImageLoader();

        }
        void InitImageLoader()
        {

            // Exact scaling and RGB 565 bitmaps, which use two bytes per pixel and have no alpha,
            // keep decoded images small.
            DisplayImageOptions op = new DisplayImageOptions.Builder().CacheOnDisk(true)
                .ConsiderExifParams(true).ImageScaleType(Com.Nostra13.Universalimageloader.Core.Assist.ImageScaleType.Exactly).BitmapConfig(Bitmap.Config.Rgb565).Build();

            ImageLoaderConfiguration def = new ImageLoaderConfiguration.Builder(context).DiskCacheFileCount(25).ImageDownloader(new Others.NostraCustomDowloader(context)).ThreadPriority(Java.Lang.Thread.MaxPriority).DefaultDisplayImageOptions(op).Build();
            // ImageLoader.Instance is one shared loader, so each new adapter runs Init on that
            // same instance.
            imageLoader = ImageLoader.Instance;
            imageLoader.Init(def);

        }
        public void AddItems(List<Item> _items)
        {
            int lastCount = items.Count;
            items.AddRange(_items);
            // Notifying from the old count binds only the appended rows. An empty list notifies a
            // range of zero.
            NotifyItemRangeInserted(lastCount, _items.Count);

        }
        // Create new views (invoked by the layout manager)
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {

            // Instantiate a new view holder
            View itemView = LayoutInflater.From(parent.Context).
                        Inflate(Resource.Layout.item, parent, false);

            return new Holders.ItemHolder(itemView, OnItemClick);
        }

        void OnItemClick(int position, View v)
        {
            // Serializing the item runs off the UI thread. Starting the activity and its
            // transition is posted back with RunOnUiThread.
            ThreadPool.QueueUserWorkItem(o =>
            {
                TextView txtPrice = v.FindViewById<TextView>(Resource.Id.txtPrice);
                Intent i = new Intent(context, typeof(ItemDetailsActivity));
                i.PutExtra("Item", JsonConvert.SerializeObject(items[position]));

                ((Activity)context).RunOnUiThread(() =>
                {
                    // Pairs the row's price view with the shared name "price", so the detail
                    // screen can animate that view into place.
                    var options =
                        ActivityOptionsCompat.MakeSceneTransitionAnimation((Activity)context, new Pair(txtPrice, "price"));
                    context.StartActivity(i, options.ToBundle());
                });
            });

        }
        // Replace the contents of a view (invoked by the layout manager)
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            Holders.ItemHolder vh = holder as Holders.ItemHolder;
            List<string> images = items[position].GetImages();

            // Clearing first stops a recycled row from showing an earlier item's picture while the
            // new one loads. Only the first image is ever shown.
            imageLoader.DisplayImage(null, (vh.ImgItem));
            if (images.Count > 0)
            {
                imageLoader.DisplayImage(ZenbedexAppCenter.GetSecureUrl(images[0]), vh.ImgItem, null, new ImageLoadingListener(false));
            }
            if (promo == null || !items[position].PromoEvent)
            {
                vh.ImgPromo.Visibility = ViewStates.Gone;
            }
            else
            {
                vh.ImgPromo.Visibility = ViewStates.Visible;
                imageLoader.DisplayImage(null, (vh.ImgPromo));
                // The promo badge loads whether or not the item itself has images.
                imageLoader.DisplayImage(promo.GetImageUrl(), vh.ImgPromo, null, new ImageLoadingListener(false));
            }

            vh.TxtTitle.Text = items[position].Title;
            // Category text is cleared when absent, so a recycled row keeps no earlier item's
            // category.
            if (items[position].ProductCategory != null && !String.IsNullOrEmpty(items[position].ProductCategory.Description))
            {
                vh.TxtCategory.Text = items[position].ProductCategory.Description;
            }
            else
                vh.TxtCategory.Text = "";
            // Rebuilds the price before the discount from the discounted price. For example, Price
            // 80 with PercPromo 20 gives 80 / 80 * 100 = 100.00.
            vh.TxtPriceBefore.Text = promo != null && items[position].PromoEvent
                ? Java.Util.Currency.GetInstance(Java.Util.Locale.Italy).GetSymbol(Java.Util.Locale.Italy) + String.Format("{0:F2}", items[position].Price / (100 - promo.PercPromo) * 100d)
                : "";
            vh.TxtPrice.Text = Java.Util.Currency.GetInstance(Java.Util.Locale.Italy).GetSymbol(Java.Util.Locale.Italy) + String.Format("{0:F2}", items[position].Price);
            if (items[position].CloneZenbedex != null)
            {
                vh.TxtLocation.Text = items[position].CloneZenbedex.City;
            }
            else
                vh.TxtLocation.Text = "";

            // Binding the last row requests the next page once for each list length; a single-item
            // list never does.
            if (position == items.Count - 1 && items.Count != 1 && requestedAt != items.Count)
            {
                // With 20 rows, binding position 19 records 20 and asks for page 1, and binding it
                // again does nothing. Once AddItems grows the list to 40, position 39 asks for
                // page 2. A page that adds nothing leaves the count unchanged, so no further page
                // is asked for.
                requestedAt = items.Count;
                pagePosition++;
                owner.GetItems(pagePosition);
            }

            if (ZenbedexAppCenter.Instance.EcommerceEnabled && items[position].Zenbedex.CheckEcommerce())
            {
                vh.ImgCart.Visibility = ViewStates.Visible;
            }
            else
            {
                // Invisible, unlike Gone, keeps the icon's space, so rows keep the same layout
                // with or without it.
                vh.ImgCart.Visibility = ViewStates.Invisible;
            }
        }
        public override int ItemCount
        {
            get
            {
                return items.Count;
            }
        }
    }
}
