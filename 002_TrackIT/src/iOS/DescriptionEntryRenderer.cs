/*
 * Gives the custom description entry a white, borderless native text field on iOS.
 */
using TrackIT.Controls;
using TrackIT.iOS;
using UIKit;
using Xamarin.Forms;
using Xamarin.Forms.Platform.iOS;

[assembly: ExportRenderer(typeof(DescriptionEntry), typeof(DescriptionEntryRenderer))]
namespace TrackIT.iOS
{
    public class DescriptionEntryRenderer : EntryRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            // The native field may not exist during this call, so styling is applied only when it
            // is present.
            if (Control != null)
            {
                Control.BackgroundColor = UIColor.White;
                Control.BorderStyle = UITextBorderStyle.None;
            }
        }
    }
}
