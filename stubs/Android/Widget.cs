// Stand-in for Mono.Android (Android.Widget): the widgets the app's layouts and code use, Toast.
using System;
using Android.Content;
using Android.Graphics;
using Android.Host;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    public class TextView : View
    {
        string text = "";
        IInputFilter[] filters = new IInputFilter[0];

        public TextView(Context context) : base(context) { }

        public string Text
        {
            get => text;
            set
            {
                text = OnMainThread(value ?? "");
                foreach (var filter in filters)
                    if (filter is InputFilterLengthFilter length && text.Length > length.Max) text = text.Substring(0, length.Max);
            }
        }

        public string Hint { get; set; }
        public Typeface Typeface { get; set; }
        public GravityFlags Gravity { get; set; }
        public TextAlignment TextAlignment { get; set; }
        public ImeAction ImeOptions { get; set; }
        public event EventHandler<EditorActionEventArgs> EditorAction;

        public void SetFilters(IInputFilter[] filters) => this.filters = filters;
        /// <summary>
        /// Padding is dropped in this stub, unlike Android, which sets the view's padding.
        /// </summary>
        public void SetPadding(int left, int top, int right, int bottom) { }

        internal void OnEditorAction(ImeAction action) => EditorAction?.Invoke(this, new EditorActionEventArgs(action));

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(ImeAction actionId) { ActionId = actionId; }
            public ImeAction ActionId { get; }
            public bool Handled { get; set; } = true;
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
    }

    public class CompoundButton : Button
    {
        public CompoundButton(Context context) : base(context) { }
        bool isChecked;
        public bool Checked { get => isChecked; set => isChecked = OnMainThread(value); }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
    }

    public class ToggleButton : CompoundButton
    {
        public ToggleButton(Context context) : base(context) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public int ImageResource { get; private set; }
        public void SetImageResource(int resId)
        {
            AppResources.File(resId);
            ImageResource = resId;
        }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
    }

    /// <summary>
    /// Only Long is defined here; Android's ToastLength also has Short, which is 0.
    /// </summary>
    public enum ToastLength { Long = 1 }

    public class Toast
    {
        readonly string text;
        Toast(string text) { this.text = text; }
        /// <summary>
        /// context and duration are ignored here, unlike Android, where duration sets how long the
        /// toast stays on screen.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        public void Show() => Device.Toast(text);
    }
}
