/*
 * Locks and unlocks a record on the server through RequestService's authenticated calls and
 * returns the server's reply body as text.
 */
using System;
using TrackIT.Helpers;
using TrackIT.Services.Request;
using TrackIT.Services.Response;

namespace TrackIT.Services.Record
{
    public class RecordService : IRecordService
    {
        readonly IRequestService _requestService;
        public RecordService(IRequestService requestService)
        {
            _requestService = requestService;
        }

        /// <summary>
        /// On success, returns the body and sets confirmDialog to None. A failure whose Code
        /// contains WebApi.Record.003 returns the server message with NoPermission, and one
        /// containing WebApi.Record.004 returns it with AlreadyLocked, so the caller can pick the
        /// matching dialog. Codes are matched with Contains, so other text around them is allowed.
        /// Any other failure throws with the server message.
        /// </summary>
        public string RecordLock(int moduleId, int seq, out int confirmDialog)
        {
            HttpResponse objHttpResponseArgs = new HttpResponse();
            objHttpResponseArgs = _requestService.HttpRequestPostAsync<string>(null, URLManager.Instance.RECORDLOCK(moduleId, seq));

            if (objHttpResponseArgs.httpResponseMessage.IsSuccessStatusCode)
            {
                var result = objHttpResponseArgs.httpResponseMessage.Content.ReadAsStringAsync().Result;

                confirmDialog = (int)RecordMessageType.None;
                return result;
            }
            else if (!string.IsNullOrEmpty(objHttpResponseArgs.Code) && objHttpResponseArgs.Code.Contains(("WebApi.Record.003")))
            {
                confirmDialog = (int)RecordMessageType.NoPermission;
                return objHttpResponseArgs.Message;
            }
            else if (!string.IsNullOrEmpty(objHttpResponseArgs.Code) && objHttpResponseArgs.Code.Contains(("WebApi.Record.004")))
            {
                confirmDialog = (int)RecordMessageType.AlreadyLocked;
                return objHttpResponseArgs.Message;
            }
            else
            {
                throw new Exception(objHttpResponseArgs.Message);
            }

        }

        /// <summary>
        /// Unlike locking, no error code is mapped to a dialog here: every failure status throws
        /// with the server message.
        /// </summary>
        public string RecordUnLock(int moduleId, int seq)
        {
            HttpResponse objHttpResponseArgs = new HttpResponse();

            objHttpResponseArgs = _requestService.HttpRequestPostAsync<string>(null, URLManager.Instance.RECORDUNLOCK(moduleId, seq));

            if (objHttpResponseArgs.httpResponseMessage.IsSuccessStatusCode)
            {
                return objHttpResponseArgs.httpResponseMessage.Content.ReadAsStringAsync().Result;
            }
            else
            {
                throw new Exception(objHttpResponseArgs.Message);
            }

        }
    }
}
