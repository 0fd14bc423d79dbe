// Stand-in for Android.Content.ContentResolver (Mono.Android): opens file:// and FileProvider content:// URIs as files.
using System;
using System.IO;

namespace Android.Content
{
    public class ContentResolver : Java.Lang.Object
    {
        public ContentResolver()
        {
        }

        public Stream OpenOutputStream(Android.Net.Uri uri)
        {
            string path = FileOf(uri);
            string dir = System.IO.Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);
            return new FileStream(path, FileMode.Create, FileAccess.Write);
        }

        public Stream OpenInputStream(Android.Net.Uri uri)
        {
            return new FileStream(FileOf(uri), FileMode.Open, FileAccess.Read);
        }

        public void TakePersistableUriPermission(Android.Net.Uri uri, ActivityFlags modeFlags)
        {
        }

        /// <summary>
        /// The file behind a file:// URI or a FileProvider content:// URI.
        /// </summary>
        internal static string FileOf(Android.Net.Uri uri)
        {
            if (uri == null)
                throw new ArgumentNullException(nameof(uri));
            if (uri.Scheme == "file" && uri.Path != null)
                return uri.Path;
            string path = Android.Support.V4.Content.FileProvider.FileOf(uri);
            if (path != null)
                return path;
            throw new FileNotFoundException("No content provider: " + uri);
        }
    }
}
