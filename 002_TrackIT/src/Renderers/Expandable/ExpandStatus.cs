/*
 * Four states of an expandable view: two while it moves and two at rest.
 */
namespace TrackIT.Renderers.Expandable
{
    public enum ExpandStatus
    {
        Expanding,
        Expanded,
        Collapsing,
        Collapsed
    }
}
