// Stand-in for the phone itself: the device that runs the app's activities on the main loop, and
// the host API through which tests and the example look at the screen and touch it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

namespace Android.Host
{
    public static class Device
    {
        static readonly List<Activity> activities = new List<Activity>();
        static readonly List<Dialog> dialogs = new List<Dialog>();
        static readonly Dictionary<string, SharedPreferences> preferences = new Dictionary<string, SharedPreferences>();
        static Vibrator vibrator = new Vibrator();
        static int shownToasts, shownIntents;
        internal static int Epoch { get; private set; }

        public static List<string> Toasts { get; } = new List<string>();
        public static List<Intent> HandedOff { get; } = new List<Intent>();
        public static List<Exception> Errors { get; } = new List<Exception>();
        public static bool Online { get; set; } = Environment.GetEnvironmentVariable("ANDROID_OFFLINE") != "1";

        public static Activity Current { get { lock (activities) return activities.LastOrDefault(); } }

        public static AlertDialog ShowingDialog
        {
            get
            {
                lock (activities)
                    return (AlertDialog)dialogs.LastOrDefault(d => d is AlertDialog && !(d.Context is Activity owner && owner != activities.LastOrDefault()));
            }
        }

        public static void Reset()
        {
            Run(() =>
            {
                Epoch++;
                foreach (var activity in activities.ToArray().Reverse())
                {
                    try { Finish(activity); }
                    catch (Exception e) { Fail(e); }
                }
                lock (activities) dialogs.Clear();
                lock (preferences) preferences.Clear();
                lock (Toasts) Toasts.Clear();
                lock (HandedOff) HandedOff.Clear();
                lock (Errors) Errors.Clear();
                vibrator = new Vibrator();
                shownToasts = shownIntents = 0;
                Online = true;
            });
            WaitIdle();
        }

        public static void Launch(Assembly app)
        {
            var type = app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Start(Application.Context, new Intent(Application.Context, type));
            WaitIdle();
        }

        public static void Run(Action action) => Run<object>(() => { action(); return null; });

        public static T Run<T>(Func<T> func)
        {
            if (Looper.MainLooper.IsCurrent) return func();
            T result = default;
            ExceptionDispatchInfo error = null;
            using var done = new ManualResetEventSlim();
            Looper.MainLooper.Post(() =>
            {
                try { result = func(); }
                catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                finally { done.Set(); }
            });
            done.Wait();
            error?.Throw();
            return result;
        }

        public static bool WaitFor(Func<bool> condition, int timeoutMs = 10000)
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            while (!Run(condition))
            {
                if (watch.ElapsedMilliseconds > timeoutMs) return false;
                Thread.Sleep(10);
            }
            return true;
        }

        public static void Idle(int ms)
        {
            Thread.Sleep(ms);
            WaitIdle();
        }

        static void WaitIdle()
        {
            while (!Looper.MainLooper.IsIdle) Thread.Sleep(5);
        }

        public static View Find(string idName) => Run(() => Current?.FindViewById(AppResources.IdOf(idName)));

        public static bool Tap(string idName) => Run(() =>
        {
            var view = Reachable(idName);
            if (view == null) return false;
            if (view is CompoundButton button) button.Checked = !button.Checked;
            view.PerformClick();
            return true;
        });

        public static bool Type(string idName, string text) => Run(() =>
        {
            if (!(Reachable(idName) is TextView field)) return false;
            field.Text = text;
            return true;
        });

        public static bool Done(string idName) => Run(() =>
        {
            if (!(Reachable(idName) is TextView field)) return false;
            field.OnEditorAction(ImeAction.Done);
            return true;
        });

        // The view a finger can reach: enabled, shown with all its parents, and no dialog in front.
        static View Reachable(string idName)
        {
            var view = Find(idName);
            if (view == null || !view.Enabled || ShowingDialog != null) return null;
            for (var v = view; v != null; v = v.Parent)
                if (v.Visibility != ViewStates.Visible) return null;
            return view;
        }

