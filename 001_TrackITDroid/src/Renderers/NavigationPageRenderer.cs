/*
 * Empty class with only a parameterless constructor; it holds no state and does no rendering work.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace TrackIT.Droid.Renderers
{
    public class NavigationPageRenderer
    {
        public NavigationPageRenderer()
        {
        }
    }
}
