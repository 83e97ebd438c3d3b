/*
 * Contract for showing a message as either a long or a short alert.
 */
namespace TrackIT.DependencyServices
{
    public interface IMessage
    {
        void LongAlert(string message);
        void ShortAlert(string message);
    }
}
