// Stand-in for Mono.Android (Android.Content, .Content.PM, .Content.Res): Context, Intent,
// shared preferences kept in memory, assets and resources read from the output folder.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Host;

namespace Android.Content
{
    public enum FileCreationMode { Private = 0 }

    public abstract class Context
    {
        public const string VibratorService = "vibrator";
        public const string ConnectivityService = "connectivity";
        public const string InputMethodService = "input_method";

        public Context ApplicationContext => Android.App.Application.Context;
        public Res.AssetManager Assets { get; } = new Res.AssetManager();
        public Res.Resources Resources { get; } = new Res.Resources();

        public object GetSystemService(string name) => Device.Service(name);
        public void StartActivity(Intent intent) => Device.Start(this, intent);
        /// <summary>
        /// Preferences live only in memory, in a table that Device.Reset clears, and the mode is
        /// ignored, unlike Android, which keeps them in a file that outlives the process.
        /// </summary>
        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => Device.Preferences(name);
    }

    [Flags]
    public enum ActivityFlags { NewTask = 0x10000000 }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string CategoryHome = "android.intent.category.HOME";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";

        public Intent(Context context, Type type) { ActivityType = type; }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }

        public Type ActivityType { get; }
        public string Action { get; }
        public Android.Net.Uri Data { get; }
        public string Type { get; private set; }
        public ActivityFlags Flags { get; private set; }
        public List<string> Categories { get; } = new List<string>();
        public Dictionary<string, object> Extras { get; } = new Dictionary<string, object>();

        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddCategory(string category) { Categories.Add(category); return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent PutExtra(string name, string value) { Extras[name] = value; return this; }
        public Intent PutExtra(string name, string[] value) { Extras[name] = value; return this; }

        public override string ToString() =>
            ActivityType != null ? "Intent { " + ActivityType.Name + " }" : "Intent { " + Action + (Data != null ? " " + Data : "") + (Categories.Count > 0 ? " " + string.Join(",", Categories) : "") + " }";
    }

    public class ActivityNotFoundException : Exception
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public interface ISharedPreferences
    {
        int GetInt(string key, int defValue);
        string GetString(string key, string defValue);
        bool GetBoolean(string key, bool defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor Remove(string key);
        bool Commit();
    }

    sealed class SharedPreferences : ISharedPreferences
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        T Get<T>(string key, T defValue) { lock (values) return values.TryGetValue(key, out var v) ? (T)v : defValue; }
        public int GetInt(string key, int defValue) => Get(key, defValue);
        public string GetString(string key, string defValue) => Get(key, defValue);
        public bool GetBoolean(string key, bool defValue) => Get(key, defValue);
        public ISharedPreferencesEditor Edit() => new Editor(this);

        sealed class Editor : ISharedPreferencesEditor
        {
            readonly SharedPreferences prefs;
            readonly List<Action<Dictionary<string, object>>> changes = new List<Action<Dictionary<string, object>>>();
            public Editor(SharedPreferences prefs) { this.prefs = prefs; }
            ISharedPreferencesEditor Put(string key, object value) { changes.Add(d => d[key] = value); return this; }
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
            /// <summary>
            /// A null string is stored and read back as null, unlike Android, where putting null
            /// works as Remove and a later read gives the default.
            /// </summary>
            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor Remove(string key) { changes.Add(d => d.Remove(key)); return this; }
            public bool Commit()
            {
                // Changes apply in the order they were made, so a Remove after a Put of the same
                // key deletes it, unlike Android, which applies all removals first; Commit also
                // always reports true.
                lock (prefs.values) foreach (var change in changes) change(prefs.values);
                changes.Clear();
                return true;
            }
        }
    }
}

namespace Android.Content.Res
{
    public class AssetManager
    {
        internal Stream Open(string fileName) => File.OpenRead(Path.Combine(AppContext.BaseDirectory, "Assets", fileName));
    }

    public class Resources
    {
        public Configuration Configuration { get; } = new Configuration();
    }

    public class Configuration
    {
        /// <summary>
        /// A fixed width, unlike Android, where this follows the real screen and its orientation.
        /// </summary>
        public int ScreenWidthDp { get; set; } = 411;
    }
}

namespace Android.Content.PM
{
    public enum Permission { Granted = 0, Denied = -1 }
    public enum ScreenOrientation { Landscape = 0, Portrait = 1 }
}
