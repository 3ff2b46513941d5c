// Stand-in for Mono.Android (Android.Views.Animations): animations whose AnimationEnd is raised on
// the main loop StartOffset + Duration after they start; durations read from Resources/anim/*.xml.
using System;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Host;
using Android.OS;

namespace Android.Views.Animations
{
    public enum RepeatMode { Restart = 1, Reverse = 2 }

    public class Animation
    {
        int generation;

        public long Duration { get; set; }
        public long StartOffset { get; set; }
        public long StartTime { get; set; }
        public int RepeatCount { get; set; }
        public RepeatMode RepeatMode { get; set; } = RepeatMode.Restart;
        public bool FillAfter { get; set; }
        public event EventHandler<AnimationEndEventArgs> AnimationEnd;

        internal void Start(View view)
        {
            int current = ++generation;
            StartTime = -1; // View.StartAnimation starts it on the next frame, whatever was set
            if (RepeatCount == -1) return;
            Looper.MainLooper.PostDelayed(() =>
            {
                if (current != generation || view.Context is Activity owner && owner.Finished) return;
                AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this));
            }, StartOffset + Duration * (RepeatCount + 1));
        }

        internal void Stop() => generation++;

        public class AnimationEndEventArgs : EventArgs
        {
            public AnimationEndEventArgs(Animation animation) { Animation = animation; }
            public Animation Animation { get; }
        }
    }

    public class AlphaAnimation : Animation
    {
        /// <summary>
        /// Both alpha values are ignored here; on Android an AlphaAnimation changes the view's
        /// alpha from fromAlpha to toAlpha.
        /// </summary>
        public AlphaAnimation(float fromAlpha, float toAlpha) { }
    }

    public static class AnimationUtils
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";

        public static Animation LoadAnimation(Context context, int id)
        {
            var root = XDocument.Load(AppResources.File(id)).Root;
            var animation = new Animation { StartOffset = Number(root, "startOffset") ?? 0 };
            if (root.Name.LocalName != "set")
            {
                animation.Duration = Number(root, "duration") ?? 0;
                animation.RepeatCount = (int)(Number(root, "repeatCount") ?? 0);
            }
            else if (Length(root, null) is long length && length >= 0) animation.Duration = length - animation.StartOffset;
            else animation.RepeatCount = -1;
            return animation;
        }

        static long? Number(XElement e, string name)
        {
            string value = (string)e.Attribute(android + name);
            // Only plain numbers and "infinite" parse here; Android also resolves resource
            // references such as @android:integer values, which make long.Parse throw in this
            // stub.
            return value == null ? null : value == "infinite" ? -1 : long.Parse(value);
        }

        // The time from start to end of an element (-1: never ends); a set's duration overrides its children's.
        static long Length(XElement e, long? inherited)
        {
            long offset = Number(e, "startOffset") ?? 0;
            long? duration = Number(e, "duration") ?? inherited;
            if (e.Name.LocalName != "set")
            {
                long repeat = Number(e, "repeatCount") ?? 0;
                return repeat < 0 ? -1 : offset + (duration ?? 0) * (repeat + 1);
            }
            long end = 0;
            foreach (var child in e.Elements())
            {
                long length = Length(child, duration);
                if (length < 0) return -1;
                end = Math.Max(end, length);
            }
            return offset + end;
        }
    }
}
