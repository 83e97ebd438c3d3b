/*
 * Gives the shared CustomEditor a borderless, margin-free Android text box with a bundled font,
 * its own vertical scrollbar and text scrolling, and lets it scroll inside a scrolling parent. The
 * native control is styled once, when the renderer first attaches. It also gets a
 * DroidTouchListener, which stops the parent from taking over touches while a finger is down, so
 * drags move the text and not the surrounding page.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using TrackIT.Droid.Renderers;
using TrackIT.Renderers;
using Java.Lang;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using IOnTouchListener = Android.Views.View.IOnTouchListener;

[assembly: ExportRenderer(typeof(CustomEditor), typeof(CustomEditorRenderer))]

namespace TrackIT.Droid.Renderers
{
    public class CustomEditorRenderer : EditorRenderer
    {
        public CustomEditorRenderer(Context context) : base(context)
        {
        }

        public static void Init()
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);

            // Styling runs only on first attach, when there is no old element.
            if (e.OldElement == null)
            {
                // Clearing the background also removes the platform's underline and the padding
                // that comes with it.
                Control.Background = null;

                ViewGroup.MarginLayoutParams lp = new ViewGroup.MarginLayoutParams(Control.LayoutParameters);

                lp.SetMargins(0, 0, 0, 0);
                // The same zero-margin parameters go on both the renderer view and the native
                // control, so neither adds a gap.
                this.LayoutParameters = lp;
                Control.LayoutParameters = lp;
                Control.SetPadding(0, 0, 0, 0);

                // NoExtractUi stops the keyboard from swapping in its full-screen editing view in
                // landscape; the flag is cast because the property is typed as ImeAction.
                Control.ImeOptions = (ImeAction)ImeFlags.NoExtractUi;

                Typeface typeface = Typeface.CreateFromAsset(Context.Assets, "librefranklin-regular.ttf");

                Control.SetTypeface(typeface, TypefaceStyle.Normal);

                Control.OverScrollMode = OverScrollMode.Always;
                Control.ScrollBarStyle = ScrollbarStyles.InsideInset;
                Control.SetOnTouchListener(new DroidTouchListener());
                Control.VerticalScrollBarEnabled = true;

                // ScrollingMovementMethod lets the text scroll within the view once it grows
                // taller than the view's height.
                Control.MovementMethod = Android.Text.Method.ScrollingMovementMethod.Instance;
                Control.ScrollBarStyle = ScrollbarStyles.InsideInset;
                // An empty attribute array yields a TypedArray that InitializeScrollbars can read,
                // so scrollbars appear on a control built in code; it is recycled right after use.
                TypedArray a = Control.Context.Theme.ObtainStyledAttributes(new int[0]);

                InitializeScrollbars(a);
                a.Recycle();
            }
        }
    }

    public class DroidTouchListener : Java.Lang.Object, IOnTouchListener
    {
       
        /// <summary>
        /// Returning false leaves the event to the control, so typing and cursor moves still work;
        /// the listener only changes whether the parent may intercept.
        /// </summary>
        public bool OnTouch(global::Android.Views.View v, MotionEvent e)
        {
            v.Parent?.RequestDisallowInterceptTouchEvent(true);
            // Touch goes back to the parent only when the low bit is set, which holds for Up (1)
            // and Cancel (3); Down (0) and Move (2) keep the parent blocked.
            if ((e.Action & MotionEventActions.Up) != 0 && (e.ActionMasked & MotionEventActions.Up) != 0)
            {
                v.Parent?.RequestDisallowInterceptTouchEvent(false);
            }
            return false;
        }
    }
}
