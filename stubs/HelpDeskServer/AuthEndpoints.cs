// Stands in for the help-desk server's web API: the version probe, sign-in (groups and token),
// sign-out and the signed-in technician's permissions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace HelpDeskServer
{
    public static class AuthEndpoints
    {
        public static void Map(WebApplication app, RouteGroupBuilder api)
        {
            // DomainUrlPageViewModel.CheckWebUrl asks for this page under the domain (no token)
            // and keeps the TI-WebApi-Version header.
            app.MapGet("/webapi/swagger/ui/index", (HttpContext http, Settings settings) =>
            {
                http.Response.Headers["TI-WebApi-Version"] = settings.WebApiVersion;
                return Results.Content("<html><body>Help-desk web API</body></html>", "text/html");
            });
            app.MapPost("/WebApi/token", Token).AddEndpointFilter(Api.OneAtATime);
            app.MapPost("/WebApi/groups", Groups).AddEndpointFilter(Api.OneAtATime);
            api.MapGet("/technicians/logout", (HttpContext http, Store store) =>
            {
                EndSession(store, Api.SessionOf(http));
                return Results.Json("Logged out.");
            });
            api.MapGet("/permissions", (Store store) => Results.Json(new { store.Permissions }));
        }

        /// <summary>
        /// The groups the user may sign in with: none when the name or password is wrong (the
        /// client then shows its InValidUserMessage). While the server is busy with an
        /// administrative task it answers WebApi.Base.006, which UserService.GetGroupsAsync turns
        /// into the AdministrativeTask text.
        /// </summary>
        private static async Task<IResult> Groups(HttpContext http, Store store)
        {
            var body = await Api.Body(http.Request);
            if (store.Options.AdministrativeTask)
            {
                return Api.Error("The server is busy with an administrative task. Try again later.", "WebApi.Base.006");
            }
            var user = store.Technician((string)body["userName"]);
            var groups = user != null && user.Password == (string)body["password"]
                ? store.Groups.Where(g => user.Groups.Contains(g.Sequence))
                : Enumerable.Empty<Group>();
            return Results.Json(new
            {
                Groups = groups.Select(g => new
                {
                    g.Sequence,
                    LastModified = DateTime.UtcNow.Date,
                    LastUser = "admin",
                    g.Code,
                    CustomPermissions = 0,
                    InActive = false,
                    IdleTimeout = 0,
                }),
            });
        }

        /// <summary>
        /// The OAuth-style token grant (form body, DeviceId cookie). Answers exactly 200 with the
        /// tokens and the technician's profile, or 400 with {"error","error_description"}, the
        /// dictionary RequestService.GetTokenRequest reads: invalid_grant for a wrong password,
        /// group or refresh token; isAlreadyLoggedIn while another device holds the user's
        /// session and closeExistingSession is not "true".
        /// </summary>
        private static async Task<IResult> Token(HttpContext http, Store store, Settings settings)
        {
            var form = await http.Request.ReadFormAsync();
            var deviceId = http.Request.Cookies["DeviceId"] ?? "";
            Session session;
            switch (form["grant_type"].ToString())
            {
                case "password":
                    var user = store.Technician(form["username"].ToString());
                    var group = store.Groups.FirstOrDefault(g => string.Equals(g.Code, form["usergroupname"], StringComparison.OrdinalIgnoreCase));
                    if (user == null || user.Password != form["password"] || group == null || !user.Groups.Contains(group.Sequence))
                    {
                        return TokenError("invalid_grant", "The user name, password or group is incorrect.");
                    }
                    var held = store.Sessions.FirstOrDefault(s => s.UserName == user.UserName);
                    if (held != null && held.DeviceId != deviceId && !string.Equals(form["closeExistingSession"], "true", StringComparison.OrdinalIgnoreCase))
                    {
                        return TokenError("isAlreadyLoggedIn", $"<p>The user <b>{user.UserName}</b> is already logged in on another device.</p><p>Do you want to close that session and log in here?</p>");
                    }
                    if (held != null)
                    {
                        EndSession(store, held);
                    }
                    session = new Session { UserName = user.UserName, Group = group.Sequence, DeviceId = deviceId };
                    store.Sessions.Add(session);
                    break;
                case "refresh_token":
                    session = store.Sessions.FirstOrDefault(s => s.RefreshToken == form["refresh_token"]);
                    if (session == null)
                    {
                        return TokenError("invalid_grant", "The refresh token is invalid or its session has ended.");
                    }
                    break;
                default:
                    return TokenError("unsupported_grant_type", "Only the password and refresh_token grants are served.");
            }
            session.AccessToken = NewToken();
            session.RefreshToken = NewToken();
            session.Expires = DateTime.UtcNow.AddSeconds(settings.TokenLifetimeSeconds);
            var technician = store.Technician(session.UserName);
            return Results.Json(new Dictionary<string, object>
            {
                ["access_token"] = session.AccessToken,
                ["token_type"] = "bearer",
                ["expires_in"] = settings.TokenLifetimeSeconds,
                ["refresh_token"] = session.RefreshToken,
                ["First Name"] = technician.FirstName,
                ["Last Name"] = technician.LastName,
                ["Phone"] = technician.Phone ?? "",
                ["EMail Address"] = technician.Email ?? "",
                ["Alternate Phone"] = technician.AlternatePhone ?? "",
                ["serverlanguage"] = technician.Language ?? "en-US",
                ["PriorityHierarchy"] = string.Join(",", store.Options.PriorityHierarchy),
                ["IsDefaultPrivateNote"] = technician.IsDefaultPrivateNote.ToString(),
                ["Precision"] = store.Options.Precision.ToString(),
                ["IsResolutionRequiredOnClose"] = store.Options.IsResolutionRequiredOnClose.ToString(),
            });
        }

        /// <summary>
        /// Ends a session: its tokens stop working and the records its user locked are freed.
        /// </summary>
        public static void EndSession(Store store, Session session)
        {
            store.Sessions.Remove(session);
            store.Locks.RemoveAll(l => l.UserName == session.UserName);
        }

        private static IResult TokenError(string error, string description)
        {
            return Results.Json(new Dictionary<string, string> { ["error"] = error, ["error_description"] = description }, statusCode: StatusCodes.Status400BadRequest);
        }

        private static string NewToken()
        {
            return Convert.ToHexString(RandomNumberGenerator.GetBytes(24));
        }
    }
}
