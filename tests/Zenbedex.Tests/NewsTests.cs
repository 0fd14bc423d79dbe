/*
 * Checks the news list, the detail screen, sharing, and a news push for a signed-in user, against
 * the news in the server's seed file. Row indices come from ProductsTests.RowOf applied to the
 * list screen, so a test can open or share an item by its seed title.
 */
using System;
using System.Linq;
using Android.Content;
using AndroidStandIn;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Zenbedex.Tests
{
    [Collection("app")]
    public class NewsTests
    {
        static JToken SeedNews(int id)
        {
            // Finds a seed news item by IdNews; First throws if no item has that id.
            return RefundsTests.Data()["News"].First(n => (int)n["IdNews"] == id);
        }

        static string OpenNews()
        {
            App.Login("mario", "mario123");
            // Row 5 of the signed-in menu opens the news list, while for a guest the same row
            // opens the privacy screen.
            return App.Run("row listMenu 5");
        }

        static string Share(string screen, string title)
        {
            // Opens the item, shares it and goes back, so the list is shown again and a second
            // call can use row indices taken from the same first screen.
            App.Run("row recyclerNews " + ProductsTests.RowOf(screen, title));
            App.Run("menu news_action_share");
            // The last sent intent is the one raised by the share action.
            var sent = Device.SentIntents.Last();
            App.Run("back");
            Assert.Equal(Intent.ActionSend, sent.Action);
            return sent.GetStringExtra(Intent.ExtraText);
        }

        [Fact]
        public void ListShowsTheNewsNewestFirstAndPagesOn()
        {
            var screen = OpenNews();
            // 13 news, 10 a page: the oldest ones come with the second page.
            foreach (var n in RefundsTests.Data()["News"])
                Assert.Contains("txtNewsTitle TextView \"" + n["Title"] + "\" / txtNewsDate TextView \"" + ((DateTime)n["InsertDate"]).ToString("dd/MM/yyyy") + "\"", screen);
            // News 13 at row 0 and news 1 at row 12 show the list sorted newest first across both
            // pages.
            Assert.Equal(0, ProductsTests.RowOf(screen, (string)SeedNews(13)["Title"]));
            Assert.Equal(12, ProductsTests.RowOf(screen, (string)SeedNews(1)["Title"]));
        }

        [Fact]
        public void ItemOpensWithItsText()
        {
            var screen = OpenNews();
            var news = SeedNews(1);
            screen = App.Run("row recyclerNews " + ProductsTests.RowOf(screen, (string)news["Title"]));
            Assert.Contains("== NewsDetailActivity", screen);
            Assert.Contains("txtNewsTitle TextView \"" + news["Title"] + "\"", screen);
            Assert.Contains("txtNewsText TextView \"" + news["Text"] + "\"", screen);
            Assert.Contains("imgNewsImage ImageView", screen);
        }

        [Fact]
        public void SharingSendsTheNewsLink()
        {
            var screen = OpenNews();
            // News 10 shares a link on the national news path ending in its id, while news 13
            // shares one on its store's own host, with the id as a query value.
            Assert.Equal("https://www.shopsite.example/news-nazionali/vendere-e-facile/10", Share(screen, (string)SeedNews(10)["Title"]));
            Assert.Equal("https://Milano.shopsite.example/news_locale.aspx?idnews=13", Share(screen, (string)SeedNews(13)["Title"]));
        }

        [Fact]
        public void NewsPushOpensThatItemOnce()
        {
            App.Start();
            // The push arrives before sign-in, and the news detail opens only once the login
            // completes.
            App.Run("push {\"Type\":\"News\",\"TargetId\":4}");
            App.Run("type txtUsername mario");
            App.Run("type txtPassword mario123");
            var screen = App.Run("tap txtLogin");
            Assert.Contains("== NewsDetailActivity", screen);
            Assert.Contains("La settimana del riuso", screen);
            Assert.Contains("== MainActivity", App.Run("back"));
            App.Run("row listMenu 10");
            App.Run("row listMenu 6");
            App.Run("type txtUsername mario");
            App.Run("type txtPassword mario123");
            // After logging out (row 10) and back in through the guest menu (row 6), the same push
            // no longer opens the news.
            Assert.Contains("== MainActivity", App.Run("tap txtLogin"));
        }
    }
}
