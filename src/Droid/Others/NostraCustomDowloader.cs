/*
 * Gives the image loader a network fetch built on HttpClient: each request opens a new client and
 * waits for the response stream.
 */
using Android.Content;
using Com.Nostra13.Universalimageloader.Core.Download;
using Java.Lang;
using System.IO;
using System.Net.Http;

namespace Zenbedex.Droid.Others
{
    public class NostraCustomDowloader : BaseImageDownloader
    {
        public NostraCustomDowloader(Context context) : base(context)
        {
        } 

        protected override Stream GetStreamFromNetwork(string uri, Java.Lang.Object extra)
        {
            try
            {
                var handler = new HttpClientHandler();
                var httpClient = new HttpClient(handler);
                // Result blocks the calling thread until the response stream is available.
                return httpClient.GetStreamAsync(uri).Result;
            }
            catch (Java.Lang.Exception)
            {
            }
            // Reached after a Java exception is caught; null is then returned as the stream.
            return null;
        }
    }
}
