/*
 * Drives the paged product list. GetItems fetches one page of PageSize items on a pool thread,
 * using the current Filter and the last GPS fix. Back on the UI thread it either builds a new
 * ItemsAdapter for page 0 or appends to the existing one. The paging state (generation, nextPage,
 * loading, lastPage) is set in GetItems and in its UI-thread callback. ShowFilters works on a copy
 * of the filter, so cancelling the dialog leaves the list as it is.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Zenbedex.Droid.Adapters;

namespace Zenbedex.Droid.Fragments
{
    /// <summary>
    /// The "Prodotti" screen: the shop's items page by page (the next page is asked for by
    /// ItemsAdapter when its last row binds), and a filters dialog that reloads from page 0.
    /// </summary>
    public class ProductsFragment : Fragment, IDataAdapter
    {
        /// <summary>
        /// A page shorter than this marks the end. A reply of 7 items sets lastPage and stops
        /// further requests, while a full page of 10 lets one more request through, which may come
        /// back empty.
        /// </summary>
        const int PageSize = 10;

        RecyclerView recycler;
        TextView txtNoProducts;
        TextView txtFilters;
        ItemsAdapter adapter;
        PromoEvent promo;
        bool promoLoaded;
        /// <summary>
        /// Starts sorted by DATEDESC. ShowFilters replaces the whole object rather than editing
        /// this one.
        /// </summary>
        Filter filter = new Filter { Order = SortType.DATEDESC };

        // Bumped at each reload, so a page answered for an older list is dropped.
        int generation;
        int nextPage;
        /// <summary>
        /// loading blocks a second request for a later page while one is in flight. Page 0 does not
        /// check it, so a reload is never held back.
        /// </summary>
        bool loading;
        bool lastPage;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_products, container, false);
            recycler = view.FindViewById<RecyclerView>(Resource.Id.recyclerProducts);
            txtNoProducts = view.FindViewById<TextView>(Resource.Id.txtNoProducts);
            txtFilters = view.FindViewById<TextView>(Resource.Id.txtFilters);

            recycler.SetLayoutManager(new LinearLayoutManager(Activity));
            txtFilters.Click += (sender, e) => ShowFilters();

            GetItems(0);
            return view;
        }

        /// <summary>
        /// Page 0 reloads the list; any other page loads the next one not yet loaded.
        /// </summary>
        public void GetItems(int pagePosition = 0, string text = null)
        {
            // A non-null text stays in the filter for later pages and reloads, and null keeps the
            // previous text.
            if (text != null)
                filter.Text = text;

            if (pagePosition == 0)
            {
                // Bumping generation makes the callback of any request still in flight discard its
                // reply. A slow page 3 of the old filter therefore cannot be appended to the new
                // list.
                generation++;
                lastPage = false;
                nextPage = 0;
            }
            else if (loading || lastPage)
                return;

            loading = true;
            // page and gen are copied so the work item uses the values of this call, not ones that
            // a later call has changed.
            int page = nextPage;
            int gen = generation;
            var activity = Activity;

            ThreadPool.QueueUserWorkItem(o =>
            {
                if (page == 0)
                {
                    // The promo event is fetched once per fragment instance, on its first page 0.
                    // Later reloads reuse it, even when that first fetch returned null.
                    if (!promoLoaded)
                    {
                        promo = PromoEventModels.Get(ShowError);
                        promoLoaded = true;
                    }
                    // The item screen reads categories (share link) and regions (the shop's
                    // region) from the local store.
                    LoadCategories();
                    RegionModel.Get(ShowError);
                }

                // Without a fix, both coordinates are sent as 300, which is outside any valid
                // latitude or longitude. A category of 0 or below is sent as null, and a null
                // text, province or region as an empty string.
                var location = LastFix(activity);
                var items = ItemModels.GetList(ShowError, page, PageSize,
                    idCategoria: filter.Category > 0 ? (int?)filter.Category : null,
                    filterDescription: filter.Text ?? "",
                    province: filter.Province ?? "",
                    region: filter.Region ?? "",
                    sort: filter.Order,
                    maxDistance: filter.Distance,
                    latitude: location == null ? 300f : (float)location.Latitude,
                    longitude: location == null ? 300f : (float)location.Longitude,
                    promo: filter.isPromo) ?? new List<Item>();

                activity.RunOnUiThread(() =>
                {
                    // A stale reply leaves loading untouched, because the reload that bumped
                    // generation has already set the flag for its own request.
                    if (gen != generation)
                        return;
                    loading = false;
                    nextPage = page + 1;
                    if (items.Count < PageSize)
                        lastPage = true;

                    if (page == 0)
                    {
                        txtNoProducts.Visibility = items.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
                        adapter = new ItemsAdapter(items, activity, this, promo);
                        recycler.SetAdapter(adapter);
                    }
                    else if (items.Count > 0)
                    {
                        adapter.AddItems(items);
                    }
                });
            });
        }

        /// <summary>
        /// The categories, or none when the server could not be reached.
        /// </summary>
        List<Category> LoadCategories()
        {
            try
            {
                // .Result blocks the calling pool thread until the task finishes. A faulted task
                // throws AggregateException, which is turned into an empty list here.
                return CategoryModel.GetAll(ShowError).Result;
            }
            catch (AggregateException)
            {
                ShowError("Errore di connessione");
                return new List<Category>();
            }
        }

        static Location LastFix(Activity activity)
        {
            // Only the GPS provider's cached fix is read and no new fix is requested, so the
            // result can be null or old.
            var lm = (LocationManager)activity.GetSystemService(Context.LocationService);
            return lm.GetLastKnownLocation(LocationManager.GpsProvider);
        }

        /// <summary>
        /// Opens the filters dialog on a copy of the current filter; "Applica" makes it the
        /// filter and reloads the list.
        /// </summary>
        void ShowFilters()
        {
            var activity = Activity;
            ThreadPool.QueueUserWorkItem(o =>
            {
                var categories = LoadCategories();
                var regions = RegionModel.Get(ShowError);

                activity.RunOnUiThread(() =>
                {
                    // FiltersAdapter is given this copy, so its edits reach the live filter only
                    // when Applica is pressed.
                    var edited = new Filter
                    {
                        Category = filter.Category,
                        Region = filter.Region,
                        Province = filter.Province,
                        Text = filter.Text,
                        Order = filter.Order,
                        Distance = filter.Distance,
                        isPromo = filter.isPromo
                    };

                    var view = activity.LayoutInflater.Inflate(Resource.Layout.dialog_filters, null);
                    var recyclerFilters = view.FindViewById<RecyclerView>(Resource.Id.recyclerFilters);
                    var txtFilterText = view.FindViewById<EditText>(Resource.Id.txtFilterText);
                    var txtFilterDistance = view.FindViewById<EditText>(Resource.Id.txtFilterDistance);
                    txtFilterText.Text = edited.Text ?? "";
                    txtFilterDistance.Text = edited.Distance > 0 ? edited.Distance.ToString() : "";
                    recyclerFilters.SetLayoutManager(new LinearLayoutManager(activity));
                    recyclerFilters.SetAdapter(new FiltersAdapter(categories, regions, edited));

                    new Android.Support.V7.App.AlertDialog.Builder(activity)
                        .SetTitle("Filtri")
                        .SetView(view)
                        .SetPositiveButton("Applica", (s, e) =>
                        {
                            int distance;
                            edited.Text = txtFilterText.Text;
                            // Blank, non-numeric, zero or negative input all become 0, and "25"
                            // becomes 25.
                            edited.Distance = int.TryParse(txtFilterDistance.Text, out distance) && distance > 0 ? distance : 0;
                            filter = edited;
                            // Reloading from page 0 bumps generation and starts the list over with
                            // the new filter.
                            GetItems(0);
                        })
                        .SetNegativeButton("Annulla", (s, e) => { })
                        .Show();
                });
            });
        }

        void ShowError(string message)
        {
            var activity = Activity;
            if (activity == null)
                return;
            activity.RunOnUiThread(() =>
            {
                Snackbar.Make(View, message, Snackbar.LengthLong)
                    .SetAction("OK", v => { })
                    .Show();
            });
        }
    }
}
