/*
 * Checks the menu rows that leave the menu: the contact and share intents, the privacy and login
 * screens, and logout. Rows are chosen by index, and the same index opens different entries in the
 * guest and signed-in menus. For example, row 6 is login for a guest, and row 10 is logout once
 * signed in.
 */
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
            // Row 3 of the guest menu sends a mail intent; row 4 sends the share text.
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
        public void LogoutEndsTheSessionAndLeavesNoStoredUser()
        {
            // lucia signed in at an earlier start, so two users are stored when mario logs out.
            App.Login("lucia", "lucia123");
            Device.Start(typeof(MainActivity).Assembly);
            App.Run("type txtUsername mario");
            App.Run("type txtPassword mario123");
            App.Run("tap txtLogin");
            var screen = App.Run("row listMenu 10");
            Assert.Contains("Login/Registrati", screen);
            Assert.Contains("txtUserName TextView \"Ospite\"", screen);
            string refusal = null;
            // A server call after logout returns null and passes the session-expired refusal to
            // its callback, so the session ended on the server as well.
            Assert.Null(TransactionModel.Get(m => refusal = m));
            Assert.StartsWith("Sessione scaduta", refusal);

            Device.Start(typeof(MainActivity).Assembly);
            // The restart pre-fills nothing, so no stored user survived the logout, although two
            // were stored before it.
            Assert.True(string.IsNullOrEmpty(((Android.Widget.EditText)Device.Find("txtUsername")).Text));
        }
    }
}
