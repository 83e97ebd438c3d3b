using System;
using TrackIT.Extensions;
using Xamarin.Essentials;
using System.Threading.Tasks;
using TrackIT.DependencyServices;
using Xamarin.Forms;

namespace TrackIT.Helpers
{
    /// <summary>
    /// Auth manager is a singleton class. To create its instance all the time it is defined as a static object for the class
    /// </summary>
    public sealed class AuthManager
    {
        /// <summary>
        /// Lazy singleton with no lock. Two threads reading Instance at once can each create an
        /// instance, but every instance holds no state of its own.
        /// </summary>
        private static AuthManager authInstance;
        private AuthManager()
        {
        }
        public static AuthManager Instance
        {
            get
            {
                return authInstance ?? (authInstance = new AuthManager());
            }
        }

        /// <summary>
        /// Get the logged in user token
        /// </summary>
        public string GetToken()
        {
            return GetSecureValue("Token");
        }

        /// <summary>
        /// Set the logged in user token
        /// </summary>
        public void SetToken(string token)
        {
            SetSecureValue("Token", token);
        }

        /// <summary>
        /// Get refersh token value
        /// </summary>
        /// <returns></returns>
        public string GetRefreshToken()
        {
            return GetSecureValue("RefreshToken");
        }

        /// <summary>
        /// Set Refresh token value
        /// </summary>
        /// <param name="token"></param>
        public void SetRefreshToken(string token)
        {
            SetSecureValue("RefreshToken", token);
        }

        /// <summary>
        /// Set the token expired in date and time
        /// </summary>
        /// <param name="dateTime"></param>
        public void SetTokenExpiryIn(DateTime dateTime)
        {

            PreferenceManager.SetPrefernce("ExpiryIn", dateTime);
        }

