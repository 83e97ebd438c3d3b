/*
 * Extends AssignmentService with a priority lookup and a replacement field-sequence query. Both
 * methods post through the inherited request service to URLManager.Instance URLs and deserialize
 * with Newtonsoft.Json. A non-success status throws; the priority lookup throws CustomException
 * rather than Exception. Logging uses the inherited static logger, with start and end entries kept
 * in a try/finally.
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

namespace TrackIT.Services.AssignmentOperation.v2019_02
{
    public class AssignmentService_2019_02 : AssignmentService, IAssignmentService_2019_02
    {
        public AssignmentService_2019_02(IRequestService requestService) : base(requestService)
        {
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
                logger.LogStart(nameof(GetPriorityhierarchy), nameof(AssignmentService));
                // This default instance is replaced on success, and the failure branch throws, so
                // it is never returned as is.
                Priorityhierarchy priorityhierarchy = new Priorityhierarchy();
                // The four IDs form the request body, and the method returns the Priorityhierarchy
                // nested inside the Rootobject reply.
                Dictionary<string, object> Parameters = new Dictionary<string, object>
                {
                    { "CategoryId",categoryId},
                    { "RequestorId",requestorId},
                    { "LocationId",locationId},
                    { "DepartmentId", departmentId}
                };
                HttpResponse httpResponse = _requestService.HttpRequestPostAsync<Rootobject>(Parameters, URLManager.Instance.GET_PRIORITYHIERARCHY);
                if (httpResponse.httpResponseMessage.IsSuccessStatusCode)
                {
                    var priorityCodeResult = httpResponse.httpResponseMessage.Content.ReadAsStringAsync().Result;
                    Rootobject rootobject = Newtonsoft.Json.JsonConvert.DeserializeObject<Rootobject>(priorityCodeResult);
                    priorityhierarchy = rootobject.Priorityhierarchy;
                    logger.Trace($"{"Priority Hierarchy :"}{priorityhierarchy?.Priority}", nameof(GetPriorityhierarchy), nameof(AssignmentService));
                }
                else
                {
                    // Throwing CustomException rather than Exception lets callers tell this
                    // failure apart by type.
                    throw new CustomException(httpResponse.Message);
                }
                return priorityhierarchy;
            }
            finally
            {
                logger.LogEnd(nameof(GetPriorityhierarchy), nameof(AssignmentService));
            }
        }

        /// <summary>
        /// Unlike the base method, the GET_ASSIGNTOTECHBYGROUPID URL here also gets pageNumber and
        /// pageSize, so filtered lists are paged. Note the argument order: page number before page
        /// size, while GetFields takes size first.
        /// </summary>
        public override PaginationResult<T> GetFieldSequences<T>(
           ModuleSequeceEnum moduleSequece,
            AssignmentFieldSequeceEnum fieldSequece,
            OrderBySequenceEnum orderBySequence = OrderBySequenceEnum.OrderByDefaultSequence, int? filterBySeq = null,
            int pageSize = 0,
            int pageNumber = 0, bool islookup = false)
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

                // Only islookup selects list parsing here, whereas the base method also
                // list-parses whenever filterBySeq is set. A filtered call without islookup is
                // read as an already paged result. For a lookup, a bare array of 3 items yields
                // count 3.
                if (islookup == true)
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
                // As in the base class, the failing response's Message becomes a plain Exception.
                throw new Exception(fieldsResponse.Message);
            }
        }
    }
}
