/*
 * Checks profile edits, password changes and avatar uploads. Each test uses a user freshly signed
 * up through UserModel and then signed in through the screens. Results are checked on screen and
 * again on the server, through UserModel.Login or by downloading the avatar. The picture to upload
 * reaches the app through the ZENBEDEX_PICTURE environment variable, which is cleared in finally.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using Android.Graphics;
using AndroidStandIn;
using Xunit;

namespace Zenbedex.Tests
{
    [Collection("app")]
    public class ProfileTests
    {
        /// <summary>
        /// Signs up a user of its own (the server is shared), signs in and opens the profile.
        /// </summary>
        static string OpenProfileOfNewUser()
        {
            // A Guid's "N" form has 32 hex digits, and the first 8 make a name such as p1a2b3c4d
            // that another run is unlikely to have taken.
            var name = "p" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // Sign-up errors go to an empty callback, so a failure shows only as the null result.
            Assert.NotNull(UserModel.SignUp(new User { UserName = name, Password = "primo123", Name = "Anna", LastName = "Verdi" }, e => { }));
            App.Login(name, "primo123");
            // Tapping the username in the menu opens the profile.
            Assert.Contains("== ProfileActivity", App.Run("tap txtUserName"));
            return name;
        }

        static byte[] Download(string url)
        {
            using (var http = new HttpClient())
                return http.GetByteArrayAsync(url).Result;
        }

        [Fact]
        public void EditedNameComesBackAndShowsInTheMenu()
        {
            var name = OpenProfileOfNewUser();
            App.Run("type txtName Giulia");
            Assert.Contains("-- snackbar \"Profilo aggiornato\"", App.Run("tap txtSaveProfile"));
            Assert.Contains("txtUserName TextView \"Giulia Verdi\"", App.Run("back"));
            // A fresh server login returns the new first name, so the edit was saved on the server
            // as well as on screen.
            Assert.Equal("Giulia", UserModel.Login(new LoginInfo { Username = name, Password = "primo123" }, e => { }).Name);
        }

        [Fact]
        public void EmptyFieldAndWrongOldPasswordAreRefused()
        {
            OpenProfileOfNewUser();
            App.Run("type txtOldPassword primo123");
            // Only the old password is filled, so the change is refused for the missing field.
            Assert.Contains("\"Completare tutti i campi\"", App.Run("tap txtChangePassword"));
            App.Run("type txtOldPassword sbagliata");
            App.Run("type txtNewPassword nuova1");
            // Both fields are filled now, so the refusal comes from the old-password check.
            Assert.Contains("\"La vecchia password non è corretta\"", App.Run("tap txtChangePassword"));
        }

        [Fact]
        public void NewPasswordIsTheOnlyOneThatLogsIn()
        {
            var name = OpenProfileOfNewUser();
            App.Run("type txtOldPassword primo123");
            App.Run("type txtNewPassword secondo456");
            Assert.Contains("\"Password aggiornata\"", App.Run("tap txtChangePassword"));
            // The edit logs in again silently, now with the new password.
            int seen = Device.Snackbars.Count;
            App.Run("type txtPhone 061234567");
            App.Run("tap txtSaveProfile");
            // Only the save message follows the count taken before the edit, so the silent login
            // with the new password raised no error.
            Assert.Equal(new[] { "Profilo aggiornato" }, Device.Snackbars.Skip(seen).ToArray());
            // The old password leaves the login screen open, while the new one reaches the main
            // menu.
            Assert.Contains("== LoginActivity", App.Login(name, "primo123"));
            Assert.Contains("== MainActivity", App.Login(name, "secondo456"));
        }

        [Fact]
        public void ChosenPictureReachesTheServerAsTheAvatar()
        {
            var name = OpenProfileOfNewUser();
            // An 8x6 JPEG written to the device data folder, despite its extension, serves as both
            // the gallery and the camera picture.
            var picture = System.IO.Path.Combine(Device.DataDir, name + ".bmp");
            using (var file = File.Create(picture))
                Bitmap.CreateBitmap(8, 6, Bitmap.Config.Argb8888).Compress(Bitmap.CompressFormat.Jpeg, 100, file);
            // The avatar is fetched from the server by username, under the base URL held in
            // ZENBEDEX_BASE_URL.
            var avatarUrl = Environment.GetEnvironmentVariable("ZENBEDEX_BASE_URL") + "Handler/GetAvatar.ashx?username=" + name;
            Environment.SetEnvironmentVariable("ZENBEDEX_PICTURE", picture);
            try
            {
                App.Run("tap imgAvatar");
                var screen = App.Run("dialog Galleria");
                Assert.Contains("\"Foto aggiornata\"", screen);
                // The gallery upload reaches the server byte for byte.
                Assert.Equal(File.ReadAllBytes(picture), Download(avatarUrl));
                App.Run("tap txtPhoto");
                screen = App.Run("dialog Fotocamera");
                Assert.Contains("\"Foto aggiornata\"", screen);
                // The app decodes the camera's picture with InSampleSize 3 (taken as 2, as on
                // Android) before the upload; the avatar shown is the server's.
                Assert.Contains("imgAvatar ImageView [bitmap 4x3]", screen);

                // A tall picture is scaled down to fit within 1280x720: 400x800 becomes 360x720.
                using (var file = File.Create(picture))
                    Bitmap.CreateBitmap(800, 1600, Bitmap.Config.Argb8888).Compress(Bitmap.CompressFormat.Jpeg, 100, file);
                App.Run("tap txtPhoto");
                Assert.Contains("imgAvatar ImageView [bitmap 360x720]", App.Run("dialog Fotocamera"));
            }
            finally
            {
                // Cleared even after a failure, so later tests get no picture.
                Environment.SetEnvironmentVariable("ZENBEDEX_PICTURE", null);
            }
        }
    }
}
