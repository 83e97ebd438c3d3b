/*
 * Contract for reading the current culture and for applying a locale.
 */
namespace TrackIT.DependencyServices
{
    public interface ILocalize
    {
        System.Globalization.CultureInfo GetCurrentCultureInfo();
        void SetLocale();
    }
}
