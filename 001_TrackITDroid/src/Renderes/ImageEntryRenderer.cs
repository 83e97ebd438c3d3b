/*
 * Removes the native background, and with it the underline, from ImageEntry text fields on first
 * attach, and keeps the element for later use. GetDrawable looks up a drawable by field name on
 * the generated resource class. It returns a bitmap copy scaled to twice the element's ImageWidth
 * and ImageHeight.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using TrackIT.Droid.Renderes;
using TrackIT.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AndroidX.Core.Content;

[assembly: ExportRenderer(typeof(ImageEntry), typeof(ImageEntryRenderer))]

namespace TrackIT.Droid.Renderes
{
    public class ImageEntryRenderer : EntryRenderer
    {
        private ImageEntry element;

        public ImageEntryRenderer(Context context) : base(context)
        {
        }
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement != null || e.NewElement == null)
            {
                return;
            }
            element = (ImageEntry)Element;

            Control.Background = null;
        }

        private BitmapDrawable GetDrawable(string imageEntryImage)
        {
            var resourceID = (int)typeof(Resource.Drawable).GetField(imageEntryImage).GetValue(null);

            var drawable = ContextCompat.GetDrawable(Context, resourceID);

            var bitmap = ((BitmapDrawable)drawable).Bitmap;

            // Doubling turns an ImageWidth of 20 and an ImageHeight of 10 into a 40 by 20 bitmap;
            // filtering is on to smooth the resize.
            return new BitmapDrawable(Resources, Bitmap.CreateScaledBitmap(bitmap, element.ImageWidth * 2, element.ImageHeight * 2, true));
        }
    }
  
}
