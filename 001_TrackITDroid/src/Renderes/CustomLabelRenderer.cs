/*
 * Copies the letter spacing of a CustomLabel onto the native Android text view each time the
 * renderer's element changes.
 */
using TrackIT.Renderers;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using Android.Content;

[assembly: ExportRenderer(typeof(CustomLabel), typeof(TrackIT.Droid.Renderes.CustomLabelRenderer))]
namespace TrackIT.Droid.Renderes
{
    public class CustomLabelRenderer : LabelRenderer
    {
        protected CustomLabel LetterSpacingLabel { get; private set; }

        public CustomLabelRenderer(Context context) : base(context)
        {
        }
        protected override void OnElementChanged(ElementChangedEventArgs<Label> e) {

            base.OnElementChanged(e);
            if (e.OldElement == null)
            {
                // The element is cast and cached only on first attach; later calls reuse the
                // cached label for the spacing value.
                this.LetterSpacingLabel = (CustomLabel)Element;
            }

            Control.LetterSpacing = LetterSpacingLabel.LetterSpacing;
        }
    }
}
