// Stand-in for Android.Content.ContentResolver (Mono.Android): opens file://, FileProvider and media store content:// URIs as files.
using System.IO;

namespace Android.Content
{
    public class ContentResolver : Java.Lang.Object
    {
        public Stream OpenOutputStream(Android.Net.Uri uri)
        {
            string path = FileOf(uri);
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            return File.Create(path);
        }

        public Stream OpenInputStream(Android.Net.Uri uri) => File.OpenRead(FileOf(uri));

        /// <summary>
        /// Does nothing in this stub, unlike Android, where this call keeps the granted access to
        /// the URI across device restarts.
        /// </summary>
        public void TakePersistableUriPermission(Android.Net.Uri uri, ActivityFlags modeFlags) { }

        static string FileOf(Android.Net.Uri uri) => uri.Scheme == "file" && uri.Path != null ? uri.Path
            : Android.Support.V4.Content.FileProvider.FileOf(uri) ?? Android.Provider.MediaStore.Images.Media.FileOf(uri)
            ?? throw new FileNotFoundException("No content provider: " + uri);
    }
}
