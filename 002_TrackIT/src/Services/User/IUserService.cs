using System.Threading.Tasks;
using TrackIT.Models;

namespace TrackIT.Services.User
{
    public interface IUserService
    {
        /// <summary>
        /// Authenticates a user.
        /// </summary>
        /// <param name="userName">User name.</param>
        /// <param name="pass">Password.</param>
        /// <param name="group">TechGroup name.</param>
        bool Authenticate(string userName, string pass, string group,string isOverride);

        /// <summary>
        /// Takes the user name and password because it is called to list the groups that are then
        /// passed to Authenticate.
        /// </summary>
        Task<GroupRoot> GetGroupsAsync(string userName, string password);

        /// <summary>
        /// Ends the current session and returns whether it succeeded.
        /// </summary>
        bool Logout();
    }
}
