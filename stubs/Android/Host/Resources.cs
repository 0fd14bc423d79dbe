// Stand-in for the Android resource system: maps the app's generated Resource ids to names and reads
// Droid/Resources (layouts, menus, colours, strings) from the directory of the app assembly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Util;
using Android.Views;

namespace AndroidStandIn
{
    internal static class ResourceMap
    {
        static readonly Dictionary<string, Dictionary<string, int>> byKind = new Dictionary<string, Dictionary<string, int>>();
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        static readonly Dictionary<string, string> colors = new Dictionary<string, string>();
        static readonly Dictionary<string, string> strings = new Dictionary<string, string>();

        public static string ResDir { get; private set; }

        public static void Load(Assembly app)
        {
            byKind.Clear();
            names.Clear();
            colors.Clear();
            strings.Clear();
            ResDir = Path.Combine(Path.GetDirectoryName(app.Location), "Droid", "Resources");
            Type resource = app.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Id") != null && t.GetNestedType("Layout") != null);
            if (resource == null)
                throw new InvalidOperationException("The app has no generated Resource class");
            foreach (var nested in resource.GetNestedTypes())
            {
                var map = new Dictionary<string, int>();
                foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                {
                    int value = (int)f.GetValue(null);
                    map[f.Name] = value;
                    names[value] = f.Name;
                }
                byKind[nested.Name] = map;
            }
            names[Android.Resource.Id.Home] = "home";
            if (Directory.Exists(ResDir))
                foreach (var dir in Directory.GetDirectories(ResDir, "values*"))
                    foreach (var file in Directory.GetFiles(dir, "*.xml"))
                        foreach (var e in XDocument.Load(file).Root.Elements())
                        {
                            string n = (string)e.Attribute("name");
                            if (n == null)
                                continue;
                            if (e.Name.LocalName == "color")
                                colors[n] = e.Value.Trim();
                            else if (e.Name.LocalName == "string")
                                strings[n] = Unescape(e.Value);
                        }
        }

        static string Unescape(string s)
        {
            return s.Replace("\\n", "\n").Replace("\\'", "'").Replace("\\\"", "\"");
        }

        /// <summary>The resource name of an id int (any kind), or the number.</summary>
        public static string Name(int value)
        {
            string n;
            return names.TryGetValue(value, out n) ? n : value.ToString();
        }

        public static string IdName(int id)
        {
            return Name(id);
        }

        public static int Get(string kind, string name)
        {
            Dictionary<string, int> map;
            int value;
            if (byKind.TryGetValue(kind, out map) && map.TryGetValue(name, out value))
                return value;
            return 0;
        }

        public static string NameOf(string kind, int value)
        {
            Dictionary<string, int> map;
            if (byKind.TryGetValue(kind, out map))
                foreach (var kv in map)
                    if (kv.Value == value)
                        return kv.Key;
            return null;
        }

        /// <summary>"@string/x" → its text, "@color/x" → its value; anything else as written.</summary>
        public static string Resolve(string value)
        {
            if (value == null)
                return null;
            for (int depth = 0; depth < 10 && value.StartsWith("@"); depth++)
            {
                string s;
                if (value.StartsWith("@string/") && strings.TryGetValue(value.Substring(8), out s))
                    value = s;
                else if (value.StartsWith("@color/") && colors.TryGetValue(value.Substring(7), out s))
                    value = s;
                else if (value == "@android:color/white")
                    value = "#FFFFFF";
                else if (value == "@android:color/transparent")
                    value = "#00000000";
                else if (value.StartsWith("@android:color/"))
                    value = "#000000";
                else
                    break;
            }
            return value;
        }

        public static Android.Graphics.Color GetColor(int id)
        {
            if (id == Android.Resource.Color.BackgroundBlack)
                return Android.Graphics.Color.Black;
            string name = NameOf("Color", id), value;
            if (name == null || !colors.TryGetValue(name, out value))
                throw new ArgumentException("Resources$NotFoundException: colour resource ID #0x" + id.ToString("x"));
            return ParseColor(Resolve(value));
        }

        /// <summary>"#RGB", "#ARGB", "#RRGGBB" or "#AARRGGBB".</summary>
        static Android.Graphics.Color ParseColor(string value)
        {
            string hex = (value ?? "").Trim().TrimStart('#');
            if (hex.Length == 3 || hex.Length == 4)
                hex = string.Concat(hex.Select(c => new string(c, 2)));
            if (hex.Length == 6)
                hex = "ff" + hex;
            uint argb;
            if (hex.Length != 8 || !uint.TryParse(hex, System.Globalization.NumberStyles.HexNumber, null, out argb))
                throw new FormatException("Unknown color " + value);
            return new Android.Graphics.Color(unchecked((int)argb));
        }

        public static Android.Graphics.Drawables.Drawable GetDrawable(int id)
        {
            string name = NameOf("Drawable", id);
            if (name == null)
                throw new ArgumentException("Resources$NotFoundException: drawable resource ID #0x" + id.ToString("x"));
            return new Android.Graphics.Drawables.Drawable { Name = name };
        }

