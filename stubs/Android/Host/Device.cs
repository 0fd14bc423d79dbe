// Stand-in for the Android device itself: runs the app's activities on a back stack with a UI loop, takes the
// typed commands (tap, type, row, menu, dialog, back, push, gps, wait) and prints what the screen shows.
using System;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AlertDialog = Android.Support.V7.App.AlertDialog;
using RecyclerView = Android.Support.V7.Widget.RecyclerView;
using ViewPager = Android.Support.V4.View.ViewPager;

namespace AndroidStandIn
{
    public static class Device
    {
        static readonly object gate = new();
        static readonly Queue<Action> posts = new();
        static readonly List<Activity> stack = new();
        static readonly Dictionary<string, Func<Intent, Tuple<Result, Intent>>> apps = new();
        // Exceptions thrown by work run on the UI loop (an app crash on a real device).
        static readonly List<string> errors = new();
        static Thread ui;
        static int markSnackbar, markToast, markIntent, idleBusy = int.MaxValue;

        internal static View Focus;
        internal static string PackageName;

        public static double? Latitude, Longitude;

        public static List<Intent> SentIntents { get; } = new();
        public static List<string> Snackbars { get; } = new();
        public static List<string> Toasts { get; } = new();
        public static List<AlertDialog> Dialogs { get; } = new();

        public static string DataDir
        {
            get
            {
                if (string.IsNullOrEmpty(System.Environment.GetEnvironmentVariable("ZENBEDEX_DATA")))
                    System.Environment.SetEnvironmentVariable("ZENBEDEX_DATA", Path.Combine(Path.GetTempPath(), "zenbedex-device"));
                return Directory.CreateDirectory(System.Environment.GetEnvironmentVariable("ZENBEDEX_DATA")).ToString();
            }
        }

        internal static Java.IO.File Folder(string path) => new Java.IO.File(Directory.CreateDirectory(Path.Combine(DataDir, path)).FullName);

        public static Activity Current => stack.LastOrDefault();

        public static void Start(Assembly app)
        {
            ui = Thread.CurrentThread;
            lock (gate)
                posts.Clear();
            stack.Clear();
            apps.Clear();
            Dialogs.Clear();
            Snackbars.Clear();
            Toasts.Clear();
            SentIntents.Clear();
            errors.Clear();
            markSnackbar = markToast = markIntent = 0;
            Latitude = Longitude = null;
            Focus = null;
            ResourceMap.Load(app);
            PackageName = (string)XDocument.Load(Path.Combine(Path.GetDirectoryName(app.Location), "Droid", "Properties", "AndroidManifest.xml")).Root.Attribute("package");

            var types = app.GetTypes();
            var application = (Application)Activator.CreateInstance(types.First(t => t.GetCustomAttribute<ApplicationAttribute>() != null), IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            Application.Context = application;
            application.OnCreate();
            OtherApps.Register();
            Launch(null, new Intent(application, types.First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)), -1);
            Drain();
        }

        public static void Post(Action a)
        {
            lock (gate)
                posts.Enqueue(a);
        }

        // Runs now on the UI thread, else posts to the UI loop.
        internal static void OnUi(Action a)
        {
            if (Thread.CurrentThread == ui)
                a();
            else
                Post(a);
        }

        public static void Drain()
        {
            ui = Thread.CurrentThread;
            // At most 100000 posts run per call and any left stay queued, whereas a real looper
            // keeps running.
            for (int n = 0; n < 100000; n++)
            {
                Action a;
                lock (gate)
                {
                    if (posts.Count == 0)
                        return;
                    a = posts.Dequeue();
                }
                try
                {
                    a();
                }
                catch (Exception ex)
                {
                    errors.Add(Describe(ex));
                }
            }
        }

