// Stand-in for Rg.Plugins.Popup's PopupPage (the library is not served): a page shown over the
// app's pages through PopupNavigation. Written from the app's callers only.
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
    }
}