        public static void Back() => Run(() =>
        {
            var dialog = ShowingDialog;
            if (dialog != null) dialog.Dismiss();
            else Current?.OnBackPressed();
        });

        public static bool Press(string label) => Run(() => ShowingDialog?.Press(label) == true);

        public static bool TypeInDialog(string text) => Run(() =>
        {
            if (!(ShowingDialog?.View is EditText field)) return false;
            field.Text = text;
            return true;
        });

        public static string Show() => Run(() =>
        {
            var text = new StringBuilder();
            var activity = Current;
            text.AppendLine("== " + (activity == null ? "(no activity)" : activity.GetType().Name) + " ==");
            if (activity?.ContentView != null) Describe(activity.ContentView, 1, text);
            var dialog = ShowingDialog;
            if (dialog != null)
            {
                text.AppendLine("Dialog: " + dialog.Title?.Trim() + (dialog.Message == null ? "" : " | " + dialog.Message.Replace(Environment.NewLine, " / ").Trim()));
                if (dialog.View != null) Describe(dialog.View, 1, text);
                text.AppendLine("  buttons: " + string.Join(", ", dialog.ButtonLabels.Select(l => "[" + l + "]")));
            }
            lock (Toasts) for (; shownToasts < Toasts.Count; shownToasts++) text.AppendLine("Toast: " + Toasts[shownToasts]);
            lock (HandedOff) for (; shownIntents < HandedOff.Count; shownIntents++) text.AppendLine("Handed off: " + HandedOff[shownIntents]);
            return text.ToString();
        });

        static void Describe(View view, int depth, StringBuilder text)
        {
            if (view.Visibility != ViewStates.Visible) return;
            text.Append(new string(' ', depth * 2)).Append(view.Id == 0 ? "-" : AppResources.NameOf(view.Id)).Append(' ').Append(view.GetType().Name);
            if (view is CompoundButton button) text.Append(button.Checked ? " on" : " off");
            if (view is TextView textView && !string.IsNullOrEmpty(textView.Text)) text.Append(" \"").Append(textView.Text.Replace("\n", "\\n")).Append('"');
            if (view is ImageView image && image.ImageResource != 0) text.Append(" @").Append(AppResources.NameOf(image.ImageResource));
            if (!view.Enabled) text.Append(" disabled");
            text.AppendLine();
            if (view is ViewGroup group)
                foreach (var child in group.Children) Describe(child, depth + 1, text);
        }

        internal static void Fail(Exception e)
        {
            lock (Errors) Errors.Add(e);
            Console.Error.WriteLine("Unhandled exception on the main loop: " + e);
        }

        internal static void Start(Context from, Intent intent)
        {
            if (from is Activity stale && stale.Epoch != Epoch) return; // an activity from before Reset()
            // An intent for another app starts nothing here: a share, the home screen or a web or
            // market link is only recorded in HandedOff and any other throws, where Android would
            // run whichever installed app handles it.
            if (intent.ActivityType == null)
            {
                string scheme = intent.Data?.Scheme;
                if (!(intent.Action == Intent.ActionSend
                    || intent.Action == Intent.ActionMain && intent.Categories.Contains(Intent.CategoryHome)
                    || intent.Action == Intent.ActionView && (scheme == "http" || scheme == "https" || scheme == "market")))
                    throw new ActivityNotFoundException("No Activity found to handle " + intent);
                lock (HandedOff) HandedOff.Add(intent);
                return;
            }
            int startEpoch = Epoch;
            Looper.MainLooper.Post(() =>
            {
                if (startEpoch != Epoch) return;
                AppResources.Use(intent.ActivityType.Assembly);
                var activity = (Activity)Activator.CreateInstance(intent.ActivityType);
                var previous = Current;
                if (previous != null && previous.Resumed) previous.Pause();
                lock (activities) activities.Add(activity);
                activity.Create();
                if (!activity.Finished) activity.Resume();
            });
        }