        public static string GetString(int id)
        {
            string name = NameOf("String", id), value;
            if (name == null || !strings.TryGetValue(name, out value))
                throw new ArgumentException("Resources$NotFoundException: string resource ID #0x" + id.ToString("x"));
            return value;
        }
    }

    /// <summary>Builds views from layout XML and menu items from menu XML.</summary>
    internal static class LayoutReader
    {
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

        public static void Load(Assembly app)
        {
            types.Clear();
            foreach (var asm in new[] { typeof(View).Assembly, app })
                foreach (var t in asm.GetTypes().Where(t => typeof(View).IsAssignableFrom(t) && t.FullName != null))
                    types[t.FullName.Replace('+', '.')] = t;
        }

        static Type ViewType(string element)
        {
            Type t;
            if (!element.Contains("."))
            {
                if (element == "View")
                    return typeof(View);
                if (types.TryGetValue("Android.Widget." + element, out t))
                    return t;
            }
            else
            {
                string name = element.StartsWith("com.facebook.") ? "Xamarin.Facebook." + element.Substring("com.facebook.".Length) : element;
                if (types.TryGetValue(name, out t))
                    return t;
            }
            throw new InvalidOperationException("Binary XML: Error inflating class " + element);
        }

        sealed class Attributes : Java.Lang.Object, IAttributeSet
        {
            readonly XElement element;

            public Attributes(XElement element)
            {
                this.element = element;
            }

            public string GetAttributeValue(string namespaceUri, string name)
            {
                var a = element.Attribute(XName.Get(name, namespaceUri ?? ""));
                return a == null ? null : a.Value;
            }
        }

        static string Attr(XElement e, string name)
        {
            var a = e.Attribute(AndroidNs + name);
            return a == null ? null : a.Value;
        }

        static string LoadPath(string kind, int id)
        {
            string name = ResourceMap.NameOf(kind, id);
            if (name == null)
                throw new ArgumentException("Resources$NotFoundException: " + kind.ToLowerInvariant() + " resource ID #0x" + id.ToString("x"));
            string path = Path.Combine(ResourceMap.ResDir, kind.ToLowerInvariant(), name + ".xml");
            if (!File.Exists(path))
                throw new FileNotFoundException("No " + kind.ToLowerInvariant() + " file " + path);
            return path;
        }

        public static View Inflate(Context context, int layoutId)
        {
            var doc = XDocument.Load(LoadPath("Layout", layoutId));
            return Build(context, doc.Root);
        }

        static int IdOf(string value)
        {
            if (value == null)
                return 0;
            int slash = value.IndexOf('/');
            string name = slash < 0 ? value : value.Substring(slash + 1);
            if (value.StartsWith("@android:id/"))
                return name == "home" ? Android.Resource.Id.Home : 0;
            return ResourceMap.Get("Id", name);
        }

        static View Build(Context context, XElement e)
        {
            View view;
            if (e.Name.LocalName == "include")
            {
                string layout = (string)e.Attribute("layout") ?? "";
                int id = ResourceMap.Get("Layout", layout.Substring(layout.IndexOf('/') + 1));
                view = Inflate(context, id);
            }
            else
            {
                Type type = ViewType(e.Name.LocalName);
                var withAttrs = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
                try
                {
                    if (withAttrs != null)
                        view = (View)withAttrs.Invoke(new object[] { context, new Attributes(e) });
                    else
                        view = (View)Activator.CreateInstance(type, context);
                }
                catch (System.Reflection.TargetInvocationException ex)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                    throw;
                }
                string text = Attr(e, "text");
                var tv = view as Android.Widget.TextView;
                if (text != null && tv != null)
                    tv.Text = ResourceMap.Resolve(text);
                var group = view as ViewGroup;
                foreach (var child in e.Elements())
                {
                    if (child.Name.LocalName == "requestFocus")
                        continue;
                    if (group == null)
                        throw new InvalidOperationException(e.Name.LocalName + " cannot hold child views");
                    group.AddView(Build(context, child));
                }
            }
            string idText = Attr(e, "id");
            if (idText != null)
                view.Id = IdOf(idText);
            switch (Attr(e, "visibility"))
            {
                case "invisible":
                    view.Visibility = ViewStates.Invisible;
                    break;
                case "gone":
                    view.Visibility = ViewStates.Gone;
                    break;
                case "visible":
                    view.Visibility = ViewStates.Visible;
                    break;
            }
            return view;
        }

        public static List<MenuItem> ReadMenu(int menuId)
        {
            var doc = XDocument.Load(LoadPath("Menu", menuId));
            return doc.Root.Descendants().Where(x => x.Name.LocalName == "item").Select(x => new MenuItem
            {
                ItemId = IdOf(Attr(x, "id")),
                Title = ResourceMap.Resolve(Attr(x, "title")) ?? "",
                IsVisible = Attr(x, "visible") != "false",
            }).ToList();
        }
    }
}
