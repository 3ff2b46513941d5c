// Stand-in for Mono.Android (Android.Views, .Views.InputMethods): the view tree, layout inflation
// from Resources/layout/*.xml, Window and the soft keyboard (which do nothing).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Host;
using Android.OS;
using Android.Views.Animations;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    public class View
    {
        public View(Context context) { Context = context; }

        public Context Context { get; }
        public int Id { get; set; }
        ViewStates visibility;
        float alpha = 1;
        bool enabled = true;
        public ViewStates Visibility { get => visibility; set => visibility = OnMainThread(value); }
        public float Alpha { get => alpha; set => alpha = OnMainThread(value); }
        public bool Enabled { get => enabled; set => enabled = OnMainThread(value); }
        public ViewGroup Parent { get; internal set; }
        internal Animation Animation;
        public object WindowToken => this;
        public event EventHandler Click;

        internal void PerformClick() => Click?.Invoke(this, EventArgs.Empty);

        // As on Android, a view changed from any thread but the main one throws.
        internal static T OnMainThread<T>(T value) => Looper.MainLooper.IsCurrent ? value
            : throw new InvalidOperationException("Only the original thread that created a view hierarchy can touch its views.");

        // A view draws one animation: one started in its place is dropped and never ends.
        public void StartAnimation(Animation animation)
        {
            OnMainThread(animation);
            if (Animation != animation) Animation?.Stop();
            Animation = animation;
            animation.Start(this);
        }

        internal virtual View FindViewById(int id) => Id == id && id != 0 ? this : null;
    }

    public class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context) { }

        public List<View> Children { get; } = new List<View>();
        public void AddView(View child)
        {
            if (child.Parent != null) throw new InvalidOperationException("The specified child already has a parent.");
            Children.Add(child);
            child.Parent = this;
        }

        internal override View FindViewById(int id) => base.FindViewById(id) ?? Children.Select(c => c.FindViewById(id)).FirstOrDefault(v => v != null);
    }

    static class LayoutInflater
    {
        static Dictionary<string, Type> viewTypes;

        internal static View Inflate(Context context, int layoutResId) =>
            Create(context, XDocument.Load(AppResources.File(layoutResId)).Root);

        static View Create(Context context, XElement element)
        {
            viewTypes ??= typeof(View).Assembly.GetTypes().Where(t => t.IsPublic && typeof(View).IsAssignableFrom(t)).GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());
            XNamespace android = "http://schemas.android.com/apk/res/android";
            string name = element.Name.LocalName.Split('.').Last();
            // An unknown tag becomes a plain View or ViewGroup, where Android's inflater throws;
            // include and merge tags are treated the same way.
            if (!viewTypes.TryGetValue(name, out var type)) type = element.HasElements ? typeof(ViewGroup) : typeof(View);
            var view = (View)Activator.CreateInstance(type, context);
            string id = (string)element.Attribute(android + "id");
            if (id != null) view.Id = AppResources.IdOf(id.Substring(id.IndexOf('/') + 1));
            string visibility = (string)element.Attribute(android + "visibility");
            if (visibility != null) view.Visibility = Enum.Parse<ViewStates>(visibility, true);
            // Only id, visibility and text are read; sizes, styles and all other attributes are
            // ignored, and text such as @string/name is shown as written rather than looked up as
            // on Android.
            string text = (string)element.Attribute(android + "text");
            if (text != null && view is Widget.TextView textView) textView.Text = text;
            foreach (var child in element.Elements())
                ((ViewGroup)view).AddView(Create(context, child));
            return view;
        }
    }

    public class Window
    {
        /// <summary>
        /// The flags are dropped, so KeepScreenOn has no effect here.
        /// </summary>
        public void AddFlags(WindowManagerFlags flags) { }
    }

    [Flags]
    public enum WindowManagerFlags { KeepScreenOn = 0x80 }

    public enum WindowFeatures { NoTitle = 1 }

    public class MotionEvent { }

    [Flags]
    public enum GravityFlags { CenterHorizontal = 1 }

    public enum TextAlignment { ViewStart = 5, ViewEnd = 6 }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction { Done = 6 }

    public class InputMethodManager
    {
        public bool HideSoftInputFromWindow(object windowToken, int flags) => true;
    }
}
