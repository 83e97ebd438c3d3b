/*
 * Which side an image is placed on, left or right.
 */
namespace TrackIT.Renderers
{
    public enum ImageAlignment
    {
        Left,
        Right
    }
}
