// Stand-in for small Mono.Android namespaces: Android.Runtime, Android.Util, Android.Text, Android.Preferences,
// Android.Locations, Android.Net (Uri) and the framework's Android.Resource ids.
using System;
using System.Text.RegularExpressions;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
    }

    public sealed class GeneratedEnumAttribute : Attribute { }
}

namespace Android.Util
{
    public interface IAttributeSet { }
}

namespace Android.Text
{
    public interface ISpanned { }

    public static class Html
    {
        /// <summary>
        /// Keeps only the plain text; Android's result also carries the styling spans of the
        /// markup.
        /// </summary>
        sealed class Spanned : Java.Lang.Object, ISpanned
        {
            readonly string text;

            public Spanned(string text)
            {
                this.text = text;
            }

            public override string ToString() => text;
        }

        // Tags dropped, line and paragraph breaks kept, entities decoded.
        public static ISpanned FromHtml(string source)
        {
            string s = Regex.Replace(source ?? "", @"<!--.*?-->", "", RegexOptions.Singleline);
            s = Regex.Replace(s, @"\s+", " ");
            s = Regex.Replace(s, @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"</?(p|div|h[1-6]|li|ul|ol)(\s[^>]*)?>", "\n\n", RegexOptions.IgnoreCase);
            s = System.Net.WebUtility.HtmlDecode(Regex.Replace(s, @"<[^>]*>", ""));
            s = Regex.Replace(Regex.Replace(s, @" *\n *", "\n"), @"\n{3,}", "\n\n");
            return new Spanned(s.Trim(' ', '\n'));
        }
    }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        sealed class Preferences : Java.Lang.Object, Android.Content.ISharedPreferences { }

        static readonly Preferences preferences = new();

        /// <summary>
        /// The context is ignored, and the preferences object has no members to store values in.
        /// </summary>
        public static Android.Content.ISharedPreferences GetDefaultSharedPreferences(Android.Content.Context context) => preferences;
    }
}

namespace Android.Locations
{
    public class Location : Java.Lang.Object
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }

    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";

        // The `gps` command's fix, if any.
        public Location GetLastKnownLocation(string provider)
        {
            double? lat = AndroidStandIn.Device.Latitude, lon = AndroidStandIn.Device.Longitude;
            return lat == null || lon == null ? null : new Location { Latitude = lat.Value, Longitude = lon.Value };
        }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object, Android.OS.IParcelable
    {
        readonly string text;

        Uri(string text)
        {
            this.text = text;
            var m = Regex.Match(text, @"^(?:([^:/?#]+):)?(?://[^/?#]*)?([^?#]*)");
            Scheme = m.Groups[1].Success ? m.Groups[1].Value : null;
            string path = m.Groups[2].Value;
            // An opaque URI ("tel:123", "mailto:a@b") has no path.
            Path = path.Length == 0 || Scheme != null && !path.StartsWith("/") ? null : System.Uri.UnescapeDataString(path);
        }

        public string Scheme { get; }

        public string Path { get; }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + System.Uri.EscapeUriString(file.AbsolutePath));

        public override string ToString() => text;
    }
}

namespace Android
{
    // The framework's resource ids (android.R).
    public partial class Resource
    {
        public static partial class Id
        {
            public const int Home = 16908332;
        }

        public static partial class Color
        {
            public const int BackgroundBlack = 17170444;
        }
    }
}
