/*
 * Tests the loyalty card screens end to end through the device, against the shop server and data
 * folder that AppFixture sets up once for the whole "app" collection. Each test signs in with
 * App.Login, which restarts the app with no stored user, so no test depends on the screen another
 * test left behind. Each test then opens the card screen and checks the text dump that App.Run
 * returns after every typed command.
 */
using System.Collections.Generic;
using System.Reflection;
using Android.Graphics;
using Android.Support.V4.View;
using Android.Widget;
using AndroidStandIn;
using Xunit;
using Zenbedex.Droid;
using ZXing;

namespace Zenbedex.Tests
{
    [Collection("app")]
    public class CardTests
    {
        static string OpenCard(string user, string password)
        {
            App.Login(user, password);
            // Opens the card screen from the menu row at index 2, the third row.
            return App.Run("row listMenu 2");
        }

        [Fact]
        public void CardScreenShowsTheBarcodeOfMariosCard()
        {
            var screen = OpenCard("mario", "mario123");
            Assert.Contains("Carta: 2000000000017", screen);
            Assert.Contains("imgCard ImageView [drawable cardnow]", screen);
            // The device draws nothing, so the barcode is read back from the bitmap the view holds
            // (shown turned by 90 degrees: each column of the bitmap is one row of the code).
            var bitmap = (Bitmap)typeof(ImageView).GetField("bitmap", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Device.Find("imgCode"));
            // Stores the bitmap transposed, so that each column becomes one row of the decoded
            // image. Pixel (x, y) goes to x * Height + y; in a 2×3 bitmap, pixel (1, 2) lands at
            // index 5. Masking with 0xFF keeps the low byte of the pixel value, which serves as
            // the gray level.
            var lum = new byte[bitmap.Width * bitmap.Height];
            for (int x = 0; x < bitmap.Width; x++)
                for (int y = 0; y < bitmap.Height; y++)
                    lum[x * bitmap.Height + y] = (byte)(bitmap.GetPixel(x, y) & 0xFF);
            var reader = new BarcodeReaderGeneric();
            reader.Options.PossibleFormats = new[] { BarcodeFormat.CODE_128 };
            // Width and height are swapped here to match the transposed buffer. If decoding fails,
            // result?.Text yields null, so the Assert.Equal below fails instead of throwing.
            var result = reader.Decode(new RGBLuminanceSource(lum, bitmap.Height, bitmap.Width, RGBLuminanceSource.BitmapFormat.Gray8));
            Assert.Equal("2000000000017", result?.Text);
        }

        [Fact]
        public void PointsScreenShowsTheTotalEachShopAndTheMovements()
        {
            OpenCard("mario", "mario123");
            var screen = App.Run("menu card_action_points");
            // The total of 175 equals the sum of the three per-shop figures checked below: 80 + 70
            // + 25.
            Assert.Contains("Punti totali: 175", screen);
            Assert.Contains("02/05/2024 17:20 - Torino San Salvario: 25 punti", screen);
            var pager = (ViewPager)Device.Find("pagerPoints");
            var pages = new List<string>();
            // Moves the pager to pages 1 to 3 without animation and dumps the screen at each. The
            // dumps are joined and searched as one text, so the checks do not depend on which shop
            // appears on which page.
            for (int i = 1; i < 4; i++)
            {
                pager.SetCurrentItem(i, false);
                pages.Add(Device.Screen());
            }
            var shown = string.Join("\n", pages);
            Assert.Contains("Roma Centro: 80", shown);
            Assert.Contains("Milano Navigli: 70", shown);
            Assert.Contains("Torino San Salvario: 25", shown);
        }

        [Fact]
        public void LuciaLinksTheCardOfHerFiscalCode()
        {
            Assert.Contains("Nessuna carta associata", OpenCard("lucia", "lucia123"));
            App.Run("tap imgAddNow");
            App.Run("type txtCardNumber 2000000000024");
            App.Run("type txtFiscalCode BNCLCU85M41F205Z");
            // Checking this box is what makes the linked card show the cardpremier drawable below.
            App.Run("tap chkPremier");
            var screen = App.Run("tap txtConfirm");
            // A successful link returns the device to the card screen.
            Assert.IsType<CardActivity>(Device.Current);
            Assert.Contains("Nuova card associata: 2000000000024", screen);
            Assert.Contains("Carta: 2000000000024", screen);
            Assert.Contains("imgCard ImageView [drawable cardpremier]", screen);
            Assert.DoesNotContain("Nessuna carta associata", screen);
        }

        [Fact]
        public void EmptyFieldAndWrongFiscalCodeAreRefused()
        {
            OpenCard("lucia", "lucia123");
            App.Run("menu card_action_add");
            App.Run("type txtCardNumber 2000000000024");
            App.Run("type txtFiscalCode RSSMRA80A01H501U");
            // Both text fields are filled but the checkbox is not yet ticked, and the app still
            // refuses with the same message it gives for a missing field.
            Assert.Contains("Completare tutti i campi", App.Run("tap txtConfirm"));
            App.Run("tap chkPremier");
            // With every field filled, the number and this fiscal code do not match, so the link
            // is refused and the device stays on the add screen.
            Assert.Contains("Carta non valida", App.Run("tap txtConfirm"));
            Assert.IsType<AddCardActivity>(Device.Current);
        }

        [Fact]
        public void InfoMenuShowsTheCardInformation()
        {
            OpenCard("mario", "mario123");
            var screen = App.Run("menu action_info");
            Assert.Contains("Informazioni", screen);
            Assert.Contains("strettamente personale e non cedibile a terzi", screen);
        }
    }
}
