using System.Collections.Generic;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using Zenbedex.Droid.Holders;

namespace Zenbedex.Droid.Adapters
{
    /// <summary>
    /// Rows of the news list (title and date); binding the last row asks the owner for the next
    /// page, and a tap opens the news item.
    /// </summary>
    public class NewsAdapter : RecyclerView.Adapter
    {
        List<News> news;
        Context context;
        INewsAdapter owner;
        int pagePosition;
        // The list length at which the next page was last asked for.
        int requestedAt;

        public NewsAdapter(List<News> news, Context context, INewsAdapter owner)
        {
            this.news = news;
            this.context = context;
            this.owner = owner;
        }

        /// <summary>
        /// Appends a page and notifies only the new rows.
        /// </summary>
        public void AddNews(List<News> page)
        {
            int lastCount = news.Count;
            news.AddRange(page);
            NotifyItemRangeInserted(lastCount, page.Count);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.news_row, parent, false);
            return new NewsHolder(itemView, OnItemClick);
        }

        void OnItemClick(int position)
        {
            Intent i = new Intent(context, typeof(NewsDetailActivity));
            i.PutExtra("News", JsonConvert.SerializeObject(news[position]));
            context.StartActivity(i);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            NewsHolder vh = holder as NewsHolder;
            vh.TxtTitle.Text = news[position].Title;
            vh.TxtDate.Text = news[position].InsertDate.ToString("dd/MM/yyyy");

            // The last row asks for the next page once for each list length; an empty page adds no
            // rows, so paging stops.
            if (position == news.Count - 1 && requestedAt != news.Count)
            {
                requestedAt = news.Count;
                pagePosition++;
                owner.GetNews(pagePosition);
            }
        }

        public override int ItemCount
        {
            get
            {
                return news.Count;
            }
        }
    }
}
