/*
 * Contract for saving a byte array under a given file name and then opening it.
 */
namespace TrackIT.DependencyServices
{
    public interface IDownloader
    {
        void SaveandOpenFile(byte[] data, string fileName);
    }
}
