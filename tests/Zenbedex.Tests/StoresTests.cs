using System.Linq;
using Android.Widget;
using AndroidStandIn;
using Xunit;

namespace Zenbedex.Tests
{
    [Collection("app")]
    public class StoresTests
    {
        static string OpenStores()
        {
            return App.Run("row listMenu 1");
        }

        [Fact]
        public void WithAGpsFixNearNapoliTheStoresFollowTheDistances()
        {
            App.Guest();
            App.Run("gps 40.85 14.23");
            OpenStores();
            var cities = Enumerable.Range(0, 4).Select(i => ((TextView)Device.Find("listStores:" + i + ":txtStoreCity")).Text);
            // Seed stores: Napoli (here), Roma ~190 km, Milano ~660 km, Torino ~710 km.
            Assert.Equal(new[] { "Napoli", "Roma", "Milano", "Torino" }, cities);
        }

        [Fact]
        public void StoreDetailsShowItsHours()
        {
            App.Guest();
            OpenStores();
            var screen = App.Run("row listStores 2");
            Assert.Contains("Zenbedex Torino Snc", screen);
            Assert.Contains("Lunedì: 09:00-12:30 / 15:00-19:00", screen);
            Assert.Contains("Sabato: 09:00-12:30 / Chiuso", screen);
            // The picture comes from the shop's site, out of reach here, so the view stays blank.
            Assert.Contains("imgDetailImage ImageView [empty]", screen);
        }

        [Fact]
        public void SignedInVoteChangesTheRateShown()
        {
            App.Login("mario", "mario123");
            OpenStores();
            var screen = App.Run("row listStores 2");
            Assert.Contains("Valutazione: 2.0", screen);
            Assert.Contains("Non hai ancora votato", screen);
            screen = App.Run("tap txtVote5");
            // The server averages the seed vote (2) with mario's 5.
            Assert.Contains("Valutazione: 3.5", screen);
            Assert.Contains("Il tuo voto: 5", screen);
        }

        [Fact]
        public void GuestVoteAfterLogoutShowsTheRefusal()
        {
            // Logging out ends the server session too, so the guest votes with none.
            App.Login("lucia", "lucia123");
            Assert.Contains("Login/Registrati", App.Run("row listMenu 10"));
            OpenStores();
            App.Run("row listStores 0");
            var screen = App.Run("tap txtVote1");
            Assert.Contains("-- snackbar \"Errore comunicazione\"", screen);
            Assert.Contains("Valutazione: 4.3", screen);
        }
    }
}
