// Stands in for the help-desk server's web API: assets (create, edit, read, by tag, by name) and
// the registration of scanning devices.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace HelpDeskServer
{
    public static class AssetEndpoints
    {
        /// <summary>
        /// The asset fields AssetService.CreateAsset sends; "41" is the department's name.
        /// </summary>
        private static readonly Dictionary<string, string> Inputs = TicketEndpoints.Spec("int:31,32,81", "date:101", "str:7,12,27,41,100");

        private static readonly Dictionary<string, string> Refs = TicketEndpoints.Spec("requestor:31", "location:32", "assettype:81");

        /// <summary>
        /// RegistrationStatus of a registered device: the client compares it with 2
        /// (AssetManagementPageViewModel) and RegistrationStatus.Registered.
        /// </summary>
        private const int Registered = 2;

        public static void Map(RouteGroupBuilder api)
        {
            api.MapGet("/assets/{id:int}", (int id, Store store) => store.Asset(id) is Record asset
                ? Results.Json(new { Asset = AssetObject(store, asset) })
                : TicketEndpoints.Missing("Asset", id));
            api.MapPost("/assets", (HttpContext http, Store store) => Save(http, store, null));
            api.MapPost("/assets/{id:int}", (int id, HttpContext http, Store store) => Save(http, store, id));
            api.MapPost("/assets/GetByAssetTag", async (HttpContext http, Store store) =>
            {
                var tag = (await Api.Body(http.Request))["assetTag"]?.ToString();
                var found = store.Assets.Where(a => string.Equals(a.Text("12"), tag, StringComparison.OrdinalIgnoreCase)).Select(a => AssetObject(store, a)).ToList();
                return Results.Json(new { Count = found.Count, Asset = found, Assets = found });
            });
            api.MapPost("/values", async (HttpContext http, Store store) =>
            {
                var body = await Api.Body(http.Request);
                // Field 168 of module 24 is the asset name (FieldSequeceEnum.AssetName): assets in
                // use whose name holds the search string.
                if (body["moduleSequence"]?.ToString() != "24" || body["fieldSequence"]?.ToString() != "168")
                {
                    return Api.Error("Only asset names (module 24, field 168) are searched here.", "WebApi.Base.003");
                }
                var text = body["searchString"]?.ToString() ?? "";
                var found = store.Assets.Where(a => !(a.TryGetValue("4", out var retired) && retired is true)
                    && (a.Text("7") ?? "").Contains(text, StringComparison.OrdinalIgnoreCase)).OrderBy(a => a.Text("7")).ToList();
                var size = Api.Number(body["pageSize"]);
                var page = Api.Number(body["pageNumber"]);
                return Results.Json(new
                {
                    count = found.Count,
                    Results = Store.Page(found, size, page).Select(a => new
                    {
                        Sequence = a.Id,
                        AssetName = a.Text("7"),
                        CompanyAssetTag = a.Text("12"),
                        SerialNumber = a.Text("27"),
                        Seq_TIAssetType = a.Int("81"),
                        TIAssetType = store.AssetType(a.Int("81"))?.Name,
                        Seq_Requestor = a.Int("31"),
                        Seq_Location = a.Int("32"),
                        Seq_Department = a.Int("33"),
                        Requestor = store.Requestor(a.Int("31"))?.FullName,
                        Location = store.Location(a.Int("32"))?.Name,
                        Department = store.Department(a.Int("33"))?.Name,
                        LastScannedDate = a.Date("101"),
                    }),
                });
            });

            api.MapPost("/devices/Register", async (HttpContext http, Store store) =>
            {
                var body = await Api.Body(http.Request);
                var mac = body["deviceMACAddress"]?.ToString();
                if (string.IsNullOrEmpty(mac))
                {
                    return Api.Error("The device address is required.", "WebApi.Device.002");
                }
                var device = FindDevice(store, body);
                if (device == null)
                {
                    device = new Device { MacAddress = mac };
                    store.Devices.Add(device);
                }
                device.Name = body["deviceName"]?.ToString();
                device.RegisteredBy = Api.SessionOf(http).UserName;
                return Results.Json(DeviceInfo(device));
            });
            api.MapPost("/devices/Unregister", async (HttpContext http, Store store) =>
            {
                var device = FindDevice(store, await Api.Body(http.Request));
                if (device == null)
                {
                    return NotRegistered();
                }
                store.Devices.Remove(device);
                return Results.Json(true);
            });
            api.MapPost("/devices/Status", async (HttpContext http, Store store) =>
                FindDevice(store, await Api.Body(http.Request)) is Device device ? Results.Json(DeviceInfo(device)) : NotRegistered());
        }

        private static Device FindDevice(Store store, JsonObject body)
        {
            var mac = body["deviceMACAddress"]?.ToString();
            return store.Devices.FirstOrDefault(d => d.MacAddress == mac);
        }

        /// <summary>
        /// WebApi.Device.001 is the code DeviceService.DeviceStatus turns into
        /// DeviceStatusEnum.UnRegistered.
        /// </summary>
        private static IResult NotRegistered()
        {
            return Api.Error("This device is not registered.", "WebApi.Device.001");
        }

        private static object DeviceInfo(Device device)
        {
            return new { DeviceMACAddress = device.MacAddress, DeviceName = device.Name, RegistrationStatus = Registered };
        }

        /// <summary>
        /// Creates or edits an asset. A name another asset already has is refused with
        /// WebApi.Asset.003 (AssetService throws DuplicateAssetNameException for it) and the text
        /// of the client's DuplicateAssetName resource, which the base view model compares with.
        /// </summary>
        private static async Task<IResult> Save(HttpContext http, Store store, int? id)
        {
            var body = await Api.Body(http.Request);
            var existing = id.HasValue ? store.Asset(id.Value) : null;
            if (id.HasValue && existing == null)
            {
                return TicketEndpoints.Missing("Asset", id.Value);
            }
            var asset = TicketEndpoints.Copy(existing);
            var properties = body["properties"] as JsonObject;
            var error = TicketEndpoints.Apply(store, asset, properties, Inputs, Refs);
            var department = asset.Text("41");
            if (error == null && department != null)
            {
                var place = store.Departments.FirstOrDefault(d => string.Equals(d.Name, department, StringComparison.OrdinalIgnoreCase));
                error = place == null ? $"There is no department named {department}." : null;
                asset["33"] = place?.Sequence;
            }
            else if (properties?.ContainsKey("41") == true)
            {
                asset.Remove("33");
            }
            asset.Remove("41");
            var name = asset.Text("7");
            if (error == null && string.IsNullOrWhiteSpace(name))
            {
                error = "The asset name is required.";
            }
            if (error != null)
            {
                return Api.Error(error, "WebApi.Asset.001");
            }
            if (store.Assets.Any(a => a != existing && string.Equals(a.Text("7"), name, StringComparison.OrdinalIgnoreCase)))
            {
                return Api.Error("The asset name is already in use. Please use a different name.", "WebApi.Asset.003");
            }
            if (existing == null)
            {
                asset["1"] = store.NextId(store.Assets.Select(a => a.Id), 1);
                asset["4"] = false;
                store.Assets.Add(asset);
            }
            else
            {
                store.Assets[store.Assets.IndexOf(existing)] = asset;
            }
            TicketEndpoints.Stamp(http, asset);
            return Results.Json(new { Asset = AssetObject(store, asset) });
        }

        public static Dictionary<string, object> AssetObject(Store store, Record asset)
        {
            var values = new Dictionary<string, object>(asset);
            values["82"] = store.AssetType(asset.Int("81"))?.Name;
            values["39"] = store.Requestor(asset.Int("31"))?.FullName;
            values["42"] = store.Location(asset.Int("32"))?.Name;
            values["41"] = store.Department(asset.Int("33"))?.Name;
            return store.FieldObject("139", values);
        }
    }
}
