// Stand-in for the Android device itself: runs the app's activities on a back stack with a UI loop, takes the
// typed commands (tap, type, row, menu, dialog, back, push, gps, wait) and prints what the screen shows.
using System;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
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
        static readonly object gate = new object();
        static readonly Queue<Action> posts = new Queue<Action>();
        static readonly List<Activity> stack = new List<Activity>();
        static readonly Dictionary<string, Func<Intent, Tuple<Result, Intent>>> apps = new Dictionary<string, Func<Intent, Tuple<Result, Intent>>>();
        static Thread ui;
        static int markSnackbar, markToast, markIntent, markError;

        internal static View Focus;
        internal static string PackageName = "zenbedex.standin";

        public static double? Latitude, Longitude;

        public static List<Intent> SentIntents { get; } = new List<Intent>();
        public static List<string> Snackbars { get; } = new List<string>();
        public static List<string> Toasts { get; } = new List<string>();
        public static List<AlertDialog> Dialogs { get; } = new List<AlertDialog>();
        /// <summary>Exceptions thrown by work run on the UI loop (an app crash on a real device).</summary>
        public static List<string> Errors { get; } = new List<string>();

        public static string DataDir
        {
            get
            {
                string dir = System.Environment.GetEnvironmentVariable("ZENBEDEX_DATA");
                if (string.IsNullOrEmpty(dir))
                {
                    dir = Path.Combine(Path.GetTempPath(), "zenbedex-device");
                    System.Environment.SetEnvironmentVariable("ZENBEDEX_DATA", dir);
                }
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static Activity Current
        {
            get { return stack.Count == 0 ? null : stack[stack.Count - 1]; }
        }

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
            Errors.Clear();
            markSnackbar = markToast = markIntent = markError = 0;
            Latitude = Longitude = null;
            Focus = null;
            SharedPreferences.Reset();

            ResourceMap.Load(app);
            LayoutReader.Load(app);
            string manifest = Path.Combine(Path.GetDirectoryName(app.Location), "Droid", "Properties", "AndroidManifest.xml");
            PackageName = File.Exists(manifest) ? (string)XDocument.Load(manifest).Root.Attribute("package") ?? PackageName : PackageName;

            var types = app.GetTypes();
            Type appType = types.FirstOrDefault(t => typeof(Application).IsAssignableFrom(t) && t.GetCustomAttribute<ApplicationAttribute>() != null)
                ?? types.FirstOrDefault(t => typeof(Application).IsAssignableFrom(t) && !t.IsAbstract);
            var application = appType == null ? new Application() : (Application)Create(appType, IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            Application.Context = application;
            application.OnCreate();

            OtherApps.Register();

            Type launcher = types.FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>() != null && t.GetCustomAttribute<ActivityAttribute>().MainLauncher);
            if (launcher == null)
                throw new InvalidOperationException("No activity has [Activity(MainLauncher = true)]");
            var intent = new Intent(application, launcher);
            intent.SetAction(Intent.ActionMain);
            Launch(null, intent, -1);
            Drain();
        }

        static object Create(Type type, params object[] args)
        {
            try
            {
                return Activator.CreateInstance(type, args);
            }
            catch (TargetInvocationException ex)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        // ---- UI loop ----

        public static void Post(Action a)
        {
            lock (gate)
                posts.Enqueue(a);
        }

        /// <summary>Runs now on the UI thread, else posts to the UI loop.</summary>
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
                    Errors.Add(Describe(ex));
                }
            }
        }

        static bool QueueEmpty
        {
            get
            {
                lock (gate)
                    return posts.Count == 0;
            }
        }

        static int BusyWorkers()
        {
            int maxWorkers, maxIo, freeWorkers, freeIo;
            ThreadPool.GetMaxThreads(out maxWorkers, out maxIo);
            ThreadPool.GetAvailableThreads(out freeWorkers, out freeIo);
            return maxWorkers - freeWorkers - (Thread.CurrentThread.IsThreadPoolThread ? 1 : 0);
        }

        static int idleBusy = int.MaxValue;

        public static void Wait(int timeoutMs = 20000)
        {
            ui = Thread.CurrentThread;
            var clock = Stopwatch.StartNew();
            long quietSince = -1;
            while (clock.ElapsedMilliseconds < timeoutMs)
            {
                Drain();
                // Threads the host itself keeps blocked (a test runner's, say) are always busy, so
                // the least count ever seen stands for "no app work".
                int busy = BusyWorkers();
                idleBusy = Math.Min(idleBusy, busy);
                bool quiet = QueueEmpty && ThreadPool.PendingWorkItemCount == 0 && busy <= idleBusy;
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

        // ---- activities and other apps ----

        public static void RegisterApp(string action, Func<Intent, Tuple<Result, Intent>> answer)
        {
            apps[action] = answer;
        }

        static Intent Unwrap(Intent intent)
        {
            if (intent.Action == Intent.ActionChooser && intent.Extras != null)
            {
                var inner = intent.Extras.Get(Intent.ExtraIntent) as Intent;
                if (inner != null)
                {
                    inner.ChooserTitle = intent.GetStringExtra(Intent.ExtraTitle);
                    return inner;
                }
            }
            return intent;
        }

        internal static bool AnswersAction(Intent intent)
        {
            var target = Unwrap(intent);
            return target.Action != null && apps.ContainsKey(target.Action);
        }

        internal static void StartActivityFrom(Context from, Intent intent, int requestCode)
        {
            if (intent == null)
                throw new ArgumentNullException(nameof(intent));
            OnUi(() => Launch(from as Activity, intent, requestCode));
        }

        static void Launch(Activity from, Intent intent, int requestCode)
        {
            if (intent.Component == null)
            {
                var target = Unwrap(intent);
                Func<Intent, Tuple<Result, Intent>> answer;
                if (target.Action != null && apps.TryGetValue(target.Action, out answer))
                {
                    Post(() =>
                    {
                        var result = answer(target);
                        if (requestCode >= 0 && from != null && !from.IsDestroyed && result != null)
                            from.CallActivityResult(requestCode, result.Item1, result.Item2);
                    });
                }
                else
                    SentIntents.Add(target);
                return;
            }
            if (!typeof(Activity).IsAssignableFrom(intent.Component))
                throw new ActivityNotFoundException("Unable to find explicit activity class " + intent.Component.FullName);
            if ((intent.Flags & ActivityFlags.ClearTask) != 0)
                DestroyFrom(0);
            else if ((intent.Flags & ActivityFlags.ClearTop) != 0)
            {
                int at = stack.FindIndex(a => a.GetType() == intent.Component);
                if (at >= 0)
                    DestroyFrom(at);
            }
            var below = Current;
            if (below != null)
                below.Resumed = false;
            var activity = (Activity)Create(intent.Component);
            activity.Intent = intent;
            if (requestCode >= 0 && from != null)
            {
                activity.ResultTo = from;
                activity.RequestCode = requestCode;
            }
            stack.Add(activity);
            activity.CallCreate(null);
            if (activity.IsFinishing)
                return;
            activity.CallResume();
            var menu = new Menu();
            if (activity.OnCreateOptionsMenu(menu))
                activity.OptionsMenu = menu;
        }

        static void DestroyFrom(int index)
        {
            var gone = stack.Skip(index).Reverse().ToList();
            stack.RemoveRange(index, stack.Count - index);
            foreach (var a in gone)
            {
                a.IsFinishing = true;
                Dialogs.RemoveAll(d => d.Context == a);
                a.CallDestroy();
            }
        }

        /// <summary>Leaves the back stack now; result, resume of the one below and OnDestroy follow on the UI loop.</summary>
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
                    caller.CallActivityResult(activity.RequestCode, activity.ResultCode, activity.ResultData);
                var top = Current;
                if (top != null && !top.Resumed)
                    top.CallResume();
                activity.CallDestroy();
            });
        }

        // ---- commands ----

        public static string Run(string commandLine)
        {
            ui = Thread.CurrentThread;
            markSnackbar = Snackbars.Count;
            markToast = Toasts.Count;
            markIntent = SentIntents.Count;
            markError = Errors.Count;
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
            if (error != null)
                sb.AppendLine("error: " + error);
            foreach (var e in Errors.Skip(markError))
                sb.AppendLine("error: " + e);
            sb.Append(Screen());
            return sb.ToString();
        }

        sealed class CommandException : Exception
        {
            public CommandException(string message) : base(message)
            {
            }
        }

        static void Execute(string line)
        {
            string[] words = line.Split(new[] { ' ' }, 2);
            string verb = words[0].ToLowerInvariant();
            string rest = words.Length > 1 ? words[1].Trim() : "";
            string[] args = rest.Length == 0 ? new string[0] : rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            switch (verb)
            {
                case "":
                case "screen":
                case "quit":
                    return;
                case "type":
                    {
                        if (args.Length == 0)
                            throw new CommandException("usage: type <id> <text>");
                        string id = args[0];
                        string text = rest.Length > id.Length ? rest.Substring(id.Length + 1) : "";
                        var field = Find(id) as EditText;
                        if (field == null)
                            throw new CommandException(id + " is not a text field");
                        Focus = field;
                        field.Text = text;
                        return;
                    }
                case "tap":
                    {
                        if (args.Length != 1)
                            throw new CommandException("usage: tap <id>");
                        var view = Find(args[0]);
                        if (!view.Enabled)
                            throw new CommandException(args[0] + " is disabled");
                        if (view is EditText)
                            Focus = view;
                        view.DispatchTouch(MotionEventActions.Down);
                        view.DispatchTouch(MotionEventActions.Up);
                        view.PerformClick();
                        return;
                    }
                case "row":
                    {
                        int n;
                        if (args.Length != 2 || !int.TryParse(args[1], out n))
                            throw new CommandException("usage: row <listId> <n>");
                        var list = Find(args[0]);
                        if (list is ListView)
                            ((ListView)list).ClickRow(n);
                        else if (list is RecyclerView)
                            ((RecyclerView)list).ClickRow(n);
                        else if (list is ViewPager)
                            ((ViewPager)list).SetCurrentItem(n, true);
                        else
                            throw new CommandException(args[0] + " is not a list");
                        return;
                    }
                case "menu":
                    {
                        if (args.Length != 1)
                            throw new CommandException("usage: menu <itemId>");
                        var activity = Current;
                        if (activity == null)
                            throw new CommandException("no activity");
                        IMenuItem item;
                        if (args[0] == "home")
                            item = new MenuItem { ItemId = Android.Resource.Id.Home };
                        else
                        {
                            int id = ResourceMap.Get("Id", args[0]);
                            item = activity.OptionsMenu == null || id == 0 ? null : activity.OptionsMenu.FindItem(id);
                            if (item == null)
                                throw new CommandException("no menu item " + args[0]);
                            if (!item.IsVisible)
                                throw new CommandException("menu item " + args[0] + " is hidden");
                        }
                        activity.OnOptionsItemSelected(item);
                        return;
                    }
                case "dialog":
                    {
                        if (Dialogs.Count == 0)
                            throw new CommandException("no dialog");
                        if (!Dialogs[Dialogs.Count - 1].Press(rest))
                            throw new CommandException("the dialog has no button " + rest);
                        return;
                    }
                case "back":
                    if (Dialogs.Count > 0)
                    {
                        var top = Dialogs[Dialogs.Count - 1];
                        if (top.Cancelable)
                            top.Cancel();
                    }
                    else if (Current != null)
                        Current.OnBackPressed();
                    else
                        throw new CommandException("no activity");
                    return;
                case "push":
                    OtherApps.OpenNotification(rest);
                    return;
                case "gps":
                    {
                        double lat, lon;
                        if (args.Length != 2 || !double.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out lat)
                            || !double.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out lon))
                            throw new CommandException("usage: gps <lat> <lon>");
                        Latitude = lat;
                        Longitude = lon;
                        return;
                    }
                case "wait":
                    Wait();
                    return;
                default:
                    throw new CommandException("unknown command " + verb + " (screen, type, tap, row, menu, dialog, back, push, gps, wait, quit)");
            }
        }

        // ---- finding views ----

        static IEnumerable<View> Roots()
        {
            if (Dialogs.Count > 0 && Dialogs[Dialogs.Count - 1].View != null)
                yield return Dialogs[Dialogs.Count - 1].View;
            if (Current != null)
                yield return Current.Decor;
        }

        static View Search(View v, int id, bool shownOnly)
        {
            if (shownOnly && v.Visibility != ViewStates.Visible)
                return null;
            if (v.Id == id)
                return v;
            var group = v as ViewGroup;
            if (group == null)
                return null;
            foreach (var child in (shownOnly ? group.ShownChildren : group.Children).ToList())
            {
                var found = Search(child, id, shownOnly);
                if (found != null)
                    return found;
            }
            return null;
        }

        static int IdFor(string name)
        {
            int id = ResourceMap.Get("Id", name);
            if (id == 0)
                throw new CommandException("unknown id " + name);
            return id;
        }

        /// <summary>The view with that id: the top dialog's view first, then the current activity (shown views first).
        /// "listId:n:childId" names a view inside row (or page) n.</summary>
        public static View Find(string id)
        {
            string[] parts = id.Split(':');
            if (parts.Length == 3)
            {
                var list = Find(parts[0]);
                int n;
                if (!int.TryParse(parts[1], out n))
                    throw new CommandException("bad row number in " + id);
                View row = list is ViewPager ? ((ViewPager)list).PageView(n)
                    : list is ListView || list is RecyclerView ? ((ViewGroup)list).GetChildAt(n) : null;
                if (row == null)
                    throw new CommandException(parts[0] + " has no row " + n);
                var inside = Search(row, IdFor(parts[2]), true) ?? Search(row, IdFor(parts[2]), false);
                if (inside == null)
                    throw new CommandException("no view " + parts[2] + " in row " + n + " of " + parts[0]);
                return inside;
            }
            int want = IdFor(id);
            foreach (bool shownOnly in new[] { true, false })
                foreach (var root in Roots())
                {
                    var found = Search(root, want, shownOnly);
                    if (found != null)
                    {
                        if (!shownOnly)
                            throw new CommandException(id + " is not visible");
                        return found;
                    }
                }
            throw new CommandException("no view " + id + " on screen");
        }

        // ---- the screen ----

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
                var menu = activity.OptionsMenu as Menu;
                if (menu != null && menu.Items.Any(i => i.IsVisible))
                    sb.AppendLine("-- menu " + string.Join(" / ", menu.Items.Where(i => i.IsVisible).Select(i => ResourceMap.IdName(i.ItemId) + " " + Printer.Quote(i.Title))));
            }
            foreach (var d in Dialogs.ToList())
            {
                var line = new StringBuilder("-- dialog");
                if (!string.IsNullOrEmpty(d.Title))
                    line.Append(" " + Printer.Quote(d.Title));
                if (!string.IsNullOrEmpty(d.Message))
                    line.Append((string.IsNullOrEmpty(d.Title) ? " " : ": ") + Printer.Quote(d.Message));
                if (d.Items != null)
                    foreach (var item in d.Items)
                        line.Append(" {" + item + "}");
                foreach (var b in d.Buttons)
                    line.Append(" [" + b.Item1 + "]");
                sb.AppendLine(line.ToString());
                if (d.View != null)
                    Printer.Tree(sb, d.View, 2);
            }
            if (Snackbars.Count > markSnackbar)
                sb.AppendLine("-- snackbar " + Printer.Quote(Snackbars[Snackbars.Count - 1]));
            if (Toasts.Count > markToast)
                sb.AppendLine("-- toast " + Printer.Quote(Toasts[Toasts.Count - 1]));
            if (SentIntents.Count > markIntent)
                sb.AppendLine("-> intent " + Printer.Intent(SentIntents[SentIntents.Count - 1]));
            return sb.ToString();
        }
    }

    internal static class Printer
    {
        public static string Quote(string s)
        {
            return "\"" + (s ?? "").Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n", "\\n") + "\"";
        }

        static string Line(View v)
        {
            string desc = v.Describe();
            string name = v.Id == 0 ? "(no id)" : ResourceMap.IdName(v.Id);
            return name + " " + v.GetType().Name + (desc.Length == 0 ? "" : " " + desc) + (v.Enabled ? "" : " (disabled)");
        }

        static bool PrintsSelf(View v)
        {
            if (v is ViewGroup)
                return v.Id != 0 || v.Describe().Length > 0;
            return v.Id != 0 || v.GetType() != typeof(View);
        }

        public static void Tree(StringBuilder sb, View v, int indent)
        {
            if (v.Visibility != ViewStates.Visible)
                return;
            int childIndent = indent;
            if (PrintsSelf(v))
            {
                sb.Append(' ', indent).AppendLine(Line(v));
                childIndent = indent + 2;
            }
            var group = v as ViewGroup;
            if (group == null)
                return;
            if (v is ListView || v is RecyclerView)
            {
                int n = 0;
                foreach (var row in group.Children.ToList())
                {
                    var leaves = new List<string>();
                    Leaves(row, leaves);
                    sb.Append(' ', childIndent).AppendLine("[" + n++ + "] " + string.Join(" / ", leaves));
                }
                return;
            }
            foreach (var child in group.ShownChildren.ToList())
                Tree(sb, child, childIndent);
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
                if (group == null || v is ListView || v is RecyclerView)
                    return;
            }
            foreach (var child in group.ShownChildren.ToList())
                Leaves(child, into);
        }

        public static string Intent(Intent intent)
        {
            var sb = new StringBuilder(intent.Action ?? "(no action)");
            if (intent.Type != null)
                sb.Append(" type=" + intent.Type);
            var extras = intent.ExtraValues.ToList();
            foreach (var key in new[] { Android.Content.Intent.ExtraText, Android.Content.Intent.ExtraEmail, Android.Content.Intent.ExtraSubject })
                foreach (var kv in extras.Where(e => e.Key == key))
                    sb.Append(" " + Short(kv.Key) + "=" + Value(kv.Value));
            if (intent.Data != null)
                sb.Append(" data=" + intent.Data);
            foreach (var kv in extras.Where(e => e.Key != Android.Content.Intent.ExtraText && e.Key != Android.Content.Intent.ExtraEmail && e.Key != Android.Content.Intent.ExtraSubject))
                sb.Append(" " + Short(kv.Key) + "=" + Value(kv.Value));
            if (intent.ChooserTitle != null)
                sb.Append(" chooser=" + Quote(intent.ChooserTitle));
            return sb.ToString();
        }

        static string Short(string key)
        {
            return key.StartsWith("android.intent.extra.") ? key.Substring("android.intent.extra.".Length).ToLowerInvariant() : key;
        }

        static string Value(object v)
        {
            if (v is string)
                return Quote((string)v);
            if (v is string[])
                return string.Join(",", (string[])v);
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }
    }
}
