/*
 * Covers the start, sign-in, guest, password reset, sign-up and Facebook flows on the login
 * screens. The stored user is read through RealmUserModel and messages through Device.Snackbars.
 * Several tests call Device.Start again with the app's assembly to check what survives a restart,
 * such as the pre-filled username.
 */
using System;
using AndroidStandIn;
using Xunit;
using Zenbedex.Droid;

namespace Zenbedex.Tests
{
    [Collection("app")]
    public class LoginTests
    {
        [Fact]
        public void AppStartsOnItsLoginScreen()
        {
            var screen = App.Start();
            Assert.IsType<LoginActivity>(Device.Current);
            Assert.Contains("txtUsername", screen);
            Assert.Contains("txtPassword", screen);
        }

        [Fact]
        public void LoginStoresTheUserAndOpensTheSignedInMenu()
        {
            var screen = App.Login("mario", "mario123");
            Assert.IsType<MainActivity>(Device.Current);
            Assert.Contains("Logout", screen);
            Assert.Contains("I tuoi rimborsi", screen);
            var stored = RealmUserModel.GetUser();
            Assert.Equal("mario", stored.UserName);
            // The stored password differs from the typed one and must still be valid Base64,
            // because Convert.FromBase64String throws a FormatException otherwise and fails the
            // test.
            Assert.NotEqual("mario123", stored.Password);
            Convert.FromBase64String(stored.Password);

            // The next start pre-fills the last user.
            Device.Start(typeof(MainActivity).Assembly);
            Assert.Equal("mario", ((Android.Widget.EditText)Device.Find("txtUsername")).Text);
        }

        [Fact]
        public void WrongPasswordShowsTheServersMessageAndEmptyFieldsAreRefused()
        {
            App.Login("mario", "sbagliata");
            Assert.IsType<LoginActivity>(Device.Current);
            Assert.NotEmpty(Device.Snackbars);
            // The last snackbar is not the app's own empty-field text, so the wrong-password
            // message came from the server.
            Assert.NotEqual("Dati login non validi", Device.Snackbars[Device.Snackbars.Count - 1]);
            Assert.Null(RealmUserModel.GetUser());

            // Only the username is filled here, so the app shows its own empty-field message.
            App.Start();
            App.Run("type txtUsername mario");
            App.Run("tap txtLogin");
            Assert.Equal("Dati login non validi", Device.Snackbars[Device.Snackbars.Count - 1]);
        }

        [Fact]
        public void GuestRemovesStoredUsersAndOpensTheGuestMenu()
        {
            App.Login("mario", "mario123");
            Device.Start(typeof(MainActivity).Assembly);
            var screen = App.Run("tap txtSkip");
            Assert.IsType<MainActivity>(Device.Current);
            Assert.Contains("Login/Registrati", screen);
            Assert.DoesNotContain("\"Logout\"", screen);
            // No user is left stored after choosing guest; GetUser(true) also returns null.
            Assert.Null(RealmUserModel.GetUser(true));
        }

        [Fact]
        public void ForgotPasswordSendsTheMailOrShowsTheRefusal()
        {
            App.Start();
            App.Run("tap txtForgottenPassword");
            App.Run("tap btnSend");
            Assert.Equal("Completare tutti i campi", Device.Snackbars[Device.Snackbars.Count - 1]);

            App.Run("type txtEmail nessuno@example.it");
            App.Run("tap btnSend");
            // An unknown address keeps the dialog open, and the refusal shown is kept to compare
            // with the next message.
            Assert.NotEmpty(Device.Dialogs);
            var refusal = Device.Snackbars[Device.Snackbars.Count - 1];

            App.Run("type txtEmail mario@example.it");
            App.Run("tap btnSend");
            // A known address closes the dialog and shows a message other than the refusal.
            Assert.Empty(Device.Dialogs);
            Assert.NotEqual(refusal, Device.Snackbars[Device.Snackbars.Count - 1]);
        }

        [Fact]
        public void SignUpReturnsToLoginAndRefusesTakenOrMissingFields()
        {
            App.Start();
            App.Run("tap txtSignUp");
            Assert.IsType<SignUpActivity>(Device.Current);
            App.Run("tap btnSignUp");
            Assert.Equal("Completare tutti i campi", Device.Snackbars[Device.Snackbars.Count - 1]);

            App.Run("type txtName Anna");
            App.Run("type txtLastName Verdi");
            App.Run("type txtUsername mario");
            App.Run("type txtPassword anna123");
            App.Run("type txtConfirmPassword anna123");
            App.Run("tap btnSignUp");
            // A username already taken keeps the sign-up screen open, with a message other than
            // the missing-field one.
            Assert.IsType<SignUpActivity>(Device.Current);
            Assert.NotEqual("Completare tutti i campi", Device.Snackbars[Device.Snackbars.Count - 1]);

            // A Guid in "N" format is 32 hex digits without dashes, and its first 6 (e.g. 3f9a1c)
            // make a fresh username, so reruns against the same server don't collide.
            var username = "anna" + Guid.NewGuid().ToString("N").Substring(0, 6);
            App.Run("type txtUsername " + username);
            App.Run("tap btnSignUp");
            Assert.IsType<LoginActivity>(Device.Current);

            // The new account signs in at once with the password chosen at sign-up.
            App.Run("type txtUsername " + username);
            App.Run("type txtPassword anna123");
            App.Run("tap txtLogin");
            Assert.IsType<MainActivity>(Device.Current);
        }

        [Fact]
        public void FacebookSignsInWithAKnownTokenAndCancelsWithNone()
        {
            App.Start();
            // With no token in ZENBEDEX_FACEBOOK_TOKEN, the Facebook sign-in is cancelled and the
            // login screen stays.
            App.Run("tap button");
            Assert.IsType<LoginActivity>(Device.Current);

            Environment.SetEnvironmentVariable("ZENBEDEX_FACEBOOK_TOKEN", "fb-token-mario");
            App.Run("tap button");
            // The variable is cleared before any assertion, so a failing assertion cannot leave
            // the token set for later tests.
            Environment.SetEnvironmentVariable("ZENBEDEX_FACEBOOK_TOKEN", null);
            Assert.IsType<MainActivity>(Device.Current);
            Assert.Equal("fb-token-mario", RealmUserModel.GetUser().FacebookId);
        }
    }
}
