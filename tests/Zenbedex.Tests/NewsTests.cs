using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Android.Content;
using AndroidStandIn;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Zenbedex.Tests
{
    [Collection("app")]
    public class NewsTests
    {
        static List<JToken> ServerNews(int page)
        {
            using (var http = new HttpClient())
            {
                var url = Environment.GetEnvironmentVariable("ZENBEDEX_BASE_URL") + "api/news?page=" + page + "&offset=10&national=false&idStore=-1";
                return JObject.Parse(http.GetStringAsync(url).Result)["Data"].ToList();
            }
        }

        static string OpenNews()
        {
            App.Login("mario", "mario123");
            return App.Run("row listMenu 5");
        }

        static string Share(int row)
        {
            App.Run("row recyclerNews " + row);
            App.Run("menu news_action_share");
            var sent = Device.SentIntents.Last();
            App.Run("back");
            Assert.Equal(Intent.ActionSend, sent.Action);
            return sent.GetStringExtra(Intent.ExtraText);
        }

        [Fact]
        public void ListShowsServerNewsAndPagesOn()
        {
            var screen = OpenNews();
            var first = ServerNews(0);
            var second = ServerNews(1);
            Assert.Equal(10, first.Count);
            Assert.NotEmpty(second);
            foreach (var n in first.Concat(second))
                Assert.Contains("txtNewsTitle TextView \"" + n["Title"] + "\" / txtNewsDate TextView \"" + ((DateTime)n["InsertDate"]).ToString("dd/MM/yyyy") + "\"", screen);
        }

        [Fact]
        public void ItemOpensWithItsText()
        {
            OpenNews();
            var news = ServerNews(1)[0];
            var screen = App.Run("row recyclerNews 10");
            Assert.Contains("== NewsDetailActivity", screen);
            Assert.Contains("txtNewsTitle TextView \"" + news["Title"] + "\"", screen);
            Assert.Contains("txtNewsText TextView \"" + news["Text"] + "\"", screen);
        }

        [Fact]
        public void SharingSendsTheNewsLink()
        {
            OpenNews();
            var all = ServerNews(0).Concat(ServerNews(1)).Select(n => (int)n["IdNews"]).ToList();
            Assert.Equal("https://www.shopsite.example/news-nazionali/vendere-e-facile/10", Share(all.IndexOf(10)));
            Assert.Equal("https://Milano.shopsite.example/news_locale.aspx?idnews=13", Share(all.IndexOf(13)));
        }

        [Fact]
        public void NewsPushOpensThatItemOnce()
        {
            App.Start();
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
            Assert.Contains("== MainActivity", App.Run("tap txtLogin"));
        }
    }
}
