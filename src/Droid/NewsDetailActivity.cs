/*
 * Shows one news item passed as JSON. OnCreate deserializes the "News" extra into the news field
 * and fills the title, date, text and image. OnOptionsItemSelected uses that same field to build
 * the share intent, or finishes the activity on Up. The options menu is inflated from
 * menu_news_detail.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.App;
using Android.Text;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;

namespace Zenbedex.Droid
{
    /// <summary>
    /// One news item, given as JSON in the extra "News": title, date, text, image, and a
    /// share action with the news' page.
    /// </summary>
    [Activity(Label = "News", Theme = "@style/SecondaryTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class NewsDetailActivity : AppCompatActivity
    {
        News news;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_news_detail);

            // Enables the Up arrow, which is handled below as Android.Resource.Id.Home.
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetDisplayShowTitleEnabled(true);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowHomeEnabled(true);

            if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
                Window.SetStatusBarColor(Resources.GetColor(Resource.Color.colorPrimaryDark));
            }

            // The share action reads Url and Title from this field, so it is filled here, before
            // any menu item can be chosen.
            news = JsonConvert.DeserializeObject<News>(Intent.GetStringExtra("News"));
            SupportActionBar.Title = news.Title;
            FindViewById<TextView>(Resource.Id.txtNewsTitle).Text = news.Title;
            // Zero-padded day and month, then the four-digit year: day 5 of month 3 prints as
            // 05/03 followed by the year.
            FindViewById<TextView>(Resource.Id.txtNewsDate).Text = news.InsertDate.ToString("dd/MM/yyyy");
            // FromHtml parses the markup, and ToString keeps only the plain text, without links or
            // styling. A null text becomes an empty string first.
            FindViewById<TextView>(Resource.Id.txtNewsText).Text = Html.FromHtml(news.Text ?? string.Empty).ToString();
            var imgImage = FindViewById<ImageView>(Resource.Id.imgNewsImage);
            // With no image name the view is hidden, so the layout leaves no empty gap.
            if (string.IsNullOrEmpty(news.Image))
                imgImage.Visibility = ViewStates.Gone;
            else
                MyApplication.Instance.imageLoader.DisplayImage(news.GetImageUrl(), imgImage);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            new MenuInflater(this).Inflate(Resource.Menu.menu_news_detail, menu);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    // Up finishes this activity, running any shared-element return transition,
                    // instead of navigating to a parent activity.
                    this.SupportFinishAfterTransition();
                    return true;
                case Resource.Id.news_action_share:
                    Intent intent = new Intent();
                    intent.SetType("text/plain");
                    intent.SetAction(Intent.ActionSend);
                    intent.PutExtra(Intent.ExtraText, news.GetUrl());
                    intent.PutExtra(Intent.ExtraSubject, news.Title);
                    StartActivity(Intent.CreateChooser(intent, "Condividi la news"));
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
