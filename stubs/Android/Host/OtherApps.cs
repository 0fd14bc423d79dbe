// Stand-in for the other apps on the phone (Facebook, camera, gallery) and for OneSignal's delivery of an opened notification.
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Provider;
using Com.OneSignal.Abstractions;
using Newtonsoft.Json.Linq;

namespace AndroidStandIn
{
    /// <summary>
    /// Device settings: ZENBEDEX_FACEBOOK_TOKEN (the token the Facebook app returns; none: the
    /// sign-in is cancelled), ZENBEDEX_PICTURE (the picture the camera and the gallery answer
    /// with; none: a generated 64x48 picture).
    /// </summary>
    public static class OtherApps
    {
        public static void Register()
        {
            Device.RegisterApp(Xamarin.Facebook.Login.Widget.LoginButton.LoginAction, FacebookLogin);
            Device.RegisterApp(MediaStore.ActionImageCapture, Camera);
            Device.RegisterApp(Intent.ActionOpenDocument, Gallery);
            Device.RegisterApp(Intent.ActionPick, Gallery);
        }

        /// <summary>
        /// Opens a notification whose additionalData is this JSON object, through the handler
        /// the app gave OneSignal; with no handler, nothing happens.
        /// </summary>
        public static void OpenNotification(string json)
        {
            var data = new Dictionary<string, object>();
            var jo = string.IsNullOrWhiteSpace(json) ? new JObject() : JObject.Parse(json);
            foreach (var p in jo.Properties())
            {
                var value = p.Value as JValue;
                data[p.Name] = value != null ? value.Value : p.Value.ToString(Newtonsoft.Json.Formatting.None);
            }
            var handler = Com.OneSignal.OneSignal.Current.NotificationOpened;
            if (handler == null)
                return;
            handler(new OSNotificationOpenedResult
            {
                notification = new OSNotification { payload = new OSNotificationPayload { additionalData = data } }
            });
        }

        static Tuple<Result, Intent> FacebookLogin(Intent request)
        {
            string token = Environment.GetEnvironmentVariable("ZENBEDEX_FACEBOOK_TOKEN");
            if (string.IsNullOrEmpty(token))
                return Tuple.Create(Result.Canceled, (Intent)null);
            var answer = new Intent();
            answer.PutExtra("com.facebook.access_token", token);
            answer.PutExtra("com.facebook.user_id", "fb-" + token);
            return Tuple.Create(Result.Ok, answer);
        }

        /// <summary>
        /// Writes the picture to the file behind the MediaStore.ExtraOutput URI.
        /// </summary>
        static Tuple<Result, Intent> Camera(Intent request)
        {
            var output = request.Extras == null ? null : request.Extras.Get(MediaStore.ExtraOutput) as Android.Net.Uri;
            if (output == null)
                return Tuple.Create(Result.Canceled, (Intent)null);
            using (var stream = new ContentResolver().OpenOutputStream(output))
                WritePicture(stream);
            return Tuple.Create(Result.Ok, (Intent)null);
        }

        /// <summary>
        /// Answers with the file:// URI of a copy of the picture in the data folder.
        /// </summary>
        static Tuple<Result, Intent> Gallery(Intent request)
        {
            string dir = System.IO.Path.Combine(Device.DataDir, "gallery");
            Directory.CreateDirectory(dir);
            var file = new Java.IO.File(System.IO.Path.Combine(dir, "picture_" + Guid.NewGuid().ToString("N") + ".bmp"));
            using (var stream = File.Create(file.AbsolutePath))
                WritePicture(stream);
            var answer = new Intent();
            answer.SetData(Android.Net.Uri.FromFile(file));
            return Tuple.Create(Result.Ok, answer);
        }

        static void WritePicture(Stream stream)
        {
            string picture = Environment.GetEnvironmentVariable("ZENBEDEX_PICTURE");
            if (!string.IsNullOrEmpty(picture))
            {
                using (var source = File.OpenRead(picture))
                    source.CopyTo(stream);
                return;
            }
            var bitmap = Bitmap.CreateBitmap(64, 48, Bitmap.Config.Argb8888);
            for (int y = 0; y < 48; y++)
                for (int x = 0; x < 64; x++)
                    bitmap.SetPixel(x, y, new Color(x * 4, y * 5, 128).ToArgb());
            bitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
        }
    }
}
