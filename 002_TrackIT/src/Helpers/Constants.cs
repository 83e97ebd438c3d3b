/*
 * Exposes two static read-only strings, "token" and "bearer", for other code.
 */
namespace TrackIT.Helpers
{
    public class Constants
    {
        public Constants()
        {
        }

        public static readonly string TOKEN_KEY = "token";

        public static readonly string BEARER_KEY = "bearer";
    }
}
