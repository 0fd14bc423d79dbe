// Stand-in for the other apps on the phone (Facebook, camera, gallery) and for OneSignal's delivery of an opened notification.
using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Provider;
using Com.OneSignal.Abstractions;
using Newtonsoft.Json.Linq;

namespace AndroidStandIn
{
    // Device settings: ZENBEDEX_FACEBOOK_TOKEN (the token the Facebook app returns; none: the sign-in is cancelled),
    // ZENBEDEX_PICTURE (the picture the camera and the gallery answer with; none: a generated 64x48 picture).
    public static class OtherApps
    {
        public static void Register()
        {
            Device.RegisterApp(Xamarin.Facebook.Login.Widget.LoginButton.LoginAction, FacebookLogin);
            Device.RegisterApp(MediaStore.ActionImageCapture, Camera);
            Device.RegisterApp(Intent.ActionOpenDocument, Gallery);
            Device.RegisterApp(Intent.ActionPick, Gallery);
        }

        // Opens a notification whose additionalData is this JSON object.
        public static void OpenNotification(string json)
        {
            var jo = string.IsNullOrWhiteSpace(json) ? new JObject() : JObject.Parse(json);
            var data = jo.Properties().ToDictionary(p => p.Name, p => p.Value is JValue v ? v.Value : p.Value.ToString(Newtonsoft.Json.Formatting.None));
            Com.OneSignal.OneSignal.Current.NotificationOpened?.Invoke(new OSNotificationOpenedResult
            {
                notification = new OSNotification { payload = new OSNotificationPayload { additionalData = data } }
            });
        }

        static Tuple<Result, Intent> FacebookLogin(Intent request)
        {
            string token = Environment.GetEnvironmentVariable("ZENBEDEX_FACEBOOK_TOKEN");
            if (string.IsNullOrEmpty(token))
                return Tuple.Create(Result.Canceled, (Intent)null);
            return Tuple.Create(Result.Ok, new Intent().PutExtra(Xamarin.Facebook.CallbackManager.ExtraToken, token).PutExtra(Xamarin.Facebook.CallbackManager.ExtraUserId, "fb-" + token));
        }

        static Tuple<Result, Intent> Camera(Intent request)
        {
            if (!(request.Extras?.Get(MediaStore.ExtraOutput) is Android.Net.Uri output))
                return Tuple.Create(Result.Canceled, (Intent)null);
            using (var stream = new ContentResolver().OpenOutputStream(output))
                WritePicture(stream);
            return Tuple.Create(Result.Ok, (Intent)null);
        }

        // The picked picture, as the gallery's content:// URI.
        static Tuple<Result, Intent> Gallery(Intent request)
        {
            return Tuple.Create(Result.Ok, new Intent().SetData(MediaStore.Images.Media.Insert(WritePicture)));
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
