// Stands in for the help-desk server's web API: the entry point, the host a test can start
// in-process, and what every endpoint shares (error bodies, request bodies, the bearer check).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

await HelpDeskServer.HelpDeskHost.RunAsync(args);

namespace HelpDeskServer
{
    /// <summary>
    /// Settings from appsettings.json, the environment (HelpDesk__WebApiVersion) or the command
    /// line (--HelpDesk:WebApiVersion=20.19.2.0).
    /// </summary>
    public sealed class Settings
    {
        /// <summary>
        /// The TI-WebApi-Version header of the version probe; the client picks its view models
        /// by its first three parts (20.19.1, 20.19.2, anything else means the newest).
        /// </summary>
        public string WebApiVersion { get; set; } = "20.19.3.0";

        public int TokenLifetimeSeconds { get; set; } = 3600;

        public string SeedFile { get; set; } = "helpdesk-seed.json";
    }

    /// <summary>
    /// The running server. Start it from a test with StartAsync("http://127.0.0.1:0") and point
    /// the app at BaseAddress; Store holds what the server stored.
    /// </summary>
    public sealed class HelpDeskHost : IAsyncDisposable
    {
        private readonly WebApplication app;

        private HelpDeskHost(WebApplication app)
        {
            this.app = app;
            Store = app.Services.GetRequiredService<Store>();
            Settings = app.Services.GetRequiredService<Settings>();
            var address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            BaseAddress = address.Replace("://[::]", "://127.0.0.1").Replace("://0.0.0.0", "://127.0.0.1").TrimEnd('/');
        }

        /// <summary>
        /// The address a user types into the app, e.g. "http://127.0.0.1:5080": no trailing slash
        /// (the client appends "/WebApi" as it is) and no /WebApi.
        /// </summary>
        public string BaseAddress { get; }

        public Store Store { get; }

        public Settings Settings { get; }

        public static async Task RunAsync(string[] args)
        {
            await Build(args, null, null).RunAsync();
        }

        /// <summary>
        /// Starts the server on url (port 0 takes a free port). settings override the
        /// configuration, with keys such as "HelpDesk:WebApiVersion" or
        /// "HelpDesk:TokenLifetimeSeconds".
        /// </summary>
        public static async Task<HelpDeskHost> StartAsync(string url = "http://127.0.0.1:0", IDictionary<string, string> settings = null)
        {
            var app = Build(Array.Empty<string>(), url, settings);
            await app.StartAsync();
            return new HelpDeskHost(app);
        }

        public async ValueTask DisposeAsync()
        {
            await app.DisposeAsync();
        }

        private static WebApplication Build(string[] args, string url, IDictionary<string, string> overrides)
        {
            var root = Path.GetDirectoryName(typeof(HelpDeskHost).Assembly.Location);
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions
            {
                Args = args,
                ContentRootPath = root,
                ApplicationName = typeof(HelpDeskHost).Assembly.GetName().Name,
            });
            if (overrides != null)
            {
                builder.Configuration.AddInMemoryCollection(overrides);
            }
            if (url != null)
            {
                builder.WebHost.UseUrls(url);
            }
            var settings = builder.Configuration.GetSection("HelpDesk").Get<Settings>() ?? new Settings();
            builder.Services.AddSingleton(settings);
            builder.Services.AddSingleton(Store.Load(Path.Combine(root, settings.SeedFile)));
            builder.Services.ConfigureHttpJsonOptions(options => options.SerializerOptions.PropertyNamingPolicy = null);

            var app = builder.Build();
            var api = app.MapGroup("/WebApi").AddEndpointFilter(Api.OneAtATime).AddEndpointFilter(Api.Authorize);
            AuthEndpoints.Map(app, api);
            TicketEndpoints.Map(api);
            LookupEndpoints.Map(api);
            ViewEndpoints.Map(api);
            AssetEndpoints.Map(api);
            // An unknown path is answered 400, not 404: the client signs out on 404.
            app.MapFallback(() => Api.Error("This path is not served.", "WebApi.Base.001"));
            return app;
        }
    }

    /// <summary>
    /// What the endpoints share.
    /// </summary>
    public static class Api
    {
        private static readonly JsonNodeOptions CaseInsensitive = new JsonNodeOptions { PropertyNameCaseInsensitive = true };

        /// <summary>
        /// The error body the client parses: Message and Code (RequestService reads both).
        /// </summary>
        public static IResult Error(string message, string code, int status = StatusCodes.Status400BadRequest)
        {
            return Results.Json(new { Message = message, Code = code }, statusCode: status);
        }

        /// <summary>
        /// The JSON body, with keys matched case-insensitively (the client camel-cases them).
        /// </summary>
        public static async Task<JsonObject> Body(HttpRequest request)
        {
            try
            {
                return await JsonNode.ParseAsync(request.Body, CaseInsensitive) as JsonObject ?? new JsonObject(CaseInsensitive);
            }
            catch (System.Text.Json.JsonException)
            {
                return new JsonObject(CaseInsensitive);
            }
        }

        public static Session SessionOf(HttpContext http)
        {
            return (Session)http.Items[nameof(Session)];
        }

        public static Technician UserOf(HttpContext http)
        {
            return http.RequestServices.GetRequiredService<Store>().Technician(SessionOf(http).UserName);
        }

        public static string GroupCodeOf(HttpContext http)
        {
            return http.RequestServices.GetRequiredService<Store>().Group(SessionOf(http).Group)?.Code;
        }

        public static int Number(JsonNode node)
        {
            return (int?)Store.ToValue(node, "int") ?? 0;
        }

        /// <summary>
        /// Serves one request at a time, writing the answer before the next one starts, so the
        /// store needs no other locking (a test reading it while the app runs takes Store.Gate).
        /// </summary>
        public static async ValueTask<object> OneAtATime(EndpointFilterInvocationContext context, EndpointFilterDelegate next)
        {
            var store = context.HttpContext.RequestServices.GetRequiredService<Store>();
            await store.Gate.WaitAsync();
            try
            {
                if (await next(context) is IResult result)
                {
                    await result.ExecuteAsync(context.HttpContext);
                }
                return Results.Empty;
            }
            finally
            {
                store.Gate.Release();
            }
        }

        /// <summary>
        /// Every /WebApi call but the token and group calls needs "Authorization: bearer
        /// {access_token}" of a live session; otherwise 401, which makes the client refresh.
        /// </summary>
        public static async ValueTask<object> Authorize(EndpointFilterInvocationContext context, EndpointFilterDelegate next)
        {
            var http = context.HttpContext;
            var store = http.RequestServices.GetRequiredService<Store>();
            var header = http.Request.Headers.Authorization.ToString();
            var token = header.StartsWith("bearer ", StringComparison.OrdinalIgnoreCase) ? header.Substring(7).Trim() : null;
            var session = store.Sessions.FirstOrDefault(s => token != null && s.AccessToken == token);
            if (session == null || session.Expires <= DateTime.UtcNow)
            {
                return Error("Authorization has been denied for this request.", "WebApi.Base.401", StatusCodes.Status401Unauthorized);
            }
            http.Items[nameof(Session)] = session;
            return await next(context);
        }
    }
}
