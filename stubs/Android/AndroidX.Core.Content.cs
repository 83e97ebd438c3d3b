// Stand-in for AndroidX.Core.Content.ContextCompat (Xamarin.AndroidX.Core): a drawable resource
// comes back as a blank bitmap; no Android resources are compiled here.
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static Drawable GetDrawable(Context context, int id) => new BitmapDrawable(context.Resources, new Bitmap(1, 1));
    }
}
