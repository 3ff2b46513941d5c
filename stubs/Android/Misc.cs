// Stand-in for Mono.Android (Android.Graphics, .Net, .Runtime, .Text, .Util): fonts loaded from the
// assets folder, Uri, connectivity (offline by a setting), and the attributes the app is built with.
using System;
using System.IO;
using Android.Content.Res;
using Android.Host;

namespace Android.Graphics
{
    public class Typeface
    {
        public static Typeface CreateFromAsset(AssetManager mgr, string path)
        {
            using (mgr.Open(path)) return new Typeface();
        }
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string text;
        Uri(string text) { this.text = text; }
        public static Uri Parse(string uriString) => new Uri(uriString);
        public string Scheme => text.Contains(':') ? text.Substring(0, text.IndexOf(':')) : null;
        public override string ToString() => text;
    }

    public class ConnectivityManager
    {
        public NetworkInfo ActiveNetworkInfo => Device.Online ? new NetworkInfo() : null;
    }

    public class NetworkInfo
    {
        public bool IsConnected => true;
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName) { FullName = fullName; }
        public string FullName { get; }
        public bool IsApplication { get; set; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }
}

namespace Android.Text
{
    public interface IInputFilter { }

    public class InputFilterLengthFilter : IInputFilter
    {
        public InputFilterLengthFilter(int max) { Max = max; }
        public int Max { get; }
    }
}

namespace Android.Util
{
    // The app imports this namespace but calls nothing in it.
    public static class Log { }
}
