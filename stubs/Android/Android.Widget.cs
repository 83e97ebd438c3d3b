// Stand-in for Android.Widget of Xamarin.Android (Mono.Android): the text views, layouts and
// number picker TrackIT.Droid's renderers use, as plain property bags, and Toast, which prints
// its text and records it in StandIn.AndroidState.Toasts.
using System;
using Android.Content;
using Android.Graphics;
using Android.Text.Method;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    public class TextView : View
    {
        public TextView(Context context) : base(context)
        {
        }

        public string Text { get; set; }

        public float TextSize { get; set; }

        public float LetterSpacing { get; set; }

        public GravityFlags Gravity { get; set; }

        public ImeAction ImeOptions { get; set; }

        public IMovementMethod MovementMethod { get; set; }

        public ITransformationMethod TransformationMethod { get; set; }

        /// <summary>The padding at the end, with the compound drawable there.</summary>
        public int TotalPaddingRight { get; }

        public void SetCompoundDrawablesRelativeWithIntrinsicBounds(int start, int top, int end, int bottom)
        {
        }

        public Typeface Typeface { get; private set; }

        public void SetTypeface(Typeface tf, TypefaceStyle style)
        {
            Typeface = tf;
        }

        public void SetHintTextColor(Color color)
        {
        }

        public void SetSingleLine(bool singleLine)
        {
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }
    }

    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1,
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public Orientation Orientation { get; set; }
    }

    public class NumberPicker : LinearLayout
    {
        public NumberPicker(Context context) : base(context)
        {
        }

        public int MinValue { get; set; }

        public int MaxValue { get; set; }

        public int Value { get; set; }

        public bool WrapSelectorWheel { get; set; }

        /// <summary>
        /// The labels are ignored, unlike Android, where the picker shows them in place of the
        /// numbers.
        /// </summary>
        public void SetDisplayedValues(string[] displayedValues)
        {
        }
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }

    public class Toast : Java.Lang.Object
    {
        private readonly string text;

        private Toast(string text)
        {
            this.text = text;
        }

        /// <summary>
        /// The context and duration are ignored.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        /// <summary>
        /// The text is recorded and printed rather than shown on screen as on Android.
        /// </summary>
        public void Show()
        {
            StandIn.AndroidState.Record(StandIn.AndroidState.ToastList, text);
            Console.WriteLine($"toast: {text}");
        }
    }
}
