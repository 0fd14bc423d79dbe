/*
 * Fragment that owns the news list and fetches its pages. OnCreateView sets up the list with an
 * empty adapter and asks for page 0. The adapter later calls GetNews as its last row is bound.
 * Each fetch runs on a pool thread, and only a non-empty page is appended, on the UI thread.
 */
using System.Collections.Generic;
using System.Threading;
using Android.App;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Zenbedex.Droid.Adapters;

namespace Zenbedex.Droid.Fragments
{
    /// <summary>
    /// The news list, loaded page by page as the last row is shown.
    /// </summary>
    public class NewsFragment : Fragment, INewsAdapter
    {
        /// <summary>
        /// Number of news asked for in each request.
        /// </summary>
        const int PageSize = 10;
        NewsAdapter adapter;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_news, container, false);
            var recyclerNews = view.FindViewById<RecyclerView>(Resource.Id.recyclerNews);
            recyclerNews.SetLayoutManager(new LinearLayoutManager(Activity));
            adapter = new NewsAdapter(new List<News>(), Activity, this);
            recyclerNews.SetAdapter(adapter);
            GetNews(0);
            return view;
        }

        public void GetNews(int pagePosition = 0)
        {
            // Activity is read on the UI thread, before the work runs on the pool thread.
            var activity = Activity;
            ThreadPool.QueueUserWorkItem(o =>
            {
                var page = NewsModel.Get(pagePosition, PageSize, false, ShowError);
                // A null or empty page is dropped, so no rows are added for it.
                if (page != null && page.Count > 0)
                    activity.RunOnUiThread(() => adapter.AddNews(page));
            });
        }

        void ShowError(string message)
        {
            // Errors can come from the pool thread, so the snackbar is posted to the UI thread.
            Activity.RunOnUiThread(() =>
            {
                Snackbar.Make(View, message, Snackbar.LengthLong).SetAction("OK", (v) => { }).Show();
            });
        }
    }
}
