/*
 * Sends assignment requests through the injected request service and turns the server's JSON
 * replies into model objects. Each method posts to a URL from URLManager.Instance and checks
 * IsSuccessStatusCode. On success it blocks on ReadAsStringAsync().Result and deserializes the
 * body with Newtonsoft.Json; on failure it throws an Exception carrying the response Message.
 * CreateAssignment both creates and edits, using isEditMode to pick the source value and the URL.
 * GetAssignmentAsync reads one assignment back with its dates shifted to local time, and the
 * static logger writes start and end entries around both calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using TrackIT.DependencyServices;
using TrackIT.Helpers;
using TrackIT.Models;
using TrackIT.Services.Request;
using TrackIT.Services.Response;
using TrackIT.Utils;
using Xamarin.Forms;

namespace TrackIT.Services.AssignmentOperation
{
    /// <summary>
    /// Manage asignment operation
    /// </summary>
    public class AssignmentService : IAssignmentService
    {
        /// <summary>
        /// Derived services send their requests through this same instance.
        /// </summary>
        protected readonly IRequestService _requestService;

        /// <summary>
        /// Constructor with DI Request Service.
        /// </summary>
        /// <param name="requestService">Request service</param>
        public AssignmentService(IRequestService requestService)
        {
            _requestService = requestService;
        }

        /// <summary>
        /// Get Fields of a module
        /// </summary>
        /// <param name="moduleSequece"></param>
        /// <returns>Objects of Fields</returns>
        public Assignments GetFields(
            ModuleSequeceEnum moduleSequece
            )
        {
            // Posts with a null body; if URLManager returns null for this module, the empty string
            // is used as the URL.
            var fieldsResponse = _requestService.HttpRequestPostAsync<Assignments>(null,
                URLManager.Instance.GetTicketFields(moduleSequece) ?? "");
            if (fieldsResponse.httpResponseMessage.IsSuccessStatusCode)
            {
                var result = fieldsResponse.httpResponseMessage.Content.ReadAsStringAsync().Result;
                return Newtonsoft.Json.JsonConvert.DeserializeObject<Assignments>(result);
            }
            else
            {
                // Callers must catch this, because a failed response produces no partial
                // Assignments.
                throw new Exception(fieldsResponse.Message);
            }
        }

        /// <summary>
        /// Get Fields with multiple filters
        /// </summary>
        /// <param name="moduleSequece"></param>
        /// <param name="fieldSequece"></param>
        /// <param name="orderBySequence"></param>
        /// <param name="filterBySeq"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageNumber"></param>
        /// <returns>Objects of Fields</returns>
        public virtual PaginationResult<T> GetFieldSequences<T>(
            ModuleSequeceEnum moduleSequece,
            AssignmentFieldSequeceEnum fieldSequece,
            OrderBySequenceEnum orderBySequence = OrderBySequenceEnum.OrderByDefaultSequence,
            int? filterBySeq = null,
            int pageSize = 0,
            int pageNumber = 0,
        bool islookup = false)
        {
            var fieldsResponse = new HttpResponse();
            // Without a filter, the field URL carries module, field, sort order and paging. When
            // filterBySeq is set, the GET_ASSIGNTOTECHBYGROUPID URL is built from filterBySeq
            // alone, so pageSize and pageNumber play no part on that path.
            string URL = filterBySeq == null
                ? URLManager.Instance.GetFields(moduleSequece, fieldSequece, orderBySequence, pageSize, pageNumber) ??
                ""
                : URLManager.Instance.GET_ASSIGNTOTECHBYGROUPID(filterBySeq);
            fieldsResponse = _requestService.HttpRequestPostAsync<PaginationResult<T>>(null, URL);
            if (fieldsResponse.httpResponseMessage.IsSuccessStatusCode)
            {
                var result = fieldsResponse.httpResponseMessage.Content.ReadAsStringAsync().Result;

                // Lookup and filtered replies are parsed as a bare JSON array and wrapped here.
                // For example, an array of 4 items gives count 4 and Results holding those 4.
                if (islookup || filterBySeq != null)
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
                    // Otherwise the body must already have the paged shape with count and Results.
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<PaginationResult<T>>(result);
                }
            }
            else
            {
                throw new Exception(fieldsResponse.Message);
            }
        }

        /// <summary>
        /// Creates an assignment, or with isEditMode true edits the one named by
        /// assignment.AssignmentID, and returns the Assignments object from the reply. Properties
        /// go out under numeric string keys, and an optional resolution note is sent in the same
        /// request.
        /// </summary>
        public Assignments CreateAssignment(Assignments assignment, Models.Note resolutionNote = null, bool isEditMode = false)
        {
            // LogStart is paired with LogEnd in the finally block, so the end entry is written
            // even when the request throws.
            logger.LogStart(nameof(CreateAssignment), nameof(AssignmentService));
            try
            {
            RootAssignments rootAssignments = new RootAssignments();
            // Sequence values equal to 0 are sent as null rather than 0. Seq_Group is compared
            // with the string "0" because its Value is a string. The other fields pass their Value
            // through, or null when the field object itself is null.
            var PropertiesData = new Dictionary<string, object> {
                    { "22", assignment.TicketID?.Value },
                    { "18", assignment.AssignmentSummary?.Value },
                    { "15", assignment.Seq_Category.Value==0? null: assignment.Seq_Category.Value },
                    { "113", assignment.Seq_Priority.Value==0? null: assignment.Seq_Priority.Value },
                    { "80", assignment.Seq_Status.Value==0? null: assignment.Seq_Status.Value},
                    { "4", assignment.Seq_Group?.Value == "0" ? null : assignment.Seq_Group?.Value },
                    { "14", assignment.Seq_AssignedTo.Value == 0 ? null : assignment.Seq_AssignedTo.Value },
                    { "7", assignment.AdditionalInformation?.Value },
                    { "12", assignment.Seq_Requestor.Value==0? null : assignment.Seq_Requestor.Value },
                    { "70", assignment.CustomInteger1?.Value },
                    { "71", assignment.CustomNumeric1?.Value },
                    { "72", assignment.CustomText1?.Value },
                    { "73", assignment.CustomText2?.Value },
                    { "74", assignment.CustomText3?.Value },
                    { "75", assignment.CustomText4?.Value },
                    { "76", assignment.CustomText5?.Value },
                    { "77", assignment.CustomText6?.Value },
                    { "124", assignment.CustomLookUp1?.Value },
                    { "125", assignment.CustomLookUp2?.Value },
                    { "126", assignment.CustomLookUp3?.Value },
                    { "127", assignment.CustomLookUp4?.Value },
                    { "128", assignment.CustomLookUp5?.Value },
                    { "129", assignment.CustomLookUp6?.Value },
                    { "130", assignment.CustomLookUp7?.Value },
                    { "131", assignment.CustomLookUp8?.Value },
                    { "10", assignment.Seq_Location.Value==0? null:assignment.Seq_Location.Value },
                    { "11", assignment.Seq_Department.Value==0? null:assignment.Seq_Department.Value },
                    { "160", assignment.EmailCc?.Value },
                    { "161", assignment.EmailBcc?.Value },
                };

                // A new assignment always sends "5" under this key, while an edit resends the
                // assignment's existing AssignmentSource value.
                if(isEditMode==false)
                {
                    PropertiesData.Add("95", "5");
                }
                else
                {
                    PropertiesData.Add("95", assignment.AssignmentSource.Value);
                }
                // A date equal to DateTime.MinValue is sent as null; any other date goes through
                // ToUniversalTime. On a device at UTC+2, a local due time of 10:00 goes out as
                // 08:00 UTC.
                PropertiesData.Add("85", assignment.DueDateTime.Value.Equals(DateTime.MinValue) ? null : assignment.DueDateTime?.Value.ToUniversalTime());
                PropertiesData.Add("68", assignment.CustomDate1.Value.Equals(DateTime.MinValue) ? null : assignment.CustomDate1?.Value.ToUniversalTime());
                PropertiesData.Add("69", assignment.CustomDate2.Value.Equals(DateTime.MinValue) ? null : assignment.CustomDate2?.Value.ToUniversalTime());
                PropertiesData.Add("132", assignment.CustomDate3.Value.Equals(DateTime.MinValue) ? null : assignment.CustomDate3?.Value.ToUniversalTime());
                PropertiesData.Add("133", assignment.CustomDate4.Value.Equals(DateTime.MinValue) ? null : assignment.CustomDate4?.Value.ToUniversalTime());

                // The body starts as { "Properties": {...} }, and "OptionalParams" is added beside
                // it when a note is given.
                Dictionary<string, object> Params = new Dictionary<string, object>
            {
                { "Properties", PropertiesData}
            };

                // The note is nested as OptionalParams → Note → type, activity code, text,
                // duration and private flag. This saves the assignment and its note in one call.
                if (resolutionNote != null)
                {
                    var optionalParams = new Dictionary<string, object>
                {
                    { "Note Type", resolutionNote.Type},
                    { "Activity Code", resolutionNote.ActionCode},
                    { "Note", resolutionNote.Text},
                    { "Duration", resolutionNote.DurationTime},
                    { "Private", resolutionNote.IsPrivate}
                };
                    Params.Add("OptionalParams", new Dictionary<string, object> { { "Note", optionalParams } });
                }

                // Both paths use POST. Create goes to the ASSIGNMENT URL, and edit appends the ID,
                // e.g. ASSIGNMENT/42 for AssignmentID 42.
                HttpResponse HTTPResponse = null;
                if(isEditMode==false)
                {
                    HTTPResponse = _requestService.HttpRequestPostAsync<RootAssignments>(Params,
                    URLManager.Instance.ASSIGNMENT);
                }
                else
                {
                    HTTPResponse = _requestService.HttpRequestPostAsync<RootAssignments>(Params,
                    $"{URLManager.Instance.ASSIGNMENT}/{assignment.AssignmentID.Value}");
                }
                
                
                if (HTTPResponse.httpResponseMessage.IsSuccessStatusCode)
                {
                    var result = HTTPResponse.httpResponseMessage.Content.ReadAsStringAsync().Result;
                    rootAssignments = Newtonsoft.Json.JsonConvert.DeserializeObject<RootAssignments>(result);
                    // The null-conditional chain keeps this trace from throwing when the reply
                    // lacks the assignment or its ID.
                    logger.Trace("Assignment created/edited with ID:" + rootAssignments?.Assignments?.AssignmentID?.Value, nameof(CreateAssignment), nameof(AssignmentService));
                }
                else
                {
                    throw new Exception(HTTPResponse.Message);
                }

                // Returns the inner Assignments rather than the RootAssignments wrapper.
                return rootAssignments.Assignments;
            }
            finally
            {
                logger.LogEnd(nameof(CreateAssignment), nameof(AssignmentService));
            }
        }

        /// <summary>
        /// Reads one assignment by ID and returns it unwrapped from RootAssignments. It blocks
        /// until the response body is read and returns no Task.
        /// </summary>
        public Assignments GetAssignmentAsync(int assignmentId)
        {
             logger.LogStart(nameof(GetAssignmentAsync), nameof(AssignmentService));
            try
            {
                var response = _requestService.HttpRequestPostAsync<RootAssignments>(null, $"{URLManager.Instance.ASSIGNMENT}/{assignmentId}");
                if (response.httpResponseMessage.IsSuccessStatusCode)
                {
                    var result = response.httpResponseMessage.Content.ReadAsStringAsync().Result;
                    // DateTimeZoneHandling.Local converts the reply's dates to device-local time.
                    // This reverses the ToUniversalTime conversion that CreateAssignment applies
                    // when saving.
                    return JsonConvert.DeserializeObject<RootAssignments>(result, new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.Local }).Assignments;
                }
                else
                {
                    throw new Exception(response.Message);
                }
            }
            finally
            {
                logger.LogEnd(nameof(GetAssignmentAsync), nameof(AssignmentService));
            }
        }

        /// <summary>
        /// A single logger, resolved through Xamarin DependencyService when the type is first
        /// initialized. It is protected static, so derived services log through the same instance.
        /// </summary>
        protected static ILogger logger = DependencyService.Get<ILogManager>().GetLog();
    }
}
