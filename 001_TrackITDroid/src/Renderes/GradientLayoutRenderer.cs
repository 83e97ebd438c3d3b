/*
 * Paints a left-to-right colour gradient behind a GradientLayout's children. OnElementChanged
 * copies the start and end colours from the element once. DispatchDraw then fills the whole canvas
 * with a linear gradient across the view's width before the base class draws the children.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using TrackIT.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(GradientLayout), typeof(TrackIT.Droid.Renderes.GradientLayoutRenderer))]
namespace TrackIT.Droid.Renderes
{
    public class GradientLayoutRenderer : VisualElementRenderer<StackLayout>
    {
        private Xamarin.Forms.Color StartColor { get; set; }
        private Xamarin.Forms.Color EndColor { get; set; }


        protected override void DispatchDraw(Canvas canvas)
        {
            // The gradient runs horizontally from x 0 to Width at a fixed y of 0; Mirror tiling
            // only matters outside that span.
            LinearGradient gradient = new LinearGradient(0, 0, Width, 0,
                                                         StartColor.ToAndroid(),
                                                         EndColor.ToAndroid(),
                                                         Shader.TileMode.Mirror);
            // Dithering softens the banding between the two colours.
            Paint paint = new Paint()
            {
                Dither = true,
            };
            paint.SetShader(gradient);
            canvas.DrawPaint(paint);
            base.DispatchDraw(canvas);
        }
        protected override void OnElementChanged(ElementChangedEventArgs<StackLayout> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement != null || Element == null)
            {
                return;
            }

            try
            {
                // If the element is not a GradientLayout, the cast gives null, the exception is
                // caught, and both colours keep their defaults.
                var xFormsElement = e.NewElement as GradientLayout;

                StartColor = xFormsElement.StartColor;
                EndColor = xFormsElement.EndColor;
                
            }
            catch (Exception)
            {
                
            }
        }
    }
}
