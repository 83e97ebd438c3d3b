/*
 * Routing effect resolved to the platform effect registered under the id below, carrying an
 * EntryText property.
 */
using Xamarin.Forms;

namespace TrackIT.Effects
{
    public class ShowHidePassEffect : RoutingEffect
    {
        public ShowHidePassEffect() : base("Xamarin.ShowHidePassEffect")
        {
        }
        public string EntryText { get; set; }
    }
}
