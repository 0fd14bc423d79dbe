/*
 * Drives the cart through the app's screens against a running shop server. Items are added from
 * their detail screens and orders are booked from the cart list. Results are checked both in the
 * returned screen text and in the cart and last order held by ZenbedexAppCenter.Instance. The
 * Collection attribute puts these tests in xUnit's shared "app" collection, so they never run in
 * parallel with the other screen tests over the one app and device.
 */
using AndroidStandIn;
using Xunit;
using Zenbedex.Droid;

namespace Zenbedex.Tests
{
    [Collection("app")]
    public class CartTests
    {
        /// <summary>
        /// Opens the item by title from the product list and taps buy, then taps the confirmation
        /// dialog's button named by then. Returns the screen that button leads to, such as the cart
        /// for btnCart_cart.
        /// </summary>
        static string Add(string title, string then)
        {
            ProductsTests.OpenItem(title);
            Assert.Contains("Prodotto aggiunto correttamente al carrello", App.Run("tap fabBuy"));
            return App.Run("tap " + then);
        }

        [Fact]
        public void ItemsOfTwoStoresMakeTwoOrdersAndOneIsBookedForPickup()
        {
            App.Login("mario", "mario123");
            Add("Giacca di jeans", "btnCart_continue");
            // The same item bought again stays one line of its order; a second quick tap starts
            // no other order.
            ProductsTests.OpenItem("Giacca di jeans");
            Device.Run("tap fabBuy");
            Device.Run("tap fabBuy");
            Device.Wait();
            Assert.Single(Device.Dialogs);
            App.Run("tap btnCart_continue");
            var screen = Add("Cappotto di lana", "btnCart_cart");
            Assert.IsType<CartActivity>(Device.Current);
            // Two rows totalling €25.00: the repeated jacket stayed in its first order, and the
            // coat formed a second one.
            Assert.Contains("recyclerProductsOutlet RecyclerView 2 rows", screen);
            Assert.Contains("Totale: €25.00", screen);

            App.Run("tap recyclerProductsOutlet:0:chkRitiro");
            screen = App.Run("tap recyclerProductsOutlet:0:txtPrenotazione");
            var order = ZenbedexAppCenter.Instance.LastOrder;
            Assert.Contains("Ordine " + order.CodOrdine + " prenotato", screen);
            Assert.Contains("recyclerProductsOutlet RecyclerView 1 rows", screen);
            // The booked order's line is gone, and only the other order stays in the cart.
            Assert.DoesNotContain("Ordine " + order.CodOrdine + " -", screen);
            Assert.Single(ZenbedexAppCenter.Instance.ShoppingCart);
        }

        [Fact]
        public void BookingWithNeitherPickupNorShippingIsRefused()
        {
            App.Login("mario", "mario123");
            Add("Giacca di jeans", "btnCart_cart");
            var screen = App.Run("tap recyclerProductsOutlet:0:txtPrenotazione");
            Assert.Contains("Selezionare ritiro o spedizione", screen);
            Assert.Single(ZenbedexAppCenter.Instance.ShoppingCart);
            // A refused booking leaves no last order behind.
            Assert.Null(ZenbedexAppCenter.Instance.LastOrder);
        }

        [Fact]
        public void GuestAddingToTheCartSeesTheServerRefusal()
        {
            App.Guest();
            ProductsTests.OpenItem("Giacca di jeans");
            var screen = App.Run("tap fabBuy");
            Assert.Contains("Non è stato possibile aggiungere il prodotto al carrello.", screen);
            // The snackbars are joined and lowercased, so any of them mentioning login, in any
            // case, passes.
            Assert.Contains("login", string.Join("|", Device.Snackbars).ToLowerInvariant());
            Assert.Empty(ZenbedexAppCenter.Instance.ShoppingCart);
        }
    }
}