        // Until the queue stayed empty ~300 ms with no thread-pool work left, or the timeout.
        public static void Wait(int timeoutMs = 20000)
        {
            ui = Thread.CurrentThread;
            var clock = Stopwatch.StartNew();
            long quietSince = -1;
            while (clock.ElapsedMilliseconds < timeoutMs)
            {
                Drain();
                ThreadPool.GetMaxThreads(out int maxWorkers, out _);
                ThreadPool.GetAvailableThreads(out int freeWorkers, out _);
                int busy = maxWorkers - freeWorkers - (Thread.CurrentThread.IsThreadPoolThread ? 1 : 0);
                // Threads the host keeps blocked (a test runner's) are always busy: the least count seen is "idle".
                idleBusy = Math.Min(idleBusy, busy);
                bool quiet;
                lock (gate)
                    quiet = posts.Count == 0 && ThreadPool.PendingWorkItemCount == 0 && busy <= idleBusy;
                if (!quiet)
                    quietSince = -1;
                else if (quietSince < 0)
                    quietSince = clock.ElapsedMilliseconds;
                else if (clock.ElapsedMilliseconds - quietSince >= 300)
                    break;
                Thread.Sleep(10);
            }
            Drain();
        }

        static string Describe(Exception ex)
        {
            while (ex is TargetInvocationException && ex.InnerException != null)
                ex = ex.InnerException;
            string where = (ex.StackTrace ?? "").Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.Length > 0);
            return ex.GetType().Name + ": " + ex.Message + (where == null ? "" : " (" + where + ")");
        }

        public static void RegisterApp(string action, Func<Intent, Tuple<Result, Intent>> answer) => apps[action] = answer;

        static Intent Unwrap(Intent intent)
        {
            // A chooser intent is replaced by the intent it wraps, which keeps the chooser title,
            // so no picker is shown as Android would show one.
            var inner = intent.Action == Intent.ActionChooser ? intent.Extras?.Get(Intent.ExtraIntent) as Intent : null;
            if (inner == null)
                return intent;
            inner.ChooserTitle = intent.GetStringExtra(Intent.ExtraTitle);
            return inner;
        }

        internal static bool AnswersAction(Intent intent) => Unwrap(intent).Action != null && apps.ContainsKey(Unwrap(intent).Action);

        internal static void StartActivityFrom(Context from, Intent intent, int requestCode) => OnUi(() => Launch(from as Activity, intent, requestCode));

        static void Launch(Activity from, Intent intent, int requestCode)
        {
            if (intent.Component == null)
            {
                var target = Unwrap(intent);
                // An action registered through RegisterApp is answered on a later UI post, and its
                // result goes to the caller's OnActivityResult; any other implicit intent is only
                // recorded in SentIntents, where Android would start a matching app or throw
                // ActivityNotFoundException.
                if (target.Action != null && apps.TryGetValue(target.Action, out var answer))
                    Post(() =>
                    {
                        var result = answer(target);
                        if (requestCode >= 0 && from != null && !from.IsDestroyed && result != null)
                            from.CallActivityResult(requestCode, result.Item1, result.Item2);
                    });
                else
                    SentIntents.Add(target);
                return;
            }
            int at = (intent.Flags & ActivityFlags.ClearTask) != 0 ? 0
                : (intent.Flags & ActivityFlags.ClearTop) != 0 ? stack.FindIndex(a => a.GetType() == intent.Component) : -1;
            var gone = at < 0 ? new List<Activity>() : stack.Skip(at).Reverse().ToList();
            stack.RemoveAll(gone.Contains);
            foreach (var a in gone)
            {
                a.IsFinishing = true;
                Dialogs.RemoveAll(d => d.Context == a);
                a.CallDestroy();
            }
            // The activity below only has its Resumed flag cleared; no OnPause or OnStop runs for
            // it, as Android would call.
            if (Current != null)
                Current.Resumed = false;
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            activity.Intent = intent;
            if (requestCode >= 0 && from != null)
            {
                activity.ResultTo = from;
                activity.RequestCode = requestCode;
            }
            stack.Add(activity);
            activity.CallCreate();
            if (activity.IsFinishing)
                return;
            activity.CallResume();
            var menu = new Menu();
            if (activity.OnCreateOptionsMenu(menu))
                activity.OptionsMenu = menu;
        }

