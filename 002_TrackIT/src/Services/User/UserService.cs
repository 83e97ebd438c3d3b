/*
 * Signs the user in and out and fetches the groups a user can choose before login, passing all
 * HTTP work to RequestService.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using TrackIT.Helpers;
using TrackIT.Models;
using TrackIT.Services.Request;
using TrackIT.Services.Response;
using TrackIT.Validation;

namespace TrackIT.Services.User
{
    public class UserService : IUserService
    {

        readonly IRequestService _requestService;
        public UserService(IRequestService requestService)
        {
            _requestService = requestService;
        }   
        
        /// <summary>
        /// Returns the result of the password grant: true on success, false on an invalid grant.
        /// SessionException and other errors propagate.
        /// </summary>
        public bool Authenticate(string userName, string pass, string group, string isOverride )
        {
            return _requestService.GetTokenAndLoginRequest(userName, pass, group, isOverride);
        }

        /// <summary>
        /// Uses the anonymous request because no token exists before login. Error code
        /// WebApi.Base.006 becomes a localized message; any other failure carries the server's
        /// message in a CustomException.
        /// </summary>
        public async Task<GroupRoot> GetGroupsAsync(string userName,string password)
        {
            var httpResp = await _requestService.AnonymousRequestPostAsync<Group>(URLManager.Instance.GET_GROUPS, userName, password);

            if (httpResp.httpResponseMessage.IsSuccessStatusCode)
            {
                var response = httpResp.httpResponseMessage.Content.ReadAsStringAsync().Result;
                return JsonConvert.DeserializeObject<GroupRoot>(response);
            }
            else if (!string.IsNullOrEmpty(httpResp.Code) && httpResp.Code.Contains("WebApi.Base.006"))
            {
                throw new CustomException(LocalizedResources.Instance.GetString("AdministrativeTask"), null);
            }
            else
            {
                throw new CustomException(httpResp.Message, null);
            }
        }

        /// <summary>
        /// Goes through the authenticated path, so its expiry check and 401 refresh rules apply to
        /// logout as well. Returns true on success and otherwise throws with the server message.
        /// </summary>
        public bool Logout()
        {
            var httpResp = _requestService.HttpRequestPostAsync<string>(null,URLManager.Instance.LOGOUT);

            if (httpResp.httpResponseMessage.IsSuccessStatusCode)
            {
                _ = httpResp.httpResponseMessage.Content.ReadAsStringAsync().Result;
                return true;
            }
            else
            {
                throw new Exception(httpResp.Message);
            }
        }
    }
}
