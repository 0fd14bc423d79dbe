// Stand-in for the Android resource system: maps the app's generated Resource ids to names and reads
// Droid/Resources (layouts, menus, colours) from the directory of the app assembly.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Views;

namespace AndroidStandIn
{
    /// <summary>
    /// Reads the app's resources as plain XML files under Droid/Resources beside the app assembly,
    /// found by the names that Load collects from the Resource class, where Android inflates
    /// compiled resources. Build sets only the text, id and visibility attributes and skips layout
    /// parameters and every other attribute, which Android's LayoutInflater applies.
    /// </summary>
    internal static class ResourceMap
    {
        static readonly Dictionary<string, int> ids = new();
        static readonly Dictionary<int, string> names = new();
        static readonly Dictionary<string, string> colors = new();

        public static string ResDir { get; private set; }

        public static void Load(Assembly app)
        {
            ids.Clear();
            names.Clear();
            colors.Clear();
            ResDir = Path.Combine(Path.GetDirectoryName(app.Location), "Droid", "Resources");
            Type resource = app.GetTypes().First(t => t.Name == "Resource" && t.GetNestedType("Id") != null && t.GetNestedType("Layout") != null);
            foreach (var nested in resource.GetNestedTypes())
                foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                {
                    names[(int)f.GetValue(null)] = f.Name;
                    if (nested.Name == "Id")
                        ids[f.Name] = (int)f.GetValue(null);
                }
            names[Android.Resource.Id.Home] = "home";
            LayoutReader.Types.Clear();
            foreach (var asm in new[] { typeof(View).Assembly, app })
                foreach (var t in asm.GetTypes().Where(t => typeof(View).IsAssignableFrom(t)))
                    LayoutReader.Types[t.FullName.Replace('+', '.')] = t;
            foreach (var file in Directory.GetFiles(ResDir, "*.xml", SearchOption.AllDirectories).Where(f => Path.GetFileName(Path.GetDirectoryName(f)).StartsWith("values")))
                foreach (var e in XDocument.Load(file).Root.Elements().Where(e => e.Name.LocalName == "color"))
                    colors[(string)e.Attribute("name")] = e.Value.Trim();
        }

        // Of an id of any kind (the kinds' ranges differ).
        public static string Name(int value) => names.TryGetValue(value, out var n) ? n : value.ToString();

        public static int Id(string name) => ids.TryGetValue(name, out var id) ? id : 0;

        public static Android.Graphics.Color GetColor(int id)
        {
            if (id == Android.Resource.Color.BackgroundBlack)
                return Android.Graphics.Color.Black;
            string hex = colors[Name(id)].TrimStart('#');
            // A colour name with no entry in the values files throws KeyNotFoundException here,
            // where Android throws Resources.NotFoundException.
            return new Android.Graphics.Color(unchecked((int)uint.Parse(hex.Length == 6 ? "ff" + hex : hex, NumberStyles.HexNumber)));
        }
    }

    internal static class LayoutReader
    {
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        // The view types by full name, for the elements of layout XML.
        internal static readonly Dictionary<string, Type> Types = new(StringComparer.OrdinalIgnoreCase);

        static XDocument Read(string kind, int id) => XDocument.Load(Path.Combine(ResourceMap.ResDir, kind, ResourceMap.Name(id) + ".xml"));

        static string Attr(XElement e, string name) => (string)e.Attribute(AndroidNs + name);

        static int IdOf(string value) => value == "@android:id/home" ? Android.Resource.Id.Home : ResourceMap.Id(value.Substring(value.IndexOf('/') + 1));

        public static View Inflate(Context context, int layoutId) => Build(context, Read("layout", layoutId).Root);

        static View Build(Context context, XElement e)
        {
            string element = e.Name.LocalName;
            string name = element == "View" ? "Android.Views.View"
                : !element.Contains(".") ? "Android.Widget." + element
                : element.StartsWith("com.facebook.") ? "Xamarin.Facebook." + element.Substring("com.facebook.".Length) : element;
            if (!Types.TryGetValue(name, out Type type))
                throw new InvalidOperationException("Binary XML: Error inflating class " + element);
            var view = (View)Activator.CreateInstance(type, context, null);
            if (view is Android.Widget.TextView tv && Attr(e, "text") != null)
                tv.Text = Attr(e, "text");
            foreach (var child in e.Elements())
                ((ViewGroup)view).AddView(Build(context, child));
            if (Attr(e, "id") != null)
                view.Id = IdOf(Attr(e, "id"));
            string visibility = Attr(e, "visibility");
            if (visibility != null)
                view.Visibility = (ViewStates)Enum.Parse(typeof(ViewStates), visibility, true);
            return view;
        }

        public static List<MenuItem> ReadMenu(int menuId) => Read("menu", menuId).Root.Descendants().Where(x => x.Name.LocalName == "item")
            .Select(x => new MenuItem { ItemId = IdOf(Attr(x, "id")), Title = Attr(x, "title") ?? "", IsVisible = Attr(x, "visible") != "false" }).ToList();
    }
}
