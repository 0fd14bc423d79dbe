/*
 * Feeds a list view with store rows that show a name, city and address. Callers reach a store
 * through GetStore, since GetItem returns no object. The row id is the store's IdZenbedex.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Zenbedex.Droid.Adapters
{
    /// <summary>
    /// Rows of the stores list: the store's name, city and address, in the order given.
    /// </summary>
    class StoresAdapter : BaseAdapter
    {
        Context context;

        List<Store> stores;

        public StoresAdapter(Context context, List<Store> stores)
        {
            this.context = context;
            this.stores = stores;
        }

        public Store GetStore(int position)
        {
            return stores[position];
        }

        public override int Count
        {
            get { return stores.Count; }
        }

        public override long GetItemId(int position)
        {
            // The row id is the store's IdZenbedex, so a list click handler receives it as the id.
            return stores[position].IdZenbedex;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // Returns no object; a Store is read through GetStore.
            return null;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Reuses the recycled row when one is given; each field is then overwritten, so no old
            // text remains.
            var view = convertView ?? LayoutInflater.From(context).Inflate(Resource.Layout.row_store, parent, false);
            var store = stores[position];
            // An empty or null business name falls back to the description.
            view.FindViewById<TextView>(Resource.Id.txtStoreName).Text = string.IsNullOrEmpty(store.BusinessName) ? store.Description : store.BusinessName;
            view.FindViewById<TextView>(Resource.Id.txtStoreCity).Text = store.City;
            view.FindViewById<TextView>(Resource.Id.txtStoreAddress).Text = store.Address;
            return view;
        }
    }
}
