/*
 * Declares a settable flag saying whether a back button is hidden.
 */
namespace TrackIT.DependencyServices
{
    public interface ICanHideBackButton
    {
        bool HideBackButton { get; set; }
    }
}
