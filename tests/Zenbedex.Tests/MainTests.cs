using AndroidStandIn;
using Xunit;
using Zenbedex.Droid;

namespace Zenbedex.Tests
{
    [Collection("app")]
    public class MainTests
    {
        [Fact]
        public void ContactsAndInviteSendTheirIntents()
        {
            App.Guest();
            var screen = App.Run("row listMenu 3");
            Assert.Contains("-> intent android.intent.action.SEND", screen);
            Assert.Contains(ConfigurationHelper.MailTo, screen);

            screen = App.Run("row listMenu 4");
            Assert.Contains(ConfigurationHelper.Share, screen);
        }

        [Fact]
        public void InfoAndLoginRowsOpenTheirScreens()
        {
            App.Guest();
            var screen = App.Run("row listMenu 5");
            Assert.IsType<PrivacyActivity>(Device.Current);
            Assert.Contains("INFORMATIVA", screen);
            App.Run("back");
            App.Run("row listMenu 6");
            Assert.IsType<LoginActivity>(Device.Current);
        }

        [Fact]
        public void LogoutLeavesTheGuestMenuForThisAndTheNextStart()
        {
            App.Login("mario", "mario123");
            var screen = App.Run("row listMenu 10");
            Assert.Contains("Login/Registrati", screen);
            Assert.Null(RealmUserModel.GetUser(true));
            Assert.Null(ZenbedexAppCenter.Instance.UserLogged);

            Device.Start(typeof(MainActivity).Assembly);
            screen = App.Run("tap txtSkip");
            Assert.DoesNotContain("\"Logout\"", screen);
        }
    }
}
