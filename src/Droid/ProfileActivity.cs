/*
 * Edits the signed-in user's profile on screen. OnCreate fills the fields from the session user,
 * or failing that from the stored RealmUser, and records the user name used for the avatar address
 * and for uploads. Saving, changing the password and uploading a photo each run their server call
 * on a pool thread, then return to the UI thread to update the stored user or the avatar and show
 * a Snackbar. The photo flow spans two calls: ChoosePhoto keeps the camera file in a field, and
 * OnActivityResult hands it back to CameraHelper.
 */
using System;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Zenbedex.Droid.Helpers;
using Zenbedex.Helpers;
using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace Zenbedex.Droid
{
    /// <summary>
    /// The signed-in user's profile: edits the user's fields, changes the password and uploads a
    /// new photo from the camera or the gallery.
    /// </summary>
    [Activity(Label = "Profilo", Theme = "@style/ProfileTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ProfileActivity : AppCompatActivity
    {
        EditText txtName, txtLastName, txtPhone, txtAddress, txtCity, txtOldPassword, txtNewPassword;
        ImageView imgAvatar;
        /// <summary>
        /// Holds the file that CameraHelper.Choose returns; OnActivityResult passes it to
        /// CameraResponse, so it must outlive the trip to the camera or gallery.
        /// </summary>
        Java.IO.File file;
        /// <summary>
        /// Set once in OnCreate from whichever user filled the form. Null or empty means ShowAvatar
        /// shows nothing.
        /// </summary>
        string username;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_profile);

            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetDisplayShowTitleEnabled(true);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowHomeEnabled(true);

            if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
                Window.SetStatusBarColor(Resources.GetColor(Resource.Color.colorPrimaryDark));
            }

            txtName = FindViewById<EditText>(Resource.Id.txtName);
            txtLastName = FindViewById<EditText>(Resource.Id.txtLastName);
            txtPhone = FindViewById<EditText>(Resource.Id.txtPhone);
            txtAddress = FindViewById<EditText>(Resource.Id.txtAddress);
            txtCity = FindViewById<EditText>(Resource.Id.txtCity);
            txtOldPassword = FindViewById<EditText>(Resource.Id.txtOldPassword);
            txtNewPassword = FindViewById<EditText>(Resource.Id.txtNewPassword);
            imgAvatar = FindViewById<ImageView>(Resource.Id.imgAvatar);

            // The session's user has the server's fields; the stored one is the fallback.
            User logged = ZenbedexAppCenter.Instance.UserLogged;
            RealmUser stored = RealmUserModel.GetUser();
            if (logged != null)
            {
                username = logged.UserName;
                txtName.Text = logged.Name;
                txtLastName.Text = logged.LastName;
                txtPhone.Text = logged.Phone;
                txtAddress.Text = logged.Address;
                txtCity.Text = logged.City;
            }
            else if (stored != null)
            {
                username = stored.UserName;
                txtName.Text = stored.Name;
                txtLastName.Text = stored.LastName;
                txtPhone.Text = stored.Phone;
                txtAddress.Text = stored.Address;
                txtCity.Text = stored.City;
            }
            SupportActionBar.Title = username;
            ShowAvatar();

            FindViewById<TextView>(Resource.Id.txtSaveProfile).Click += (s, e) => SaveProfile();
            FindViewById<TextView>(Resource.Id.txtChangePassword).Click += (s, e) => ChangePassword();
            imgAvatar.Click += (s, e) => ChoosePhoto();
            FindViewById<TextView>(Resource.Id.txtPhoto).Click += (s, e) => ChoosePhoto();
        }

        void ShowAvatar()
        {
            if (string.IsNullOrEmpty(username))
                return;
            // The user name is percent-escaped before it goes into the address template, so a name
            // with spaces or '&' stays a single value.
            var url = string.Format(ConfigurationHelper.HandlerMyImage, Uri.EscapeDataString(username));
            MyApplication.Instance.imageLoader.DisplayImage(url, imgAvatar);
        }

        void SaveProfile()
        {
            var user = new User();
            // The five form fields are assigned after Copy, so they override whatever Copy took
            // from the session user.
            user.Copy(ZenbedexAppCenter.Instance.UserLogged);
            user.Name = txtName.Text;
            user.LastName = txtLastName.Text;
            user.Phone = txtPhone.Text;
            user.Address = txtAddress.Text;
            user.City = txtCity.Text;

            ThreadPool.QueueUserWorkItem(o =>
            {
                // Only a non-null result updates the stored user. Errors reach the screen through
                // the ShowMessage callback.
                var result = UserModel.EditUser(user, ShowMessage);
                if (result != null)
                {
                    RunOnUiThread(() =>
                    {
                        // The stored user keeps its own user name, encrypted password and
                        // Facebook token; the rest comes from the server's answer.
                        var stored = RealmUserModel.GetUser();
                        var copy = RealmUser.Copy(result);
                        if (stored != null)
                        {
                            copy.UserName = stored.UserName;
                            copy.Password = stored.Password;
                            copy.FacebookId = stored.FacebookId;
                        }
                        RealmUserModel.PutUser(copy);
                        ShowMessage("Profilo aggiornato");
                    });
                }
            });
        }

        void ChangePassword()
        {
            var oldPsw = txtOldPassword.Text;
            var newPsw = txtNewPassword.Text;
            // Both fields are required, and this check runs before any thread is started.
            if (string.IsNullOrEmpty(oldPsw) || string.IsNullOrEmpty(newPsw))
            {
                ShowMessage("Completare tutti i campi");
                return;
            }

            ThreadPool.QueueUserWorkItem(o =>
            {
                var result = UserModel.ChangePassword(new EditPassword { OldPsw = oldPsw, NewPsw = newPsw }, ShowMessage);
                if (result != null)
                {
                    RunOnUiThread(() =>
                    {
                        var stored = RealmUserModel.GetUser();
                        if (stored != null)
                        {
                            // Only the stored user is updated, with the new password passed
                            // through Encryption.EncryptRijndael. Without a stored user, the
                            // success message still shows.
                            stored.Password = Encryption.EncryptRijndael(newPsw);
                            RealmUserModel.PutUser(stored);
                        }
                        // The fields are cleared so the plain-text passwords do not stay on
                        // screen.
                        txtOldPassword.Text = string.Empty;
                        txtNewPassword.Text = string.Empty;
                        ShowMessage("Password aggiornata");
                    });
                }
            });
        }

        void ChoosePhoto()
        {
            new AlertDialog.Builder(this)
                .SetTitle("Foto del profilo")
                .SetItems(new[] { "Fotocamera", "Galleria" }, (s, e) => file = CameraHelper.Choose(e.Which, this, this))
                .Show();
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // A cancelled or failed pick ends here without a message.
            if (resultCode != Result.Ok)
                return;

            var uri = CameraHelper.CameraResponse(requestCode, file, data, this);
            // A null address from CameraResponse is reported, and nothing is uploaded.
            if (uri == null)
            {
                ShowMessage("Immagine non disponibile");
                return;
            }
            var picture = Android.Net.Uri.Parse(uri);
            // username is copied to a local, so the work item uploads under the name read at this
            // moment.
            var name = username;
            ThreadPool.QueueUserWorkItem(o =>
            {
                string result = null;
                // Any exception from PictureFile or from the upload leaves result null, and the UI
                // step then reports a failed upload.
                try
                {
                    result = Mecratino.Uploader.UploadImage(PictureFile(picture), name);
                }
                catch (Exception e)
                {
                    e.GetBaseException();
                }
                RunOnUiThread(() =>
                {
                    if (result == null)
                    {
                        ShowMessage("Errore durante il caricamento della foto");
                        return;
                    }
                    // ShowAvatar loads the avatar address again so the uploaded photo can appear.
                    ShowAvatar();
                    ShowMessage("Foto aggiornata");
                });
            });
        }

        /// <summary>
        /// The file to upload: a file:// URI (the camera's own file) as it is; a content:// URI
        /// (the gallery, the media store) is copied into a file of the app's cache folder.
        /// </summary>
        string PictureFile(Android.Net.Uri uri)
        {
            if (uri.Scheme == "file")
                return uri.Path;
            // A fresh GUID in "N" format (32 hex digits) gives each copy its own name in the cache
            // folder.
            var file = new Java.IO.File(CacheDir, "avatar_" + Guid.NewGuid().ToString("N"));
            // Both streams are disposed when the copy ends or throws.
            using (var input = ContentResolver.OpenInputStream(uri))
            using (var output = System.IO.File.Create(file.AbsolutePath))
                input.CopyTo(output);
            return file.AbsolutePath;
        }

        void ShowMessage(string message)
        {
            RunOnUiThread(() =>
            {
                // The Snackbar is anchored on rootProfile, and its OK action only dismisses it.
                Snackbar.Make(FindViewById(Resource.Id.rootProfile), message, Snackbar.LengthLong).SetAction("OK", (v) => { }).Show();
            });
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                this.SupportFinishAfterTransition();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