        // Leaves the back stack now; result, resume of the one below and OnDestroy follow on the UI loop.
        internal static void FinishActivity(Activity activity)
        {
            if (activity.IsFinishing || activity.IsDestroyed)
                return;
            activity.IsFinishing = true;
            stack.Remove(activity);
            Dialogs.RemoveAll(d => d.Context == activity);
            if (Focus != null && Focus.IsIn(activity.Decor))
                Focus = null;
            Post(() =>
            {
                var caller = activity.ResultTo;
                if (caller != null && !caller.IsDestroyed)
                    caller.CallActivityResult(activity.RequestCode, Result.Canceled, null);
                if (Current != null && !Current.Resumed)
                    Current.CallResume();
                activity.CallDestroy();
            });
        }

        public static string Run(string commandLine)
        {
            ui = Thread.CurrentThread;
            markSnackbar = Snackbars.Count;
            markToast = Toasts.Count;
            markIntent = SentIntents.Count;
            int markError = errors.Count;
            string error = null;
            try
            {
                Execute((commandLine ?? "").Trim());
            }
            catch (Exception ex)
            {
                error = ex is CommandException ? ex.Message : Describe(ex);
            }
            Drain();
            var sb = new StringBuilder();
            foreach (var e in errors.Skip(markError).Prepend(error).Where(e => e != null))
                sb.AppendLine("error: " + e);
            return sb.Append(Screen()).ToString();
        }

        sealed class CommandException : Exception
        {
            public CommandException(string message) : base(message) { }
        }

        static void Execute(string line)
        {
            string[] words = line.Split(new[] { ' ' }, 2);
            string verb = words[0].ToLowerInvariant();
            string rest = words.Length > 1 ? words[1].Trim() : "";
            string[] args = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string usage = verb == "type" ? "<id> <text>" : verb == "tap" || verb == "menu" ? "<id>" : verb == "row" ? "<listId> <n>" : verb == "gps" ? "<lat> <lon>" : null;
            if (usage != null && (verb == "type" ? args.Length == 0 : args.Length != usage.Split(' ').Length))
                throw new CommandException("usage: " + verb + " " + usage);
            switch (verb)
            {
                case "":
                case "screen":
                case "quit":
                    return;
                case "type":
                    var field = Find(args[0]) as EditText ?? throw new CommandException(args[0] + " is not a text field");
                    Focus = field;
                    // The text is replaced whole in one step rather than typed key by key as from
                    // a keyboard.
                    field.Text = rest.Length > args[0].Length ? rest.Substring(args[0].Length + 1) : "";
                    return;
                case "tap":
                    var view = Find(args[0]);
                    // A tap on a disabled view is reported as a command error, where Android just
                    // ignores the touch.
                    if (!view.Enabled)
                        throw new CommandException(args[0] + " is disabled");
                    if (view is EditText)
                        Focus = view;
                    view.DispatchTouch(MotionEventActions.Down);
                    view.DispatchTouch(MotionEventActions.Up);
                    view.PerformClick();
                    return;
                case "row":
                    var list = Find(args[0]);
                    int n = int.Parse(args[1]);
                    if (list is ListView lv)
                        lv.ClickRow(n);
                    else if (list is RecyclerView rv)
                        rv.ClickRow(n);
                    else if (list is ViewPager pager)
                        pager.SetCurrentItem(n, true);
                    else
                        throw new CommandException(args[0] + " is not a list");
                    return;
                case "menu":
                    var activity = Current ?? throw new CommandException("no activity");
                    var item = args[0] == "home" ? new MenuItem { ItemId = Android.Resource.Id.Home } : activity.OptionsMenu?.FindItem(ResourceMap.Id(args[0])) as MenuItem;
                    if (item == null || !item.IsVisible)
                        throw new CommandException("no menu item " + args[0] + (item == null ? "" : " shown"));
                    activity.OnOptionsItemSelected(item);
                    return;
                case "dialog":
                    if (Dialogs.Count == 0 || !Dialogs.Last().Press(rest))
                        throw new CommandException(Dialogs.Count == 0 ? "no dialog" : "the dialog has no button " + rest);
                    return;
                case "back":
                    if (Dialogs.Count > 0)
                        Dialogs.Last().Cancel();
                    else
                        (Current ?? throw new CommandException("no activity")).OnBackPressed();
                    return;
                case "push":
                    OtherApps.OpenNotification(rest);
                    return;
                case "gps":
                    Latitude = double.Parse(args[0], CultureInfo.InvariantCulture);
                    Longitude = double.Parse(args[1], CultureInfo.InvariantCulture);
                    return;
                case "wait":
                    Wait();
                    return;
                default:
                    throw new CommandException("unknown command " + verb + " (screen, type, tap, row, menu, dialog, back, push, gps, wait, quit)");
            }
        }

