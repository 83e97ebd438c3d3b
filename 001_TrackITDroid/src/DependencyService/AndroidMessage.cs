using Android.Widget;
using Xamarin.Forms;

[assembly: Dependency(typeof(TrackIT.Droid.DependencyService.AndroidMessage))]
namespace TrackIT.Droid.DependencyService
{
    /// <summary>
    /// Shows the message as a toast, which needs no page and goes away by itself.
    /// </summary>
    public class AndroidMessage : TrackIT.DependencyServices.IMessage
    {
        public void LongAlert(string message)
        {
            Toast.MakeText(Android.App.Application.Context, message, ToastLength.Long).Show();
        }

        public void ShortAlert(string message)
        {
            Toast.MakeText(Android.App.Application.Context, message, ToastLength.Short).Show();
        }
    }
}
