/*
 * Reads the file name behind an Image's source; any other source kind, such as a stream or URI
 * source, gives null.
 */
using Xamarin.Forms;

namespace TrackIT.Extensions
{
    public class ImageExtention
    {
        public ImageExtention()
        {
        }

        public string GetImageUri(Image image)
        {
            if (image.Source is FileImageSource fileImageSource)
            {
                return fileImageSource.File;
            }
            else
                return null;
        }
    }
}
