/*
 * Runs a two-step photo flow. Choose launches either the camera or an image picker and returns the
 * target file. The caller later hands that file, the request code and the result intent to
 * CameraResponse. CameraResponse turns the result into a uri string: it downscales and rotates
 * camera shots, and on newer Android versions it copies picked images into app storage, with
 * CameraBitmapHelper doing the bitmap work. Any failure in CameraResponse yields null.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Support.V4.Content;
using Java.IO;
using System;

namespace Zenbedex.Droid.Helpers
{
    class CameraHelper
    {
        /// <summary>
        /// Request codes passed to StartActivityForResult; CameraResponse branches on the same
        /// values, so the two must stay distinct.
        /// </summary>
        private static readonly int REQUEST_CAMERA = 100, SELECT_FILE = 1;
        public static Java.IO.File Choose(int selected, Android.Content.Context context, Activity activity)
        {
            // A unique file in the app's Pictures directory. It is returned so that CameraResponse
            // can read the captured photo from it.
            Java.IO.File file = new Java.IO.File(
                    context.GetExternalFilesDir(Android.OS.Environment.DirectoryPictures),
                    $"user_image_{Guid.NewGuid()}.jpg");

            var uri = FileProvider.GetUriForFile(context,
                context.PackageName + ".provider", file);

            // 0 selects the camera and 1 the picker; any other value launches nothing but still
            // returns the file.
            if (selected == 0)
            {
                Android.Content.Intent intent = new Android.Content.Intent(MediaStore.ActionImageCapture);
                intent.PutExtra(MediaStore.ExtraOutput, Android.Net.Uri.FromFile(file));
                intent.SetFlags(ActivityFlags.GrantReadUriPermission);   
                // Putting the same key again replaces the file uri set above, so the camera app
                // receives the FileProvider content uri.
                intent.PutExtra(MediaStore.ExtraOutput, uri);
                // Every activity that can handle the capture intent gets read and write access to
                // the uri, so whichever camera app opens can write the photo.
                foreach (var resolveInfo in context.PackageManager.QueryIntentActivities(intent, Android.Content.PM.PackageInfoFlags.MatchDefaultOnly))
                {
                    string packageName = resolveInfo.ActivityInfo.PackageName;
                    Application.Context.GrantUriPermission(packageName, uri, ActivityFlags.GrantWriteUriPermission | ActivityFlags.GrantReadUriPermission);
                }
                activity.StartActivityForResult(intent, REQUEST_CAMERA);
            }
            else if (selected == 1)
            {
                string action = null;
                // ActionOpenDocument returns uris whose read access can be persisted, which the
                // TakePersistableUriPermission call in CameraResponse depends on.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat)
                    action = Intent.ActionOpenDocument;
                else
                    action = Intent.ActionPick;

                Android.Content.Intent intent = new Android.Content.Intent(action, MediaStore.Images.Media.ExternalContentUri);
                intent.SetType("image/*");
                intent.PutExtra(MediaStore.ExtraOutput, Android.Net.Uri.FromFile(file));
                intent.SetFlags(ActivityFlags.GrantReadUriPermission);
                intent.PutExtra(MediaStore.ExtraOutput, uri);
                foreach (var resolveInfo in context.PackageManager.QueryIntentActivities(intent, Android.Content.PM.PackageInfoFlags.MatchDefaultOnly))
                {
                    string packageName = resolveInfo.ActivityInfo.PackageName;
                    Application.Context.GrantUriPermission(packageName, MediaStore.Images.Media.ExternalContentUri, ActivityFlags.GrantWriteUriPermission | ActivityFlags.GrantReadUriPermission);
                }
                activity.StartActivityForResult(Android.Content.Intent.CreateChooser(intent, "Seleziona una foto"), SELECT_FILE);
            }
            return file;
        }

        public static string CameraResponse(int requestCode, Java.IO.File file, Intent data, Activity activity)
        {
            string path = null;
            Android.Graphics.Bitmap bm = null;
            try
            {
                if (requestCode == REQUEST_CAMERA)
                {
                    // The file uri is the result on Android 10 and later; on older versions it is
                    // replaced below by a gallery uri.
                    path = Android.Net.Uri.FromFile(file).ToString();
                    Android.Graphics.BitmapFactory.Options options = new Android.Graphics.BitmapFactory.Options();
                    options.InSampleSize = 3;
                    // InSampleSize 3 asks the decoder for a subsampled image, which cuts memory
                    // before the resize.
                    bm = Android.Graphics.BitmapFactory.DecodeFile(file.AbsolutePath, options);
                    bm = CameraBitmapHelper.ResizeBitmap(bm);
                    // BitmapFactory ignores the EXIF orientation tag, so the angle is read from
                    // the file and applied after resizing.
                    var degrees = CameraBitmapHelper.GetImageOrientationDegrees(file.AbsolutePath);
                    bm = CameraBitmapHelper.RotateImage(bm, degrees);
                    if (Build.VERSION.SdkInt <= BuildVersionCodes.P)
                        path = CameraBitmapHelper.GetImageUri(activity, bm).ToString();
                }
                if (requestCode == SELECT_FILE)
                {
                    if (data.Data == null)
                    {
                        // When the result has no data uri, it carries a bitmap under the "data"
                        // extra, which is stored through GetImageUri.
                        path = CameraBitmapHelper.GetImageUri(activity, (Android.Graphics.Bitmap)data.Extras.Get("data")).ToString();
                    }
                    else
                    {
                        path = data.Data.ToString();
                        // This throws if the provider did not grant a persistable permission; the
                        // catch below then returns null.
                        activity.ContentResolver.TakePersistableUriPermission(data.Data, ActivityFlags.GrantReadUriPermission);
                        // On Android 10 and later the picked image is loaded and written into app
                        // storage, so the path becomes the app's own FileProvider uri rather than
                        // the picker's.
                        if (Build.VERSION.SdkInt > BuildVersionCodes.P)
                        {
                            bm = Android.Provider.MediaStore.Images.Media.GetBitmap(activity.ContentResolver, data.Data);
                            path = CameraBitmapHelper.GetImageUri(activity, bm).ToString();
                        }
                    }
                }
                // The bitmap is released only after GetImageUri has written it; the forced
                // collection then lets native bitmap memory go.
                if (bm != null)
                    bm.Dispose();
                if (file != null)
                    file.Dispose();
                System.GC.Collect();
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                path = null;
            }

            return path;
        }
    }
}
