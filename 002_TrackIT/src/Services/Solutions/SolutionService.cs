/*
 * Loads a solution and its attachments through RequestService's authenticated GETs, which send no
 * request body, and deserializes the JSON replies into models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using Newtonsoft.Json;
using TrackIT.Extensions;
using TrackIT.Helpers;
using TrackIT.Models;
using TrackIT.Services.Request;
using TrackIT.Services.Response;

namespace TrackIT.Services.Solutions
{
    public class SolutionService : ISolutionService

    {
        readonly IRequestService _requestService;

        public SolutionService(IRequestService requestService)
        {
            _requestService = requestService;
        }

        public bool IsAttachmentViewPermission { get; set; }

        /// <summary>
        /// A failure status returns an empty Solution rather than null. Exceptions from the request
        /// are not caught here and reach the caller.
        /// </summary>
        public Solution GetSolutionById(int id)
        {
            var model = new Solution();

            var httpResp = _requestService.HttpRequestPostAsync<Solution>(null, URLManager.Instance.GET_SOLUTION_BY_ID(id));
            if (httpResp.httpResponseMessage.IsSuccessStatusCode)
            {
                var response = httpResp.httpResponseMessage.Content.ReadAsStringAsync().Result;
                model = JsonConvert.DeserializeObject<Solution>(response);                
            }

            return model;
        }

        /// <summary>
        /// pageSize and pageNumber go into the URL unchanged and default to 0. Request and parse
        /// exceptions are written to UtilLog and swallowed. In that case, and on a failure status,
        /// the list comes from the RootSolutionAttachment made at the start.
        /// </summary>
        public List<TicketAttachment> GetSolutionAttachments(int solutionId, int pageSize = 0, int pageNumber = 0)
        {
            RootSolutionAttachment model = new RootSolutionAttachment();

            try
            {
                var httpResp = _requestService.HttpRequestPostAsync<RootTicketAttachment>(null, URLManager.Instance.GET_ATTACHMENTS_BY_SOLUTION_ID(solutionId, pageSize, pageNumber));
                if (httpResp.httpResponseMessage.IsSuccessStatusCode)
                {
                    var response = httpResp.httpResponseMessage.Content.ReadAsStringAsync().Result;
                    model = JsonConvert.DeserializeObject<RootSolutionAttachment>(response);
                }
            }
            catch (Exception ex)
            {
                UtilLog.Instance.Write(ex);
            }
            return model.SolutionAttachments.ToList();
        }

    }
}
