using System;
using System.Threading.Tasks;
using TrackIT.Services.Response;

namespace TrackIT.Services.Request
{
    public interface IRequestService
    {
        /// <summary>
        /// Does a post http request with added security and error handling.
        /// </summary>
        /// <typeparam name="TResult">Result type to return</typeparam>
        /// <param name="reqParams">Supplied parameters.</param>
        /// <param name="uri">Request Uri.</param>
        /// <returns></returns>
        HttpResponse HttpRequestPostAsync<TResult>(System.Collections.Generic.Dictionary<string, object> reqParams, string uri);


        /// <summary>
        /// Gets a token and signs in the user; isOverride is passed as a string, not a bool.
        /// </summary>
        bool GetTokenAndLoginRequest(string userName, string password,string group,string isOverride);

        /// <summary>
        /// Does a post http request with added security and error handling.
        /// </summary>
        /// <typeparam name="TResult">Result type to return</typeparam>
        /// <param name="uri">Request Uri.</param>
        /// <param name="userName">User Name.</param>
        /// <param name="password">Pass.</param>
        /// <returns></returns>
        Task<HttpResponse> AnonymousRequestPostAsync<TResult>(string uri, string userName, string password);
    }
}
