/*
 * Exercises the product list, its filter dialog, the item screen and the image viewer, mostly as a
 * guest. Tests search the screen text that App.Run returns. RowOf turns a row label into an index
 * for row and tap commands, and Pos gives where a text appears so tests can check order. The cart
 * and news tests reuse RowOf and OpenItem.
 */
using System;
using System.Linq;
using AndroidStandIn;
using Android.Support.V4.View;
using Xunit;
using Zenbedex.Droid;

namespace Zenbedex.Tests
{
    [Collection("app")]
    public class ProductsTests
    {
        /// <summary>The index of the first list row (of the screen text) holding that text.</summary>
        internal static int RowOf(string screen, string text)
        {
            // Lines are left-trimmed first, so indented rows such as "  [3] txtTitle ..." still
            // match; First throws InvalidOperationException when no row holds the text.
            var line = screen.Split('\n').Select(l => l.TrimStart()).First(l => l.StartsWith("[") && l.Contains(text));
            // Takes the digits between '[' and the first ']': for "[12] ...", IndexOf(']') is 3,
            // so Substring(1, 2) gives "12".
            return int.Parse(line.Substring(1, line.IndexOf(']') - 1));
        }

        internal static string OpenItem(string title)
        {
            // Row 0 is the product list in both the guest and the signed-in menu.
            var screen = App.Run("row listMenu 0");
            return App.Run("row recyclerProducts " + RowOf(screen, title));
        }

        static string Pick(string screen, string row)
        {
            // Taps the status icon of the filter row with that label and returns the dialog screen
            // after the tap.
            return App.Run("tap recyclerFilters:" + RowOf(screen, row) + ":imgStatus");
        }

        static int Pos(string screen, string text)
        {
            // Searches ordinally, so positions compare the raw screen text; the assertion names
            // the missing text instead of letting a -1 position break the order checks.
            int i = screen.IndexOf(text, StringComparison.Ordinal);
            Assert.True(i >= 0, text + " not shown");
            return i;
        }

        [Fact]
        public void ListShowsTheServerItemsPageByPage()
        {
            App.Guest();
            var screen = App.Run("row listMenu 0");
            Assert.Contains("Macchina fotografica Canon AE-1", screen);
            Assert.Contains("Napoli", screen);
            Assert.Contains("Elettronica", screen);
            Assert.Contains("130", screen);
            // 12 items, 10 a page: the oldest ones come with the second page.
            Assert.Contains("Sedia Thonet", screen);
            // The camera is shown before the chair, which arrives only with the second page.
            Assert.True(Pos(screen, "Macchina fotografica") < Pos(screen, "Sedia Thonet"));
        }

        [Fact]
        public void FiltersChangeTheListAsTheServerComputes()
        {
            App.Guest();
            App.Run("row listMenu 0");
            var screen = App.Run("tap txtFilters");
            screen = Pick(screen, "Categoria: Elettronica");
            screen = Pick(screen, "Ordina: Prezzo crescente");
            screen = App.Run("dialog Applica");
            Assert.DoesNotContain("Lampada", screen);
            // With Elettronica and ascending price, the radio comes before the camera, and the
            // camera before the record player.
            Assert.True(Pos(screen, "Radio d'epoca") < Pos(screen, "Macchina fotografica"));
            Assert.True(Pos(screen, "Macchina fotografica") < Pos(screen, "Giradischi"));

            screen = App.Run("tap txtFilters");
            screen = Pick(screen, "Categoria: Elettronica");
            screen = Pick(screen, "Regione: Lombardia");
            screen = App.Run("dialog Applica");
            Assert.Contains("Tavolino in noce", screen);
            Assert.DoesNotContain("Lampada", screen);

            App.Run("tap txtFilters");
            App.Run("type txtFilterText lana");
            screen = App.Run("dialog Applica");
            Assert.Contains("Cappotto di lana", screen);
            Assert.DoesNotContain("Tavolino", screen);

            // Within 50 km of the fix in Rome: the Rome store's items only.
            App.Run("gps 41.90 12.49");
            screen = App.Run("tap txtFilters");
            // The Lombardia row is tapped again, and the text is emptied by a type command with no
            // text, before the 50 km distance is set.
            Pick(screen, "Regione: Lombardia");
            App.Run("type txtFilterText");
            App.Run("type txtFilterDistance 50");
            screen = App.Run("dialog Applica");
            Assert.Contains("Lampada", screen);
            Assert.DoesNotContain("Milano", screen);

            // A '&' in the text stays part of it.
            App.Run("tap txtFilters");
            // The distance is emptied so that only the text filters the list.
            App.Run("type txtFilterDistance");
            App.Run("type txtFilterText pelle & cuoio");
            screen = App.Run("dialog Applica");
            Assert.Contains("Borsa in pelle", screen);
            Assert.DoesNotContain("Divano", screen);

            App.Run("tap txtFilters");
            App.Run("type txtFilterText nessuno");
            // A text that matches no item shows the empty-list message.
            Assert.Contains("Nessun prodotto", App.Run("dialog Applica"));
        }

        [Fact]
        public void ItemScreenShowsTheItemAndSendsItsIntents()
        {
            App.Guest();
            var screen = OpenItem("Macchina fotografica Canon AE-1");
            Assert.IsType<ItemDetailsActivity>(Device.Current);
            Assert.Contains("Cod.NA1-0002", screen);
            Assert.Contains("Via Scarlatti 60", screen);
            Assert.Contains("Campania", screen);
            // The phone, mail and share actions each return the screen listing the intent they
            // sent.
            Assert.Contains("tel:0817654321", App.Run("tap txtMobile"));
            Assert.Contains("napoli@shop.example", App.Run("tap Emailicon"));
            Assert.Contains("www.napoli.shop.example/elettronica/", App.Run("menu shareid"));

            // A site given with its scheme opens as it is.
            App.Run("back");
            OpenItem("Sedia Thonet");
            var site = App.Run("tap txtSite");
            Assert.Contains("https://www.torino.shop.example", site);
            // The site opens with a single https scheme, with no second one prefixed.
            Assert.DoesNotContain("https://https://", site);
        }

        [Fact]
        public void EnquiryWithAnEmptyFieldIsRefused()
        {
            App.Guest();
            OpenItem("Giacca di jeans");
            App.Run("type ContactName Anna");
            App.Run("type ContactMess Disponibile?");
            // The email field is still empty here, so sending is refused.
            Assert.Contains("Completare tutti i dati obbligatori", App.Run("tap txtSend"));
            App.Run("type ContactEmail anna@example.it");
            var screen = App.Run("tap txtSend");
            // The enquiry goes to the mail address of the item's store and carries the typed
            // message.
            Assert.Contains("roma@shop.example", screen);
            Assert.Contains("Disponibile?", screen);
        }

        [Fact]
        public void ImageViewerOpensOnTheTappedImage()
        {
            App.Guest();
            OpenItem("Lampada vintage in ottone");
            // Taps the second image, page 1, of the item's pager.
            App.Run("tap pager:1:imgImage");
            Assert.IsType<ImageDetailActivity>(Device.Current);
            var pager = (ViewPager)Device.Find("viewPager");
            Assert.Equal(2, pager.Adapter.Count);
            Assert.Equal(1, pager.CurrentItem);
            // The viewer receives the image addresses as intent extras, and uri1 names the second
            // lamp picture.
            Assert.Contains("lampada-ottone-2.jpg", Device.Current.Intent.GetStringExtra("uri1"));
        }
    }
}
