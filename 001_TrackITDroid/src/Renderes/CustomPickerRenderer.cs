/*
 * Registered for every Forms Picker. For an element with an Image name set, it adds a bordered
 * background with that image on the right, a bundled font and single-line text, and shows its own
 * dialog with a NumberPicker wheel on tap. A tap builds the wheel from the picker's items, marks
 * the element focused and opens the dialog. Ok writes the wheel's position back as SelectedIndex
 * and shows that item's text, while Cancel and dismissal clear focus. The image is found by name
 * as a field of the generated drawable resource class.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using TrackIT.Droid.Renderes;
using TrackIT.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AndroidX.Core.Content;
using System.Linq;

[assembly: ExportRenderer(typeof(Picker), typeof(CustomPickerRenderer))]

namespace TrackIT.Droid.Renderes
{
    public class CustomPickerRenderer : PickerRenderer
    {
        private CustomPicker element;
        private Typeface typeface;
        AlertDialog _dialog = null;

        IElementController ElementController => Element as IElementController;

        public CustomPickerRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);

            // Setup runs only on first attach with a new element, so the click handler is added
            // once.
            if (e.NewElement == null || e.OldElement != null)
            {
                return;
            }
            element = (CustomPicker)Element;
            // Without an image name, the control keeps its stock look and stock tap behaviour.
            if (Control != null && Element != null && !String.IsNullOrEmpty(element.Image))
            {
                Control.Background = AddPickerStyles(element.Image);
                Control.SetHintTextColor(Android.Graphics.Color.LightGray);            
                Control.Gravity = GravityFlags.Left;

                typeface = Android.Graphics.Typeface.CreateFromAsset(Context.Assets, "librefranklin-regular.ttf");
                Control.SetTypeface(typeface, Android.Graphics.TypefaceStyle.Normal);
                // A plain float TextSize is in scaled pixels, so 14 follows the user's font-size
                // setting.
                Control.TextSize = 14f;
                Control.SetSingleLine(true);
                Control.Click += Control_Click;
            }
        }

        protected override void Dispose(bool disposing)
        {
            Control.Click -= Control_Click;    

            base.Dispose(disposing);
        }

        void Control_Click(object sender, EventArgs e)
        {
            var model = Element;

            // A new wheel is made on every tap, so it always starts from the current
            // SelectedIndex.
            var picker = new NumberPicker (Context);

            if(model.Items is { } && model.Items.Any())
            {     
                // The bounds run from 0 to Count - 1 so wheel values map straight to item indexes;
                // three items give the range 0..2.
                picker.MaxValue = model.Items.Count() - 1;
                picker.MinValue = 0;
                picker.SetDisplayedValues(model.Items.ToArray());
                // The wheel stops at the first and last items instead of looping around.
                picker.WrapSelectorWheel = false;
                // Blocking descendants keeps the wheel's inner text field from taking focus and
                // raising a keyboard.
                picker.DescendantFocusability = DescendantFocusability.BlockDescendants;
                picker.Value = model.SelectedIndex;
                picker.Visibility = ViewStates.Visible;
            }

            var layout = new LinearLayout(Context)
            {
                Orientation = Android.Widget.Orientation.Vertical,
        };

            layout.Visibility = ViewStates.Visible;

            layout.AddView(picker);

            // The element is marked focused before the dialog shows, so Forms sees the picker as
            // focused while the dialog is open.
            ElementController.SetValueFromRenderer(VisualElement.IsFocusedProperty, true);

            var builder = new AlertDialog.Builder (Context);
            builder.SetView (layout);
            builder.SetTitle(model.Title ?? "" );
            builder.SetNegativeButton ("Cancel", (s, a) => {
                ElementController.SetValueFromRenderer(VisualElement.IsFocusedProperty, false);
                Control?.ClearFocus();
                _dialog = null;
            });
            builder.SetPositiveButton ("Ok", (s, a) => {
                // SetValueFromRenderer updates the Forms property from the native side, so the
                // wheel's position becomes SelectedIndex.
                ElementController.SetValueFromRenderer(Picker.SelectedIndexProperty, picker.Value);

                if(Element != null)
                {
                    // The native text is set straight from the items; an empty list or an index of
                    // -1 (no selection) leaves the text unchanged.
                    if(model.Items.Count > 0 && Element.SelectedIndex >= 0)
                       Control.Text = model.Items[Element.SelectedIndex];

                    ElementController.SetValueFromRenderer(VisualElement.IsFocusedProperty, false);
                    Control?.ClearFocus();
                }
                _dialog = null;
            });

            _dialog = builder.Create ();
            // Back presses and taps outside the dialog skip both buttons, so focus is also cleared
            // whenever the dialog is dismissed.
            _dialog.DismissEvent += (ssender, args) => {
                ElementController?.SetValueFromRenderer(VisualElement.IsFocusedProperty, false);
            };
            _dialog.Show ();
        }

        /// <summary>
        /// Layer 0 is a white stroked rectangle that draws the border, and layer 1 is the image.
        /// With zero inset, the border spans the whole control.
        /// </summary>
        public LayerDrawable AddPickerStyles(string imagePath)
        {
            var drawable = new ShapeDrawable();
            drawable.Paint.Color = global::Android.Graphics.Color.White;
            drawable.SetPadding(0, 0, 0, 0);
            drawable.Paint.SetStyle(Paint.Style.Stroke);

            Drawable[] layers = { drawable, GetDrawable(imagePath) };
            var layerDrawable = new LayerDrawable(layers);

            layerDrawable.SetLayerInset(0, 0, 0, 0, 0);

            return layerDrawable;
        }
 
        /// <summary>
        /// Looks up imagePath as a field name on Resource.Drawable by reflection, so an image named
        /// arrow reads Resource.Drawable.arrow. The resource must be a bitmap, and the copy is
        /// right-aligned so it sits at the control's right edge.
        /// </summary>
        private BitmapDrawable GetDrawable(string imagePath)
        {
            var resourceID = (int)typeof(Resource.Drawable).GetField(imagePath).GetValue(null);

            var drawable = ContextCompat.GetDrawable(Context, resourceID);

            var bitmap = ((BitmapDrawable)drawable).Bitmap;

            BitmapDrawable drawableResult = new BitmapDrawable(Resources, bitmap);
            drawableResult.Gravity = GravityFlags.Right;

            return drawableResult;
        }
    }
}
