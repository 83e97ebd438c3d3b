using Xamarin.Forms;

namespace TrackIT.Renderers
{
    /// <summary>
    /// An entry drawn without the native underline by its Android renderer, which also reads the
    /// image size.
    /// </summary>
    public class ImageEntry : Entry
    {
        public int ImageWidth { get; set; }
        public int ImageHeight { get; set; }
    }
}
