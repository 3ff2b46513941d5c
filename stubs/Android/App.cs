// Stand-in for Mono.Android (Android.App): Activity run on the device's main loop, Application,
// Dialog/AlertDialog shown to the host, and the [Activity] attribute.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.Host;
using Android.OS;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public string Icon { get; set; }
        public string RoundIcon { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public bool MainLauncher { get; set; }
    }

    public class Application : Android.Content.Context
    {
        static readonly Application instance = new Application();
        public static Android.Content.Context Context => instance;
    }

    public class Activity : Android.Content.Context
    {
        internal View ContentView;
        internal bool Finished, Resumed;
        internal readonly int Epoch = Device.Epoch;

        public Window Window { get; } = new Window();
        public Application Application => (Application)Android.App.Application.Context;

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        public virtual void OnBackPressed() => Finish();
        public virtual bool OnTouchEvent(MotionEvent e) => false;
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }

        internal void Create() => OnCreate(null);
        internal void Resume() { Resumed = true; OnResume(); }
        internal void Pause() { Resumed = false; OnPause(); }

        public void SetContentView(int layoutResId) => ContentView = LayoutInflater.Inflate(this, layoutResId);
        public View FindViewById(int id) => ContentView?.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
        public void Finish() => Device.Finish(this);
        public void RunOnUiThread(Action action) { if (Looper.MainLooper.IsCurrent) action(); else Looper.MainLooper.Post(action); }
        /// <summary>
        /// Always returns true and applies nothing; on Android, requesting a window feature after
        /// content has been added throws.
        /// </summary>
        public bool RequestWindowFeature(WindowFeatures featureId) => true;
        /// <summary>
        /// Empty here; Android applies the given enter and exit animations to the activity
        /// transition.
        /// </summary>
        public void OverridePendingTransition(int enterAnim, int exitAnim) { }
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public class Dialog
    {
        public Dialog(Android.Content.Context context) { Context = context; }
        public Android.Content.Context Context { get; }
        public void Show() => Device.ShowDialog(this);
        internal void Dismiss() => Device.CloseDialog(this);
    }

    public class AlertDialog : Dialog
    {
        AlertDialog(Android.Content.Context context) : base(context) { }

        public string Title { get; private set; }
        public string Message { get; private set; }
        public View View { get; private set; }
        internal readonly List<(string Label, int Which, EventHandler<DialogClickEventArgs> Handler)> Buttons = new List<(string, int, EventHandler<DialogClickEventArgs>)>();
        public IEnumerable<string> ButtonLabels { get { foreach (var b in Buttons) yield return b.Label; } }

        internal bool Press(string label)
        {
            var button = Buttons.Find(b => b.Label == label);
            if (button.Label == null) return false;
            button.Handler?.Invoke(this, new DialogClickEventArgs(button.Which));
            Dismiss();
            return true;
        }

        public class Builder
        {
            readonly AlertDialog dialog;
            public Builder(Android.Content.Context context) { dialog = new AlertDialog(context); }
            /// <summary>
            /// The theme id is ignored, unlike Android, which styles the dialog with it.
            /// </summary>
            public Builder(Android.Content.Context context, int themeResId) : this(context) { }

            public Builder SetTitle(string title) { dialog.Title = title; return this; }
            public Builder SetMessage(string message) { dialog.Message = message; return this; }
            public Builder SetView(View view) { dialog.View = view; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(text, -1, handler);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(text, -2, handler);
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(text, -3, handler);
            public AlertDialog Create() => dialog;

            Builder Button(string text, int which, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.Buttons.RemoveAll(b => b.Which == which);
                dialog.Buttons.Add((text, which, handler));
                return this;
            }
        }
    }
}
