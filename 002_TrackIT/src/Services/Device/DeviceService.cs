/*
 * Registers, unregisters and checks the status of this device on the server. The device is
 * identified by AuthManager.Instance.GetDeviceId(), sent as "DeviceMACAddress". Registering sets a
 * registered flag through AuthManager, and unregistering removes the "IsDeviceRegister"
 * preference. RegisterDevice and UnRegisterDevice throw on failure, while DeviceStatus returns a
 * DeviceInfo instead.
 */
using TrackIT.Helpers;
using TrackIT.Models;
using TrackIT.Services.Request;
using TrackIT.Services.Response;
using TrackIT.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using DeviceInfo = TrackIT.Models.DeviceInfo;

namespace TrackIT.Services.Device
{
    public class DeviceService : IDeviceService
    {
        private readonly IRequestService _requestService;

        public DeviceService(IRequestService requestService)
        {
            _requestService = requestService;
        }

        public DeviceInfo RegisterDevice()
        {
            HttpResponse response = new HttpResponse();
            // All three methods send this same ID, so they refer to the same registration.
            var macAddress = AuthManager.Instance.GetDeviceId();
            Dictionary<string, object> Parameters = new Dictionary<string, object>
            {
                { "DeviceMACAddress", macAddress},
                { "DeviceName",Xamarin.Essentials.DeviceInfo.Name}
            };
            response =
                _requestService.HttpRequestPostAsync<DeviceInfo>(Parameters,
                    URLManager.Instance.DEVICEREGISTRATION);
            if (response.httpResponseMessage.IsSuccessStatusCode)
            {
                // The flag is set as soon as the status is successful, before the body is parsed.
                AuthManager.Instance.SetIsDeviceRegister("true");
                var getDeviceResult = response.httpResponseMessage.Content.ReadAsStringAsync().Result;
                return Newtonsoft.Json.JsonConvert.DeserializeObject<DeviceInfo>(getDeviceResult);
            }
            else
            {
                throw new Exception(response.Message);
            }

        }

        public bool UnRegisterDevice()
        {
            HttpResponse response = new HttpResponse();
            var macAddress = AuthManager.Instance.GetDeviceId();
            Dictionary<string, object> Parameters = new Dictionary<string, object>
            {
                { "DeviceMACAddress", macAddress}
            };
            response =
                _requestService.HttpRequestPostAsync<DeviceInfo>(Parameters,
                    URLManager.Instance.DEVICEUNREGISTER);
            if (response.httpResponseMessage.IsSuccessStatusCode)
            {
                // Removes the stored preference only after the server has confirmed the
                // unregistration.
                Preferences.Remove("IsDeviceRegister");
                // The body is read and discarded; only the success status decides the true result.
                _ = response.httpResponseMessage.Content.ReadAsStringAsync().Result;
                return true;
            }
            else
            {
                throw new Exception(response.Message);
            }

        }

        public DeviceInfo DeviceStatus()
        {
            DeviceInfo deviceInfo = new DeviceInfo();
            HttpResponse response = new HttpResponse();
            var macAddress = AuthManager.Instance.GetDeviceId();
            Dictionary<string, object> Parameters = new Dictionary<string, object>
            {
                { "DeviceMACAddress", macAddress}
            };
            response =
                _requestService.HttpRequestPostAsync<DeviceInfo>(Parameters,
                    URLManager.Instance.DEVICESTATUS);
            if (response.httpResponseMessage.IsSuccessStatusCode)
            {
                var getDeviceResult = response.httpResponseMessage.Content.ReadAsStringAsync().Result;
                return Newtonsoft.Json.JsonConvert.DeserializeObject<DeviceInfo>(getDeviceResult);
            }
            else
            {
                // A failure whose Code contains "WebApi.Device.001" is reported as UnRegistered.
                // Any other failure returns the new DeviceInfo with its default field values.
                if (response.Code.Contains("WebApi.Device.001"))
                {
                    deviceInfo.RegistrationStatus = (int)DeviceStatusEnum.UnRegistered;
                }
            }
            return deviceInfo;
        }
    }
}