        internal static void Finish(Activity activity)
        {
            if (activity.Finished) return;
            activity.Finished = true;
            if (activity.Resumed) activity.Pause();
            bool wasCurrent;
            lock (activities)
            {
                wasCurrent = activities.LastOrDefault() == activity;
                activities.Remove(activity);
                dialogs.RemoveAll(d => d.Context == activity);
            }
            if (wasCurrent)
                Looper.MainLooper.Post(() =>
                {
                    var current = Current;
                    if (current != null && !current.Resumed) current.Resume();
                });
        }

        internal static void ShowDialog(Dialog dialog)
        {
            lock (activities)
            {
                // A dialog of a finished activity is silently not shown, where Android throws a
                // BadTokenException.
                if (dialog.Context is Activity owner && owner.Finished) return;
                if (!dialogs.Contains(dialog)) dialogs.Add(dialog);
            }
        }

        internal static void CloseDialog(Dialog dialog)
        {
            lock (activities) dialogs.Remove(dialog);
        }

        internal static void Toast(string text)
        {
            lock (Toasts) Toasts.Add(text);
        }

        internal static SharedPreferences Preferences(string name)
        {
            lock (preferences)
            {
                if (!preferences.TryGetValue(name, out var prefs)) preferences[name] = prefs = new SharedPreferences();
                return prefs;
            }
        }

        /// <summary>
        /// Unknown names give null as on Android, but each call makes a new ConnectivityManager or
        /// InputMethodManager, where Android gives one context the same instance each time.
        /// </summary>
        internal static object Service(string name) => name switch
        {
            Context.VibratorService => vibrator,
            Context.ConnectivityService => new ConnectivityManager(),
            Context.InputMethodService => new InputMethodManager(),
            _ => null
        };
    }

    // The app's Resource class (found through its ResourceDesigner attribute) and the files it names.
    static class AppResources
    {
        static Assembly app;
        static Dictionary<int, (string Kind, string Name)> names;
        static Dictionary<string, int> ids;

        internal static void Use(Assembly assembly)
        {
            if (assembly == app) return;
            var designer = assembly.GetCustomAttribute<ResourceDesignerAttribute>();
            if (designer == null) return;
            var resource = assembly.GetType(designer.FullName, true);
            var fields = resource.GetNestedTypes().SelectMany(t => t.GetFields().Where(f => f.IsLiteral && f.FieldType == typeof(int)).Select(f => (Kind: t.Name, f.Name, Value: (int)f.GetRawConstantValue()))).ToList();
            names = fields.GroupBy(f => f.Value).ToDictionary(g => g.Key, g => (g.First().Kind, g.First().Name));
            ids = fields.Where(f => f.Kind == "Id").ToDictionary(f => f.Name, f => f.Value);
            app = assembly;
        }

        internal static int IdOf(string name) =>
            ids != null && ids.TryGetValue(name, out int id) ? id : throw new ArgumentException("No Resource.Id." + name);

        internal static string NameOf(int id) => names != null && names.TryGetValue(id, out var n) ? n.Name : "0x" + id.ToString("x");

        /// <summary>
        /// Looks only in the plain folder for the kind, such as Resources/layout, matching the name
        /// with any extension and in any case, so folders with qualifiers such as layout-land are
        /// never used, unlike Android.
        /// </summary>
        internal static string File(int id)
        {
            if (names == null || !names.TryGetValue(id, out var n)) throw new FileNotFoundException("No resource with id 0x" + id.ToString("x"));
            string folder = n.Kind == "Animation" ? "anim" : n.Kind.ToLowerInvariant();
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", folder);
            string file = Directory.Exists(dir)
                ? Directory.GetFiles(dir).FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), n.Name, StringComparison.OrdinalIgnoreCase))
                : null;
            return file ?? throw new FileNotFoundException("Resource file res/" + folder + "/" + n.Name + " not found", n.Name);
        }
    }
}