        static View Search(View v, int id, bool shownOnly)
        {
            if (shownOnly && v.Visibility != ViewStates.Visible)
                return null;
            if (v.Id == id)
                return v;
            var g = v as ViewGroup;
            return g == null ? null : (shownOnly ? g.ShownChildren : g.Children).ToList().Select(c => Search(c, id, shownOnly)).FirstOrDefault(f => f != null);
        }

        static int IdFor(string name)
        {
            int id = ResourceMap.Id(name);
            return id != 0 ? id : throw new CommandException("unknown id " + name);
        }

        // The view with that id: the top dialog's view first, then the current activity (shown views first).
        // "listId:n:childId" names a view inside row (or page) n.
        public static View Find(string id)
        {
            string[] parts = id.Split(':');
            if (parts.Length == 3)
            {
                var list = Find(parts[0]);
                int n = int.Parse(parts[1]);
                View row = list is ViewPager pager ? pager.PageView(n) : list is ListView || list is RecyclerView ? ((ViewGroup)list).GetChildAt(n) : null;
                if (row == null)
                    throw new CommandException(parts[0] + " has no row " + n);
                return Search(row, IdFor(parts[2]), true) ?? Search(row, IdFor(parts[2]), false)
                    ?? throw new CommandException("no view " + parts[2] + " in row " + n + " of " + parts[0]);
            }
            int want = IdFor(id);
            var roots = new[] { Dialogs.LastOrDefault()?.View, Current?.Decor }.Where(r => r != null).ToList();
            var shown = roots.Select(r => Search(r, want, true)).FirstOrDefault(v => v != null);
            if (shown != null)
                return shown;
            throw new CommandException(roots.Any(r => Search(r, want, false) != null) ? id + " is not visible" : "no view " + id + " on screen");
        }

