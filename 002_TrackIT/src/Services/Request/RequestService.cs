/*
 * Sends the app services' authenticated calls and keeps the session alive around them. The public
 * HttpRequestPostAsync checks connectivity and the login-page flag, then runs the Uri overload.
 * That overload checks token expiry, sends through the token overload, and on a 401 refreshes once
 * and resends. Token grants, password and refresh_token, go through GetTokenRequest, which writes
 * tokens, expiry and user settings into AuthManager, the state every other method reads. A lost
 * session ends with the server Logout call followed by AuthManager.LogOut, in that order. Work
 * blocks on .Result, so callers get plain values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using Plugin.DeviceInfo;
using Polly;
using Polly.Retry;
using TrackIT.DependencyServices;
using TrackIT.Extensions;
using TrackIT.Helpers;
using TrackIT.Services.Response;
using TrackIT.Validation;
using Xamarin.Essentials;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;

namespace TrackIT.Services.Request
{
    public class RequestService : IRequestService
    {
        private static readonly ILogger logger = DependencyService.Get<ILogManager>().GetLog();
        /// <summary>
        /// Camel-cases names, dictionary keys included, so a request key "PageSize" is sent as
        /// "pageSize"; null values are left out and enums are written as strings. These settings
        /// serve only outgoing JSON bodies; replies are read with JsonConvert defaults.
        /// </summary>
        private readonly JsonSerializerSettings _serializerSettings;

        Dictionary<int, System.Threading.CancellationTokenSource> runningTasks
            = new Dictionary<int, System.Threading.CancellationTokenSource>();
        public RequestService()
        {

            _serializerSettings = new JsonSerializerSettings
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver(),
                DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                NullValueHandling = NullValueHandling.Ignore,
            };
            _serializerSettings.Converters.Add(new StringEnumConverter());

        }

        /// <summary>
        /// Runs synchronously despite its name. It returns null without sending when the stored
        /// login-page flag, lower-cased, contains "true". An empty authUrl skips the request and
        /// returns a wrapper with no response message. On a failure status, Message and Code are
        /// filled from the error body, and exceptions are logged and rethrown as a plain Exception.
        /// </summary>
        public HttpResponse HttpRequestPostAsync<TResult>(Dictionary<string, object> reqParams, string authUrl)
        {
            HttpResponse objHttpResponseArgs = new HttpResponse();
            // Thrown outside the try block, so the localized connectivity message reaches the
            // caller unchanged instead of passing through the rethrow below.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                throw new Exception(LocalizedResources.Instance.GetString("CheckInternetConnectivity"));
            }
            else
            {
                try
                {
                    if (AuthManager.Instance.GetLoginInPage().ToLower().Contains("true"))
                    {
                        return null;
                    }
                    if (!string.IsNullOrEmpty(authUrl))
                    {
                        // Only this Uri's OriginalString is used later; the token overload appends
                        // it to the domain URL.
                        Uri uri = new Uri(authUrl);
                        objHttpResponseArgs = httpRequestPostAsync<TResult>(reqParams, uri).Result;
                        // The body is read for every reply so that a failure can be logged and
                        // parsed. HttpClient buffers the body by default, so callers can read
                        // Content again afterwards.
                        var resp = objHttpResponseArgs.httpResponseMessage.Content.ReadAsStringAsync().Result;
                        if (!objHttpResponseArgs.httpResponseMessage.IsSuccessStatusCode)
                        {
                            try
                            {
                                logger.Error(text: "web api error: " + resp);
                                // The error body may be a single object or an array; the converter
                                // turns both into a list and the first entry is kept. For example,
                                // [{"Code":"WebApi.Record.004","Message":"..."}] sets Code to
                                // WebApi.Record.004.
                                var respMessage = JsonConvert.DeserializeObject<List<HttpResponse>>(resp, new SingleOrMultiObjectJSONConverter<HttpResponse>()).FirstOrDefault();
                                objHttpResponseArgs.Message = respMessage.Message;
                                objHttpResponseArgs.Code = respMessage.Code;
                            }
                            catch (Exception)
                            {
                                // Fallback when the body is no error object: its text is the
                                // message, and a "login failed" message ends both the server and
                                // the local session.
                                objHttpResponseArgs.Message = resp;
                                if(objHttpResponseArgs.Message.ToLower().Contains("login failed"))
                                {
                                    Logout();
                                    AuthManager.Instance.LogOut();
                                }
                            }

                        }
                    }
                }
                catch (Exception ex)
                {
                    // Calling Result on a failed task throws an AggregateException that wraps the
                    // real error, which is why the message below is taken from InnerException
                    // first.
                    logger.Error(ex, "HttpRequestPostAsync", null, null);
                    // Rethrows the inner exception's message, or the exception's own when it has
                    // no inner one.
                    throw new Exception((ex.InnerException ?? ex).Message);
                }
                return objHttpResponseArgs;

            }
        }

        /// <summary>
        /// Wraps the token overload with session handling. An expired token is refreshed before
        /// sending, and a 401 gets one refresh and one resend. A failed refresh, a missing token, a
        /// null reply or a 404 returns null after logout.
        /// </summary>
        async Task<HttpResponse> httpRequestPostAsync<TResult>(Dictionary<string, object> reqParams, Uri url)
        {
            HttpResponse objHttpResponseArgs = new HttpResponse();
            HttpResponseMessage httpResponse = null;
            try
            {

                //Before making request call make sure token is not expired.
                //If not then use RefreshToken to fetch new Access Token
                if (AuthManager.Instance.GetLoginIn() && AuthManager.Instance.IsTokenExpiryIn() && !GetRefreshTokenRequest())
                {
                    // Reached only when logged in, the stored expiry has passed and the refresh
                    // failed; && skips the refresh call when either earlier test is false. The
                    // server logout is sent first, then local state is cleared.
                    logger.Trace(text: "Failed to fetch valid token. Logging out...", methodName: "httpRequestPostAsync", className: "RequestService");
                    Logout();
                    AuthManager.Instance.LogOut();
                    return null;
                }

                var token = AuthManager.Instance.GetToken();
                // Without a token there is no usable session, so only local state is cleared and
                // no server logout is sent.
                if (string.IsNullOrEmpty(token))
                {
                    AuthManager.Instance.LogOut();
                    return null;
                }
                httpResponse = await httpRequestPostAsync<TResult>(reqParams, token, url);

                // A missing reply or a 404 counts as a lost session: local state is cleared and
                // null is returned.
                if ((httpResponse == null) || (httpResponse.StatusCode == HttpStatusCode.NotFound))
                {
                    AuthManager.Instance.LogOut();
                    return null;
                }


                // The resend's reply replaces the first whatever its status, and a second 401 logs
                // out. If the refresh fails or leaves no token, the original 401 reply is returned
                // after logout.
                if (httpResponse.StatusCode == HttpStatusCode.Unauthorized)
                {
                    //When access token is expired then fetch it using Refresh Token
                    var isValidToken = GetRefreshTokenRequest();
                    // Read again after the refresh, because GetTokenRequest has just stored the
                    // new access token in AuthManager.
                    token = AuthManager.Instance.GetToken();
                    if ((!string.IsNullOrEmpty(token)) && (isValidToken))
                    {
                        httpResponse = await httpRequestPostAsync<TResult>(reqParams, token, url);
                        if ((httpResponse == null) || (httpResponse.StatusCode == HttpStatusCode.Unauthorized))
                        {
                            //In ideal  scenario; control will come here only if user has logged at same time from some other device
                            Logout();
                            AuthManager.Instance.LogOut();
                        }
                    }
                    else
                    {

                        Logout();
                        AuthManager.Instance.LogOut();
                    }

                }
                else if ((httpResponse.StatusCode == HttpStatusCode.InternalServerError) || (httpResponse.StatusCode == HttpStatusCode.ServiceUnavailable))
                {
                    // BeginInvokeOnMainThread queues the alert on the UI thread whatever thread
                    // this runs on. It is not awaited, so logout goes ahead at once.
                    logger.Error(text: "Error while making server call" + httpResponse.RequestMessage.ToString());
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                    {
                        Application.Current.MainPage.DisplayAlert(LocalizedResources.Instance.GetString("Alert"), "Track-It! server is not reachable or your session is expired. You need to login again.", LocalizedResources.Instance.GetString("OK"));
                    });
                    Logout();
                    AuthManager.Instance.LogOut();
                }

                // Every path that gets here returns the wrapper with the last reply, including
                // 401, 500 and 503 replies after logout, so callers must still check its status.
                objHttpResponseArgs.httpResponseMessage = httpResponse;
            }
            catch (Exception ex)
            {
                logger.Error(ex: ex, text: "");
                throw;
            }
            return objHttpResponseArgs;
        }

        /// <summary>
        /// Builds a password-grant form with the user group and the closeExistingSession flag,
        /// given as text such as "false". The device id is stored before the request so that later
        /// refresh requests send the same id. Returns false on an invalid grant; other errors are
        /// logged and rethrown.
        /// </summary>
        public bool GetTokenAndLoginRequest(string username, string password, string group, string isOverride = "false")
        {
            var retStatus = false;
            try
            {
                logger.LogStart();
                var form = new Dictionary<string, string>
                {
                    { "grant_type", "password" },
                    { "username", username },
                    { "password", password },
                    { "usergroupname",group},
                    { "closeExistingSession",isOverride}
                };

                var deviceId = CrossDeviceInfo.Current.Id;
                AuthManager.Instance.SetDeviceId(deviceId);
                retStatus = GetTokenRequest(form, deviceId, true);

            }
            catch (Exception ex)
            {
                logger.Error(ex: ex, text: "Error while fetching token request: ");
                throw;
            }
            finally
            {
                logger.LogEnd();
            }
            return retStatus;
        }

        /// <summary>
        /// Trades the stored refresh token for new tokens and always asks the server to close an
        /// existing session. Any exception, a SessionException included, is logged and swallowed
        /// after both logouts run, so callers see only true or false.
        /// </summary>
        public bool GetRefreshTokenRequest()
        {
            try
            {
                logger.LogStart();

                var form = new Dictionary<string, string>
                {
                    { "grant_type", "refresh_token" },
                    { "refresh_token", AuthManager.Instance.GetRefreshToken() },
                    { "closeExistingSession","true"}
                };

                var deviceId = AuthManager.Instance.GetDeviceId();
                return GetTokenRequest(form, deviceId);

            }
            catch (Exception ex)
            {
                Logout();
                AuthManager.Instance.LogOut();
                logger.Error(text: "Error while fetching refresh token:", ex: ex);
            }
            finally
            {
                logger.LogEnd();
            }
            return false;
        }

        /// <summary>
        /// Posts the form URL-encoded to the token endpoint with a DeviceId cookie and an
        /// App-Version header, using a fresh handler and client that are disposed afterwards. A 200
        /// stores the session in AuthManager and returns true. An error body with isAlreadyLoggedIn
        /// throws SessionException, invalid_grant returns false, and any other error throws with
        /// its text.
        /// </summary>
        public bool GetTokenRequest(Dictionary<string, string> form, string deviceId, bool isLogin = false)
        {
            try
            {
                logger.LogStart();
                Uri uri = new Uri(AuthManager.Instance.GetDomainUrl() + URLManager.Instance.TOKEN_REQUEST);
                var cookieContainer = new CookieContainer();
                using (var handler = new HttpClientHandler { CookieContainer = cookieContainer })
                using (var client = new HttpClient(handler) { BaseAddress = uri })
                {
                    cookieContainer.Add(uri, new Cookie("DeviceId", deviceId));
                    client.DefaultRequestHeaders.Add("App-Version", AppInfo.VersionString);
                    var httpResponse = client.PostAsync(AuthManager.Instance.GetDomainUrl() + URLManager.Instance.TOKEN_REQUEST, new FormUrlEncodedContent(form)).Result;
                    var responseData = httpResponse.Content.ReadAsStringAsync().Result;

                    if (httpResponse.StatusCode == HttpStatusCode.OK)
                    {
                        TokenResponse token = JsonConvert.DeserializeObject<TokenResponse>(responseData);

                        AuthManager.Instance.SetToken(token.AccessToken);
                        AuthManager.Instance.SetRefreshToken(token.RefreshToken);
                        // Expiry is the local time now plus expires_in seconds; with expires_in
                        // 3600, the token counts as expired one hour after this line.
                        AuthManager.Instance.SetTokenExpiryIn(DateTime.Now.AddSeconds(token.ExpiresIn));

                        AuthManager.Instance.SetFullName(token.FirstName + " " + token.LastName);
                        AuthManager.Instance.SetEmail(token.EMailAddress);
                        AuthManager.Instance.SetPhone(token.Phone);

                        if (token.IsDefaultPrivateNote != null)
                        {
                            AuthManager.Instance.SetIsDefaultPrivateNote(token.IsDefaultPrivateNote);
                        }

                        // Optional settings missing from the reply keep their stored value, except
                        // precision, which falls back to "4".
                        if (token.DecimalPrecision != null)
                        {
                            AuthManager.Instance.SetDecimalPrecision(token.DecimalPrecision);
                        }
                        else
                        {
                            AuthManager.Instance.SetDecimalPrecision("4");
                        }
                        if (token.IsResolutionRequiredOnClose != null)
                        {
                            AuthManager.Instance.SetIsResolutionRequiredOnClosed(token.IsResolutionRequiredOnClose);
                        }

                        // Any server language containing en-US, such as "en-US", is stored as
                        // "en"; other values are stored as sent.
                        if (token.ServerLanguage.Contains("en-US"))
                        {
                            AuthManager.Instance.SetLanguage("en");
                        }
                        else
                        {
                            AuthManager.Instance.SetLanguage(token.ServerLanguage);
                        }
                       
                        // Sets the login-page flag that HttpRequestPostAsync checks before it
                        // sends anything.
                        AuthManager.Instance.SetLoginInPage(false);
                        AuthManager.Instance.SetPriorityHierarchy(token.PriorityHierarchy);
                    }
                    else
                    {
                        #region WebApi Error
                        logger.Error(text: "webapi error: " + responseData);
                        // The error body is read as a flat map with "error" and
                        // "error_description" keys. If it deserializes to null, the raw text
                        // becomes the exception message.
                        Dictionary<string, string> objWebApiError = JsonConvert.DeserializeObject<Dictionary<string, string>>(responseData);
                        if ((objWebApiError != null))
                        {
                            if (objWebApiError["error"].Contains("isAlreadyLoggedIn"))
                            {
                                throw new SessionException(objWebApiError["error_description"]);
                            }
                            else if (objWebApiError["error"].Contains("invalid_grant"))
                            {
                                // During a login attempt while the stored session still counts as
                                // logged in, false is returned without ending that session;
                                // otherwise both logouts run first.
                                if (isLogin && AuthManager.Instance.GetLoginIn()) return false;
                                Logout();
                                AuthManager.Instance.LogOut();
                                return false;
                            }
                            else { throw new Exception(objWebApiError["error"]); }
                        }
                        else { throw new Exception(responseData); }
                        #endregion
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Error while fetching token request");
                throw;
            }
            finally
            {
                logger.LogEnd();
            }
            return true;

        }


        /// <summary>
        /// Sends a POST with a JSON body when reqParams is given, otherwise a GET. Exceptions, such
        /// as a network failure, are logged and reach the caller; a null response is a lost
        /// session.
        /// </summary>
        async Task<HttpResponseMessage> httpRequestPostAsync<TResult>(Dictionary<string, object> reqParams, string token, Uri authUri)
        {
            HttpResponseMessage httpResponse = null;
            // A new client for each call, disposed in finally after the reply is returned; the
            // default buffering keeps the reply's Content readable after that.
            HttpClient httpClient = new HttpClient();
            try
            {
                logger.LogStart();
                logger.Trace(text: String.Format("URL:{0}", authUri));

                // Each request carries the bearer token and the App-Version header.
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(Constants.BEARER_KEY, token);
                httpClient.DefaultRequestHeaders.Add("App-Version", AppInfo.VersionString);
                if (reqParams != null)
                {

                    //Converting object into JSON string content
                    string requestJSON = await Task.Run(() => JsonConvert.SerializeObject(reqParams, _serializerSettings));
                    // The URL is the domain from AuthManager followed by the Uri's original text.
                    // POSTs are sent once, with no retry.
                    httpResponse = httpClient.PostAsync(AuthManager.Instance.GetDomainUrl() + authUri.OriginalString, new StringContent(requestJSON, Encoding.UTF8, "application/json")).Result;

                }
                else
                {
                    // GETs are retried 3 times, 2 seconds apart, and only on HttpRequestException.
                    // A GET that fails 4 times in a row waits about 6 seconds in total, then
                    // rethrows. Error statuses such as 500 are replies, not exceptions, so they
                    // are not retried.
                    var retryPolicy = Policy
                      .Handle<HttpRequestException>()
                      .WaitAndRetry(3, attempt => TimeSpan.FromSeconds(2));

                    httpResponse = retryPolicy.Execute(() => httpClient.GetAsync(AuthManager.Instance.GetDomainUrl() + authUri.OriginalString).GetAwaiter().GetResult());

                }

                return httpResponse;

            }
            catch (Exception ex)
            {
                logger.Error(ex: ex);
                throw;
            }
            finally
            {
                httpClient.Dispose();
                logger.LogEnd();
            }
        }

        /// <summary>
        /// Sends the user name and password as JSON with no bearer token and no connectivity or
        /// token checks, for calls made before login. On a failure status, Message and Code come
        /// from the error body. There is no text fallback here, so a body that is not JSON makes
        /// parsing throw, and that exception is logged and rethrown.
        /// </summary>
        public async Task<HttpResponse> AnonymousRequestPostAsync<TResult>(string authUrl, string userName, string password)
        {
            HttpResponse objHttpResponseArgs = new HttpResponse();
            HttpResponseMessage httpResponse = null;

            using (HttpClient client = new HttpClient())
            {
                try
                {
                    logger.LogStart();
                    logger.Trace(text: "URL:" + authUrl + ", userName:" + userName);
                    // The camel-case settings turn these keys into "userName" and "password" in
                    // the JSON body.
                    var form = new Dictionary<string, string>
                    {
                        { "UserName",userName},
                        { "Password", password }
                    };

                    //Converting object into JSON string content
                    string requestJSON = await Task.Run(() => JsonConvert.SerializeObject(form, _serializerSettings));
                    client.DefaultRequestHeaders.Add("App-Version", AppInfo.VersionString);
                    httpResponse = await client.PostAsync(AuthManager.Instance.GetDomainUrl() + authUrl, new StringContent(requestJSON, Encoding.UTF8, "application/json"));
                    var resp = httpResponse.Content.ReadAsStringAsync().Result;

                    objHttpResponseArgs.httpResponseMessage = httpResponse;

                    if (!httpResponse.IsSuccessStatusCode)
                    {
                        logger.Error(text: "webapi error: " + resp);
                        var respMessage = JsonConvert.DeserializeObject<List<HttpResponse>>(resp, new SingleOrMultiObjectJSONConverter<HttpResponse>()).FirstOrDefault();
                        objHttpResponseArgs.Message = respMessage.Message;
                        objHttpResponseArgs.Code = respMessage.Code;

                    }
                    return objHttpResponseArgs;
                }
                catch (Exception ex)
                {
                    logger.Error(ex: ex, text: "Exception while making AnonymousRequest");
                    throw;
                }
                finally
                {
                    logger.LogEnd();
                }
            }
        }

        /// <summary>
        /// Sends a GET to the server logout URL without a bearer token, retried like other GETs.
        /// Errors are only logged, never thrown, so the AuthManager.LogOut call that follows each
        /// use still runs.
        /// </summary>
        void Logout()
        {
            try
            {
                logger.LogStart();
                using (HttpClient client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Add("App-Version", AppInfo.VersionString);
                    var retryPolicy = Policy.Handle<HttpRequestException>()
                        .WaitAndRetry(3, attempt => TimeSpan.FromSeconds(2));

                    HttpResponseMessage httpResponse = retryPolicy.Execute(() => client.GetAsync(AuthManager.Instance.GetDomainUrl() + URLManager.Instance.LOGOUT).GetAwaiter().GetResult());
                    if (httpResponse.IsSuccessStatusCode)
                    {
                        _ = httpResponse.Content.ReadAsStringAsync().Result;
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex: ex);
            }
            finally
            {
                logger.LogEnd();
            }

        }

    }
}
