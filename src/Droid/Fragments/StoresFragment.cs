/*
 * Shows the store list. OnCreateView reads the last GPS fix on the UI thread, passes the optional
 * coordinates to StoreModel.Load on a pool thread, and binds a StoresAdapter when the result
 * arrives. The adapter field also tells the tap handler whether the list is ready.
 */
using System.Collections.Generic;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Widget;
using Zenbedex.Droid.Adapters;

namespace Zenbedex.Droid.Fragments
{
    /// <summary>
    /// The stores list, nearest first when the device has a GPS fix; a tap opens the store.
    /// </summary>
    public class StoresFragment : Fragment
    {
        View root;

        ListView listStores;

        StoresAdapter adapter;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            root = inflater.Inflate(Resource.Layout.fragment_stores, container, false);
            listStores = root.FindViewById<ListView>(Resource.Id.listStores);
            listStores.ItemClick += (sender, e) =>
            {
                // Taps before the load finishes are ignored, since there is no adapter yet to map
                // the position to a store.
                if (adapter == null)
                    return;
                Intent intent = new Intent(Activity, typeof(StoreDetailActivity));
                // The tapped store's IdZenbedex is passed to StoreDetailActivity as the "IdStore"
                // extra.
                intent.PutExtra("IdStore", adapter.GetStore(e.Position).IdZenbedex);
                Activity.StartActivity(intent);
            };

            // Without a fix the stores keep the stored order.
            double? latitude = null, longitude = null;
            var lm = (LocationManager)Activity.GetSystemService(Context.LocationService);
            var loc = lm.GetLastKnownLocation(LocationManager.GpsProvider);
            if (loc != null)
            {
                latitude = loc.Latitude;
                longitude = loc.Longitude;
            }

            var activity = Activity;
            ThreadPool.QueueUserWorkItem(o =>
            {
                // The coordinates stay null when there was no fix. A null result becomes an empty
                // list, so the adapter always receives a list.
                var stores = StoreModel.Load(false, ShowError, latitude, longitude) ?? new List<Store>();
                activity.RunOnUiThread(() =>
                {
                    adapter = new StoresAdapter(activity, stores);
                    listStores.Adapter = adapter;
                });
            });

            return root;
        }

        void ShowError(string message)
        {
            Activity?.RunOnUiThread(() => Snackbar.Make(root, message, Snackbar.LengthLong).Show());
        }
    }
}
