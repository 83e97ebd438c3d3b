/*
 * Holds the token endpoint's JSON reply, which GetTokenRequest copies into AuthManager.
 * JsonProperty maps keys with spaces or other spellings, such as "First Name" and "expires_in";
 * Phone has no attribute and is matched by its own name. The optional settings are strings that
 * stay null when their key is absent, and GetTokenRequest checks for that null before overwriting
 * stored values.
 */
using Newtonsoft.Json;

namespace TrackIT.Services.Response
{
    public class TokenResponse
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        /// <summary>
        /// Seconds of token life; GetTokenRequest adds them to the local time to get the expiry.
        /// </summary>
        [JsonProperty("expires_in")]
        public int ExpiresIn { get; set; }

        [JsonProperty("First Name")]
        public string FirstName { get; set; }

        [JsonProperty("Last Name")]
        public string LastName { get; set; }

        public string Phone { get; set; }
        [JsonProperty("EMail Address")]

        public string EMailAddress { get; set; }
        [JsonProperty("Alternate Phone")]
        public string AlternatePhone { get; set; }
        [JsonProperty("serverlanguage")]
        public string ServerLanguage { get; set; }
        [JsonProperty("PriorityHierarchy")]
        public string PriorityHierarchy { get; set; }

        [JsonProperty("IsDefaultPrivateNote")]
        public string IsDefaultPrivateNote { get; set; }

        [JsonProperty("Precision")]
        public string DecimalPrecision { get; set; }

        [JsonProperty("IsResolutionRequiredOnClose")]
        public string IsResolutionRequiredOnClose { get; set; }

    }
}