        /// <summary>
        /// check the token is expired or not 
        /// </summary>			
        /// <returns></returns>
        public bool IsTokenExpiryIn()
        {
            try
            {
                // A missing key gives Parse a null, which throws; the catch then reports "not
                // expired". The value is compared against local DateTime.Now, so it must be saved
                // in local time.
                var expiredInDateTime = DateTime.Parse(Preferences.Get("ExpiryIn", null));
                if (DateTime.Compare(DateTime.Now, expiredInDateTime) < 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                UtilLog.Instance.Write(ex);
                return false;
            }
        }
        public void SetUserName(string userName)
        {
            PreferenceManager.SetPrefernce("UserName", userName);
        }
        /// <summary>
        /// Set the logged in user password
        /// </summary>
        public void SetPassword(string password)
        {
            SetSecureValue("Password", password);
        }

        /// <summary>
        /// Get the loged in user name
        /// </summary>
        public string GetUserName()
        {
            return Preferences.Get("UserName", null);
        }

        /// <summary>
        /// Get the loged in user password
        /// </summary>
        public string GetPassword()
        {
            return GetSecureValue("Password");
        }

        /// <summary>
        /// Reads from SecureStorage first. A value still held in plain Preferences is moved into
        /// SecureStorage and then deleted from Preferences, so each key is migrated only once.
        /// </summary>
        private static string GetSecureValue(string key)
        {
            try
            {
                // Blocks on the async call. Calling this on the UI thread can stall it while the
                // platform keystore answers.
                var value = SecureStorage.GetAsync(key).GetAwaiter().GetResult();
                if (value == null && Preferences.ContainsKey(key))
                {
                    value = Preferences.Get(key, null);
                    if (value != null)
                        SecureStorage.SetAsync(key, value).GetAwaiter().GetResult();
                    Preferences.Remove(key);
                }
                return value;
            }
            catch (Exception ex)
            {
                UtilLog.Instance.Write(ex);
                // When secure storage fails, the caller falls back to the plain preference copy
                // that SetSecureValue writes in the same failure case.
                return Preferences.Get(key, null);
            }
        }

        /// <summary>
        /// A null value deletes the key. Any plain Preferences copy is always removed once the
        /// secure write succeeds, so a value never lives in both stores.
        /// </summary>
        private static void SetSecureValue(string key, string value)
        {
            try
            {
                if (value == null)
                    SecureStorage.Remove(key);
                else
                    SecureStorage.SetAsync(key, value).GetAwaiter().GetResult();
                Preferences.Remove(key);
            }
            catch (Exception ex)
            {
                UtilLog.Instance.Write(ex);
                // When secure storage fails, the value is kept in plain preferences so the session
                // survives.
                PreferenceManager.SetPrefernce(key, value);
            }
        }

        /// <summary>
        /// Get the login status
        /// </summary>
        public bool GetLoginIn()
        {
            // The status is stored as text ("True" or "False"); LogOut removes the key to end the
            // session.
            return Preferences.Get("IsLogin", string.Empty).ToLower() == "true";
        }

        /// <summary>
        /// Set the login status
        /// </summary>
        public void SetLoginIn(bool isLogin)
        {
            PreferenceManager.SetPrefernce("IsLogin", isLogin);
        }

        /// <summary>
        /// Set domain url
        /// </summary>
        public void SetDomainUrl(string domainUrl)
        {
            PreferenceManager.SetPrefernce("DomainUrl", domainUrl);
        }
        /// <summary>
        /// Get domain url
        /// </summary>
        public string GetDomainUrl()
        {
            // Appends the API path on every read, so the stored domain must not end with "/WebApi"
            // or a slash. An unset domain gives just "/WebApi".
            return Preferences.Get("DomainUrl", null) + "/WebApi";
        }

        /// <summary>
        /// To set the user group permission in preference
        /// </summary>
        /// <param name="group"></param>
        public void SetGroup(string group)
        {
            PreferenceManager.SetPrefernce("Group", group);
        }

        /// <summary>
        /// To get the user group permission from the preference
        /// </summary>
        /// <returns></returns>
        public string GetGroup()
        {
            return Preferences.Get("Group", null);
        }

        /// <summary>
        /// Set the logged in user full name in preference
        /// </summary>
        /// <param name="fullName"></param>
        public void SetFullName(string fullName)
        {
            PreferenceManager.SetPrefernce("FullName", fullName);
        }

        /// <summary>
        /// Get the logged in user full name from preference
        /// </summary>
        /// <returns></returns>
        public string GetFullName()
        {
            return Preferences.Get("FullName", null);
        }

        /// <summary>
        /// Set the logged in user email address in preference
        /// </summary>
        public void SetEmail(string email)
        {
            PreferenceManager.SetPrefernce("Email", email);
        }

        /// <summary>
        /// Get the logged in user email address from preference
        /// </summary>
        public string GetEmail()
        {
            return Preferences.Get("Email", null);
        }

        /// <summary>
        /// Set the logged in user phone number in preference
        /// </summary>
        public void SetPhone(string phone)
        {
            PreferenceManager.SetPrefernce("Phone", phone);
        }

        /// <summary>
        /// Sets the Web API version in the preference.
        /// </summary>		
        public void SetWebAPIVersion(string version)
        {
            PreferenceManager.SetPrefernce("WebAPIVersion", version);
        }

        /// <summary>
        /// Gets the Web API version from the preference.
        /// </summary>
        /// <returns>The web API version.</returns>				
        public string GetWebAPIVersion()
        {
            return Preferences.Get("WebAPIVersion", null);
        }

        /// <summary>
        /// To set the default checkbox selection(private checkbox) in resolution page
        /// </summary>
        public void SetIsDefaultPrivateNote(string defaultOption)
        {
            PreferenceManager.SetPrefernce("IsDefaultPrivateNote", defaultOption);
        }

        /// <summary>
        /// Get the logged in user phone number from preference
        /// </summary>
        public string GetPhone()
        {
            return Preferences.Get("Phone", null);
        }

        /// <summary>
        /// To get the login page status for application logout
        /// </summary>
        /// <returns></returns>
        public string GetLoginInPage()
        {
            return Preferences.Get("IsLoginPage", "");
        }

        /// <summary>
        /// to set the login page status from preferences for application logout
        /// </summary>
        public void SetLoginInPage(bool isLoginPage)
        {
            PreferenceManager.SetPrefernce("IsLoginPage", isLoginPage);
        }

        /// <summary>
        /// Sets the priority hierarchy in the preference.
        /// </summary>		
        public void SetPriorityHierarchy(string priorityHierarchy)
        {
            PreferenceManager.SetPrefernce("PriorityHierarchy", priorityHierarchy);
        }

        /// <summary>
        /// Gets the priority hierarchy from the preference.
        /// </summary>
        /// <returns>The Priority hierarchy.</returns>				
        public string GetPriorityHierarchy()
        {
            return Preferences.Get("PriorityHierarchy", string.Empty);
        }

        /// <summary>
        /// Set the sever language in the preference.
        /// </summary>
        /// <param name="serverLanguage"></param>
        public void SetLanguage(string serverLanguage)
        {
            PreferenceManager.SetPrefernce("ServerLanguage", serverLanguage);
        }

        /// <summary>
        /// Get the sever language from the preference.
        /// </summary>
        public string GetLanguage()
        {
            return Preferences.Get("ServerLanguage", "en");
        }

        /// <summary>
        /// Set the device id.
        /// </summary>
        /// <param name="deviceId"></param>
        public void SetDeviceId(string deviceId)
        {
            PreferenceManager.SetPrefernce("DeviceId", deviceId);
        }

        /// <summary>
        /// Get device id.
        /// </summary>
        public string GetDeviceId()
        {
            return Preferences.Get("DeviceId", null);
        }

        /// <summary>
        /// set is device register.
        /// </summary>		
        public void SetIsDeviceRegister(string deviceRegister)
        {
            PreferenceManager.SetPrefernce("IsDeviceRegister", deviceRegister);
        }

        /// <summary>
        /// get is device register.
        /// </summary>		
        public string GetIsDeviceRegister()
        {
            return Preferences.Get("IsDeviceRegister", null);
        }

        /// <summary>
        /// Gets the decimal precision used by the user if set.
        /// </summary>
        /// <returns>The decimal precision.</returns>
        public string GetDecimalPrecision()
        {
            return Preferences.Get("DecimalPrecision", null);
        }

        /// <summary>
        /// Sets the decimal precision used by the user if set.
        /// </summary>
        /// <param name="precision">Precision.</param>
        public void SetDecimalPrecision(string precision)
        {
            PreferenceManager.SetPrefernce("DecimalPrecision", precision);
        }

        /// <summary>
        /// Gets the required resolution note on closed.
        /// </summary>
        /// <returns>Returns true if a resolution note is required when closing a ticket.</returns>
        public bool GetIsResolutionRequiredOnClosed()
        {
            var isRequiredResolutionString = Preferences.Get("IsResolutionRequiredOnClose", null);

            if (!string.IsNullOrEmpty(isRequiredResolutionString))
            {
                // bool.Parse throws on any text other than "True" or "False" (case ignored), so
                // the setter must be given such a string.
                return bool.Parse(isRequiredResolutionString);
            }
            return false;
        }

        /// <summary>
        /// Sets the is resolution required on closed.
        /// </summary>
        /// <param name="isRequiredResolutionOnClose">If resolution required on close is enabled.</param>
        public void SetIsResolutionRequiredOnClosed(string isRequiredResolutionOnClose)
        {
            PreferenceManager.SetPrefernce("IsResolutionRequiredOnClose", isRequiredResolutionOnClose);
        }

        /// <summary>
        /// async void, so callers cannot await it, and errors after the first await are not seen by
        /// them. UserName, DomainUrl, DeviceId and the password are kept, so the login page can be
        /// prefilled.
        /// </summary>
        public async void LogOut()
        {
            try
            {
                Preferences.Remove("IsLogin");
                // Tokens are removed from both stores because GetSecureValue may have fallen back
                // to Preferences.
                Preferences.Remove("Token");
                Preferences.Remove("RefreshToken");
                SecureStorage.Remove("Token");
                SecureStorage.Remove("RefreshToken");
                Preferences.Remove("ExpiryIn");
                Preferences.Remove("FullName");
                Preferences.Remove("Email");
                Preferences.Remove("Phone");
                Preferences.Remove("Group");
                Preferences.Remove("DecimalPrecision");
                Preferences.Remove("IsResolutionRequiredOnClose");
                // Marks that the app is leaving through logout before the navigation below takes
                // place.
                SetLoginInPage(true);

                await Task.Run(async () =>
                {
                    // Navigation waits one second and is then sent to the main thread, because it
                    // touches UI. It is skipped if the app or its navigation service is not yet
                    // set up.
                    await Task.Delay(1000);
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        if (Application.Current is App app &&  app.pNavigationService !=null)
                              await app.pNavigationService.NavigateAsync("TrackIT:///LoginPage");
                    });
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
    }
}
