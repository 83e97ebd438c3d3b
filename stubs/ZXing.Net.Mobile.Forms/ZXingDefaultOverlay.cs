// Stand-in for ZXing.Net.Mobile.Forms' default scanner overlay (the library is not served): a
// Grid laid over the scanner view; the app puts its own children in it.
using Xamarin.Forms;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingDefaultOverlay : Grid
    {
    }
}
