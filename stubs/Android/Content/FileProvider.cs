// Stand-in for Android.Support.V4.Content.FileProvider (support library): content:// URIs for the app's files.
using System;
using Android.Content;

namespace Android.Support.V4.Content
{
    public class FileProvider : Java.Lang.Object
    {
        const string Root = "/files";

        /// <summary>
        /// content://&lt;authority&gt;/files/&lt;absolute path&gt;; FileOf turns it back into the file.
        /// </summary>
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            if (string.IsNullOrEmpty(authority))
                throw new ArgumentException("Missing authority");
            string path = file.AbsolutePath.Replace('\\', '/');
            if (!path.StartsWith("/"))
                path = "/" + path;
            var escaped = string.Join("/", Array.ConvertAll(path.Split('/'), System.Uri.EscapeDataString));
            return Android.Net.Uri.Parse("content://" + authority + Root + escaped);
        }

        internal static string FileOf(Android.Net.Uri uri)
        {
            if (uri.Scheme != "content" || uri.Path == null || !uri.Path.StartsWith(Root + "/"))
                return null;
            return uri.Path.Substring(Root.Length);
        }
    }
}
