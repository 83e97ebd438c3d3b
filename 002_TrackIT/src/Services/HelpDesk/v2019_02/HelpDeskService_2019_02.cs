/*
 * Extends HelpDeskService with a generic single-record fetch, a priority lookup and an override of
 * the field-sequence query. Each posts through the request service to a URLManager.Instance URL,
 * checks for success, reads the body synchronously and deserializes it with Newtonsoft.Json. A
 * failure throws, and the priority lookup uses CustomException. The class keeps its own reference
 * to the request service and its own static logger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TrackIT.DependencyServices;
using TrackIT.Helpers;
using TrackIT.Models;
using TrackIT.Services.Request;
using TrackIT.Services.Response;
using TrackIT.Utils;
using TrackIT.Validation;
using Xamarin.Forms;

namespace TrackIT.Services.HelpDesk.v2019_02
{
    public class HelpDeskService_2019_02 : HelpDeskService, IHelpDeskService_2019_02
    {
        /// <summary>
        /// The same instance is passed to the base constructor; this class's methods use this
        /// field.
        /// </summary>
        private readonly IRequestService _requestService;

        public HelpDeskService_2019_02(IRequestService requestService) : base(requestService)
        {
            _requestService = requestService;
        }

        /// <summary>
        /// Fetches one record of type T by module ID and record ID. The reply is parsed as
        /// RecordRoot&lt;T&gt;, and only its Record is returned. A null URL from URLManager becomes
        /// the empty string.
        /// </summary>
        public T GetRecord<T>(int moduleId, int recordId)
        {
            var response = _requestService.HttpRequestPostAsync<RecordRoot<T>>(null,
                 URLManager.Instance.GET_RECORD(moduleId, recordId) ?? "");
            if (response.httpResponseMessage.IsSuccessStatusCode)
            {
                var content = response.httpResponseMessage.Content.ReadAsStringAsync().Result;
                RecordRoot<T> record = Newtonsoft.Json.JsonConvert.DeserializeObject<RecordRoot<T>>(content);
                return record.Record;
            }
            else
            {
                throw new Exception(response.Message);
            }
        }

        /// <summary>
        /// To get the Priority code of requestor
        /// </summary>
        /// <param name="requestorId">LoggedInUserID</param>
        /// <param name="locationId">Requestor location ID</param>
        /// <param name="departmentId">Requestor department ID</param>
        /// <returns></returns>
        public Priorityhierarchy GetPriorityhierarchy(
            int categoryId,
            int requestorId,
            int locationId,
            int departmentId)
        {
            try
            {
                logger.LogStart(nameof(GetPriorityhierarchy), "HelpDeskService_2019_02");
                Priorityhierarchy priorityhierarchy = new Priorityhierarchy();
                // The four IDs form the request body, and the reply's nested Priorityhierarchy is
                // what the method returns.
                Dictionary<string, object> Parameters = new Dictionary<string, object>
                {
                    { "CategoryId",categoryId},
                    { "RequestorId",requestorId},
                    { "LocationId",locationId},
                    { "DepartmentId", departmentId}
                };
                // Posted to the same GET_PRIORITYHIERARCHY URL as the assignment service's lookup.
                HttpResponse httpResponse = _requestService.HttpRequestPostAsync<Rootobject>(Parameters, URLManager.Instance.GET_PRIORITYHIERARCHY);
                if (httpResponse.httpResponseMessage.IsSuccessStatusCode)
                {
                    var priorityCodeResult = httpResponse.httpResponseMessage.Content.ReadAsStringAsync().Result;
                    Rootobject rootobject = Newtonsoft.Json.JsonConvert.DeserializeObject<Rootobject>(priorityCodeResult);
                    priorityhierarchy = rootobject.Priorityhierarchy;
                    logger.Trace($"{"Priority Hierarchy :"}{priorityhierarchy?.Priority}", nameof(GetPriorityhierarchy), "HelpDeskService_2019_02");
                }
                else
                {
                    // Throwing CustomException rather than Exception lets callers tell a failed
                    // lookup apart by type.
                    throw new CustomException(httpResponse.Message);
                }
                // Reached only on success, since the failure branch throws.
                return priorityhierarchy;
            }
            finally
            {
                // Runs in finally, so the end entry is logged even when the request throws.
                logger.LogEnd(nameof(GetPriorityhierarchy), "HelpDeskService_2019_02");
            }
        }

        /// <summary>
        /// When filterBySeq is set, the GET_ASSIGNTOTECHBYGROUPID URL gets pageNumber and pageSize,
        /// in that order. Otherwise the field URL is built from module, field, sort order, page
        /// size and page number.
        /// </summary>
        public override PaginationResult<T> GetFieldSequences<T>(
           ModuleSequeceEnum moduleSequece,
            FieldSequeceEnum fieldSequece,
            OrderBySequenceEnum orderBySequence = OrderBySequenceEnum.OrderByDefaultSequence, int? filterBySeq = null,
            int pageSize = 0,
            int pageNumber = 0, bool isLookup = false)
        {
            var fieldsResponse = new HttpResponse();
            string URL = filterBySeq == null
                ? URLManager.Instance.GetFields(moduleSequece, fieldSequece, orderBySequence, pageSize, pageNumber) ??
                ""
                : URLManager.Instance.GET_ASSIGNTOTECHBYGROUPID(filterBySeq, pageNumber, pageSize);
            fieldsResponse = _requestService.HttpRequestPostAsync<PaginationResult<T>>(null, URL);
            if (fieldsResponse.httpResponseMessage.IsSuccessStatusCode)
            {
                var result = fieldsResponse.httpResponseMessage.Content.ReadAsStringAsync().Result;

                // Only isLookup selects bare-array parsing; a filtered call without it is read as
                // an already paged result. A lookup array of 5 items yields count 5 and Results
                // holding those 5.
                if (isLookup == true)
                {
                    List<T> data = Newtonsoft.Json.JsonConvert.DeserializeObject<List<T>>(result);
                    return new PaginationResult<T>()
                    {
                        count = data.Count,
                        Results = data
                    };
                }
                else
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<PaginationResult<T>>(result);
                }
            }
            else
            {
                throw new Exception(fieldsResponse.Message);
            }
        }

        /// <summary>
        /// Resolved once through Xamarin DependencyService when this class is first initialized,
        /// and private to this class.
        /// </summary>
        private static ILogger logger = DependencyService.Get<ILogManager>().GetLog();
    }
}
