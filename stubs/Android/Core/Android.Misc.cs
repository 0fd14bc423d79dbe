// Stand-in for small Mono.Android namespaces: Android.Runtime, Android.Util, Android.Text, Android.Preferences,
// Android.Locations, Android.Net (Uri) and the framework's Android.Resource ids.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2,
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}

namespace Android.Util
{
    public interface IAttributeSet
    {
        string GetAttributeValue(string namespaceUri, string name);
    }
}

namespace Android.Text
{
    public interface ISpanned
    {
    }

    public static class Html
    {
        sealed class Spanned : Java.Lang.Object, ISpanned
        {
            readonly string text;

            public Spanned(string text)
            {
                this.text = text;
            }

            public override string ToString()
            {
                return text;
            }
        }

        /// <summary>The text of the HTML: tags dropped, line and paragraph breaks kept, entities decoded.</summary>
        public static ISpanned FromHtml(string source)
        {
            string s = source ?? "";
            s = Regex.Replace(s, @"<!--.*?-->", "", RegexOptions.Singleline);
            s = Regex.Replace(s, @"\s+", " ");
            s = Regex.Replace(s, @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"</?(p|div|h[1-6]|li|ul|ol)(\s[^>]*)?>", "\n\n", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"<[^>]*>", "");
            s = System.Net.WebUtility.HtmlDecode(s);
            s = Regex.Replace(s, @" *\n *", "\n");
            s = Regex.Replace(s, @"\n{3,}", "\n\n");
            return new Spanned(s.Trim(' ', '\n'));
        }
    }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        public static Android.Content.ISharedPreferences GetDefaultSharedPreferences(Android.Content.Context context)
        {
            return AndroidStandIn.SharedPreferences.Default;
        }
    }
}

namespace Android.Locations
{
    public class Location : Java.Lang.Object
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public string Provider { get; set; }
    }

    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";

        /// <summary>The fix given by the device's `gps` command, or null when none was given.</summary>
        public Location GetLastKnownLocation(string provider)
        {
            double? lat = AndroidStandIn.Device.Latitude, lon = AndroidStandIn.Device.Longitude;
            if (lat == null || lon == null)
                return null;
            return new Location { Latitude = lat.Value, Longitude = lon.Value, Provider = provider };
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
            int colon = text.IndexOf(':');
            int stop = text.IndexOfAny(new[] { '/', '?', '#' });
            string rest = text;
            if (colon > 0 && (stop < 0 || colon < stop))
            {
                Scheme = text.Substring(0, colon);
                rest = text.Substring(colon + 1);
                if (!rest.StartsWith("/"))
                    return; // opaque, as "tel:123" or "mailto:a@b": no path
            }
            if (rest.StartsWith("//"))
            {
                int end = rest.IndexOfAny(new[] { '/', '?', '#' }, 2);
                rest = end < 0 ? "" : rest.Substring(end);
            }
            int q = rest.IndexOfAny(new[] { '?', '#' });
            if (q >= 0)
                rest = rest.Substring(0, q);
            Path = rest.Length == 0 ? null : System.Uri.UnescapeDataString(rest);
        }

        public string Scheme { get; private set; }

        public string Path { get; private set; }

        public static Uri Parse(string uriString)
        {
            if (uriString == null)
                throw new ArgumentNullException(nameof(uriString));
            return new Uri(uriString);
        }

        public static Uri FromFile(Java.IO.File file)
        {
            string path = file.AbsolutePath.Replace('\\', '/');
            return new Uri("file://" + (path.StartsWith("/") ? "" : "/") + System.Uri.EscapeUriString(path));
        }

        public override string ToString()
        {
            return text;
        }

        public override bool Equals(object obj)
        {
            var other = obj as Uri;
            return other != null && other.text == text;
        }

        public override int GetHashCode()
        {
            return text.GetHashCode();
        }
    }
}

namespace Android
{
    /// <summary>The framework's resource ids (android.R).</summary>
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
