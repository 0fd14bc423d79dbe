// Stand-in for Android.Support.V4.Content.FileProvider (support library): content:// URIs for the app's files.
using System;
using Android.Content;

namespace Android.Support.V4.Content
{
    // content://<authority>/files/<absolute path>; FileOf turns it back into the file.
    public class FileProvider : Java.Lang.Object
    {
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
            => Android.Net.Uri.Parse("content://" + authority + "/files" + string.Join("/", Array.ConvertAll(file.AbsolutePath.Split('/'), Uri.EscapeDataString)));

        internal static string FileOf(Android.Net.Uri uri) => uri.Scheme == "content" && uri.Path != null && uri.Path.StartsWith("/files/") ? uri.Path.Substring(6) : null;
    }
}