        public static string Screen()
        {
            var sb = new StringBuilder();
            var activity = Current;
            if (activity == null)
                sb.AppendLine("== (no activity)");
            else
            {
                sb.AppendLine("== " + activity.GetType().Name + " " + Printer.Quote(activity.Title));
                Printer.Tree(sb, activity.Decor, 2);
                var shown = activity.OptionsMenu?.Items.Where(i => i.IsVisible).ToList();
                if (shown?.Count > 0)
                    sb.AppendLine("-- menu " + string.Join(" / ", shown.Select(i => ResourceMap.Name(i.ItemId) + " " + Printer.Quote(i.Title))));
            }
            foreach (var d in Dialogs.ToList())
            {
                bool titled = !string.IsNullOrEmpty(d.Title);
                sb.AppendLine("-- dialog" + (titled ? " " + Printer.Quote(d.Title) : "") + (string.IsNullOrEmpty(d.Message) ? "" : (titled ? ": " : " ") + Printer.Quote(d.Message))
                    + string.Concat(d.Items.Select(i => " {" + i + "}")) + string.Concat(d.Buttons.Where(b => b != null).Select(b => " [" + b + "]")));
                if (d.View != null)
                    Printer.Tree(sb, d.View, 2);
            }
            if (Snackbars.Count > markSnackbar)
                sb.AppendLine("-- snackbar " + Printer.Quote(Snackbars.Last()));
            if (Toasts.Count > markToast)
                sb.AppendLine("-- toast " + Printer.Quote(Toasts.Last()));
            if (SentIntents.Count > markIntent)
                sb.AppendLine("-> intent " + Printer.Intent(SentIntents.Last()));
            return sb.ToString();
        }
    }

    internal static class Extensions
    {
        internal static T Also<T>(this T self, Action change)
        {
            change();
            return self;
        }
    }

    internal static class Printer
    {
        public static string Quote(string s) => "\"" + (s ?? "").Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n", "\\n") + "\"";

        static string Line(View v)
        {
            string desc = v.Describe();
            string name = v.Id == 0 ? "(no id)" : ResourceMap.Name(v.Id);
            return name + " " + v.GetType().Name + (desc.Length == 0 ? "" : " " + desc) + (v.Enabled ? "" : " (disabled)");
        }

        static bool PrintsSelf(View v) => v.Id != 0 || (v is ViewGroup ? v.Describe().Length > 0 : v.GetType() != typeof(View));

        static bool IsList(View v) => v is ListView || v is RecyclerView;

        public static void Tree(StringBuilder sb, View v, int indent)
        {
            if (v.Visibility != ViewStates.Visible)
                return;
            if (PrintsSelf(v))
            {
                sb.Append(' ', indent).AppendLine(Line(v));
                indent += 2;
            }
            var group = v as ViewGroup;
            if (group != null && IsList(v))
            {
                int n = 0;
                foreach (var row in group.Children.ToList())
                {
                    var leaves = new List<string>();
                    Leaves(row, leaves);
                    sb.Append(' ', indent).AppendLine("[" + n++ + "] " + string.Join(" / ", leaves));
                }
            }
            else if (group != null)
                foreach (var child in group.ShownChildren.ToList())
                    Tree(sb, child, indent);
        }

        static void Leaves(View v, List<string> into)
        {
            if (v.Visibility != ViewStates.Visible)
                return;
            var group = v as ViewGroup;
            if (group == null || v.Describe().Length > 0)
            {
                if (PrintsSelf(v))
                    into.Add(Line(v));
                if (group == null || IsList(v))
                    return;
            }
            foreach (var child in group.ShownChildren.ToList())
                Leaves(child, into);
        }

        public static string Intent(Intent intent)
        {
            var first = new[] { Android.Content.Intent.ExtraText, Android.Content.Intent.ExtraEmail, Android.Content.Intent.ExtraSubject };
            var extras = intent.Extras?.Values.ToList() ?? new List<KeyValuePair<string, object>>();
            var sb = new StringBuilder(intent.Action ?? "(no action)");
            if (intent.Type != null)
                sb.Append(" type=" + intent.Type);
            Extras(sb, first.SelectMany(k => extras.Where(e => e.Key == k)));
            if (intent.Data != null)
                sb.Append(" data=" + intent.Data);
            Extras(sb, extras.Where(e => !first.Contains(e.Key)));
            if (intent.ChooserTitle != null)
                sb.Append(" chooser=" + Quote(intent.ChooserTitle));
            return sb.ToString();
        }

        static void Extras(StringBuilder sb, IEnumerable<KeyValuePair<string, object>> extras)
        {
            foreach (var kv in extras)
            {
                string key = kv.Key.StartsWith("android.intent.extra.") ? kv.Key.Substring("android.intent.extra.".Length).ToLowerInvariant() : kv.Key;
                string value = kv.Value is string s ? Quote(s) : kv.Value is string[] a ? string.Join(",", a) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(" " + key + "=" + value);
            }
        }
    }
}
