/*
 * Wraps the remote help desk API for tickets, assignments, categories, templates, views,
 * permissions, field lookups and attachment downloads. Every request goes through the injected
 * IRequestService as a POST to a URL built by URLManager.Instance. Reads send a null body, while
 * CreateTicket and GetViewList send a parameter dictionary. Each method checks
 * IsSuccessStatusCode, blocks on reading the body as a string and deserializes it with
 * Newtonsoft.Json, usually returning one property of a root object. A failed status becomes an
 * Exception carrying the response's Message, except in DownloadAsync, which returns null;
 * GetViewList also advances the SystemView it is given, so repeated calls walk through pages.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using TrackIT.DependencyServices;
using TrackIT.Helpers;
using TrackIT.Models;
using TrackIT.Services.Request;
using TrackIT.Services.Response;
using TrackIT.Utils;
using Xamarin.Forms;

namespace TrackIT.Services.HelpDesk
{
    /// <summary>
    /// Holds no per-call state beyond the request service and the shared static logger, so the same
    /// instance serves every call.
    /// </summary>
    public class HelpDeskService : IHelpDeskService
    {
        /// <summary>
        /// Page size that GetViewList sends as PageSize for every view page.
        /// </summary>
        public const int RECORDLIMIT = 30;
        private readonly IRequestService _requestService;
        /// <summary>
        /// Stores the request service used by every network method; it is not checked for null
        /// here, so a null argument only fails at the first call.
        /// </summary>
        public HelpDeskService(IRequestService requestService)
        {
            _requestService = requestService;
        }
        /// <summary>
        /// Appends the id to the ticket collection URL, e.g. id 42 posts to GET_AllTICKET/42, and
        /// blocks until the body is read.
        /// </summary>
        public Ticket GetTicketAsync(int ticketId)
        {
            var response = _requestService.HttpRequestPostAsync<TicketRoot>(null, $"{URLManager.Instance.GET_AllTICKET}/{ticketId}");
            if (response.httpResponseMessage.IsSuccessStatusCode)
            {
                // Local handling makes Json.NET convert parsed date values to the device's local
                // time zone before the ticket is returned.
                var settings = new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.Local };

                // Only the single Ticket property of the root is returned; GetAllTickets reads the
                // Tickets list from the same root type instead.
                return JsonConvert.DeserializeObject<TicketRoot>(response.httpResponseMessage.Content.ReadAsStringAsync().Result,settings).Ticket;
            }
            else
            {
                // Callers must catch this plain Exception; its message is whatever the request
                // service put in Message.
                throw new Exception(response.Message);
            }
        }

        /// <summary>
        /// pageSize and pageNumber are passed into the URL unchanged, both defaulting to 0, and the
        /// categories under parentCategoryId come back sorted.
        /// </summary>
        public RootCategory GetCategoriesById(int parentCategoryId, int pageSize = 0, int pageNumber = 0)
        {
            RootCategory Categories = new RootCategory();
            var response = _requestService.HttpRequestPostAsync<RootCategory>(null, URLManager.Instance.GET_CATEGORIES_BY_ID(parentCategoryId, pageSize, pageNumber));
            if (response.httpResponseMessage.IsSuccessStatusCode)
            {
                Categories = JsonConvert.DeserializeObject<RootCategory>(response.httpResponseMessage.Content.ReadAsStringAsync().Result);
                // Replaces the server order with an ascending sort by Description using the
                // default string comparer; a null Categories list would make OrderBy throw.
                Categories.Categories = Categories.Categories.OrderBy(x => x.Description).ToList();
                return Categories;
            }
            else
            {
                throw new Exception(response.Message);
            }
        }
        /// <summary>
        /// Requests the whole ticket collection with no paging values and returns the Tickets list
        /// of the root.
        /// </summary>
        public List<Ticket> GetAllTickets()
        {
            var response = _requestService.HttpRequestPostAsync<TicketRoot>(null, URLManager.Instance.GET_AllTICKET);
            if (response.httpResponseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<TicketRoot>(response.httpResponseMessage.Content.ReadAsStringAsync().Result).Tickets;
            }
            else
            {
                throw new Exception(response.Message);
            }
        }
        /// <summary>
        /// Follows the same id-plus-paging URL pattern as GetCategoriesById and returns only the
        /// Assignments list.
        /// </summary>
        public List<Assignments> GetTicketAssignments(int ticketId, int pageSize = 0, int pageNumber = 0)
        {
            var response = _requestService.HttpRequestPostAsync<AssignementList>(null, URLManager.Instance.GET_ASSIGNMENTS_BY_Ticket_ID(ticketId, pageSize, pageNumber));
            if (response.httpResponseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<AssignementList>(response.httpResponseMessage.Content.ReadAsStringAsync().Result).Assignments;
            }
            else
            {
                throw new Exception(response.Message);
            }
        }
        /// <summary>
        /// Returns the whole TicketNote root instead of unwrapping a list, so callers read the
        /// notes from it.
        /// </summary>
        public TicketNote GetTicketDetailNotes(int ticketId, int pageSize = 0, int pageNumber = 0)
        {
            var response = _requestService.HttpRequestPostAsync<TicketNote>(null, URLManager.Instance.GET_NOTES_BY_Ticket_ID(ticketId, pageSize, pageNumber));
            if (response.httpResponseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<TicketNote>(response.httpResponseMessage.Content.ReadAsStringAsync().Result);
            }
            else
            {
                throw new Exception(response.Message);
            }
        }
        /// <summary>
        /// ToList copies the attachment sequence into a new List; a missing TicketAttachments value
        /// would throw here.
        /// </summary>
        public List<TicketAttachment> GetTicketAttachments(int ticketId, int pageSize = 0, int pageNumber = 0)
        {
            var response = _requestService.HttpRequestPostAsync<RootTicketAttachment>(null, URLManager.Instance.GET_ATTACHMENTS_BY_Ticket_ID(ticketId, pageSize, pageNumber));
            if (response.httpResponseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<RootTicketAttachment>(response.httpResponseMessage.Content.ReadAsStringAsync().Result).TicketAttachments.ToList();
            }
            else
            {
                throw new Exception(response.Message);
            }
        }
        /// <summary>
        /// Returns the whole template root, with no paging or filtering.
        /// </summary>
        public RootTemplate GetTicketTemplates()
        {
            var response = _requestService.HttpRequestPostAsync<RootTemplate>(null, $"{URLManager.Instance.GET_TICKET_TEMPLATES}");
            if (response.httpResponseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<RootTemplate>(response.httpResponseMessage.Content.ReadAsStringAsync().Result);
            }
            else
            {
                throw new Exception(response.Message);
            }
        }
        /// <summary>
        /// Appends the id to the assignment collection URL, e.g. id 7 posts to GET_AllASSIGNMENT/7,
        /// and returns the Assignments property of the root.
        /// </summary>
        public Assignments GetAssignmentAsync(int assignmentId)
        {
            var response = _requestService.HttpRequestPostAsync<RootAssignments>(null, $"{URLManager.Instance.GET_AllASSIGNMENT}/{assignmentId}");
            if (response.httpResponseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<RootAssignments>(response.httpResponseMessage.Content.ReadAsStringAsync().Result).Assignments;
            }
            else
            {
                throw new Exception(response.Message);
            }
        }
        /// <summary>
        /// Returns the whole note root for the assignment, with the same paging arguments as the
        /// ticket note call.
        /// </summary>
        public RootAssignmentNote GetAssignmentDetailNotes(int assignmentId, int pageSize = 0, int pageNumber = 0)
        {
            var response = _requestService.HttpRequestPostAsync<RootAssignmentNote>(null, URLManager.Instance.GET_NOTES_BY_ASSIGNMENT_ID(assignmentId, pageSize, pageNumber));
            if (response.httpResponseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<RootAssignmentNote>(response.httpResponseMessage.Content.ReadAsStringAsync().Result);
            }
            else
            {
                throw new Exception(response.Message);
            }
        }
        /// <summary>
        /// Successors and predecessors share the AssignmentDependencies shape, each copied into a
        /// new List.
        /// </summary>
        public List<AssignmentDependencies> GetAssignmentSuccessors(int assignmentId, int pageSize = 0, int pageNumber = 0)
        {
            var response = _requestService.HttpRequestPostAsync<RootAssignmentDependencies>(null, URLManager.Instance.GET_SUCCESSORS_BY_ASSIGNMENT_ID(assignmentId, pageSize, pageNumber));
            if (response.httpResponseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<RootAssignmentDependencies>(response.httpResponseMessage.Content.ReadAsStringAsync().Result).AssignmentDependencies.ToList();
            }
            else
            {
                throw new Exception(response.Message);
            }
        }
        public List<AssignmentDependencies> GetAssignmentPredecessors(int assignmentId, int pageSize = 0, int pageNumber = 0)
        {
            var response = _requestService.HttpRequestPostAsync<RootAssignments>(null, URLManager.Instance.GET_PREDECESSORS_BY_ASSIGNMENT_ID(assignmentId, pageSize, pageNumber));
            if (response.httpResponseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<RootAssignmentDependencies>(response.httpResponseMessage.Content.ReadAsStringAsync().Result).AssignmentDependencies.ToList();
            }
            else
            {
                throw new Exception(response.Message);
            }
        }
        /// <summary>
        /// Same id-plus-paging pattern as the ticket attachment call, returning a copied list.
        /// </summary>
        public List<AssignmentAttachment> GetAssignmentAttachments(int assignmentId, int pageSize = 0, int pageNumber = 0)
        {
            var response = _requestService.HttpRequestPostAsync<RootAssignmentAttachment>(null, URLManager.Instance.GET_ATTACHMENTS_BY_ASSIGNMENT_ID(assignmentId, pageSize, pageNumber));
            if (response.httpResponseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<RootAssignmentAttachment>(response.httpResponseMessage.Content.ReadAsStringAsync().Result).AssignmentAttachments.ToList();
            }
            else
            {
                throw new Exception(response.Message);
            }
        }

        /// <summary>
        /// Creates a ticket, or updates ticket.TicketID when isEditMode is true, by posting a
        /// Properties dictionary keyed by numeric strings, optionally with a resolution note, and
        /// returns the Ticket from the response.
        /// </summary>
        public Ticket CreateTicket(TicketRequest ticket, Models.Note resolutionNote = null, bool isEditMode = false)
        {
            TicketRoot _ticket = new TicketRoot();
            // LogStart sits before the try, and the finally block's LogEnd runs even when building
            // parameters or sending the request throws.
            logger.LogStart("CreateTicket", nameof(HelpDeskService));
            try
            {
                // Zero-valued id properties are sent as null rather than 0, and the (object) cast
                // gives each conditional a type that holds both null and an int; strings,
                // CustomInteger1 and CustomNumeric1 go through unchanged.
                var parameters = new Dictionary<string, object>()
                    {
                        {"8" , ticket.RequestorID == 0 ? null : (object)ticket.RequestorID },
                        {"11" , ticket.Category == 0 ? null : (object)ticket.Category },
                        {"22" , ticket.TicketSummary },
                        {"106" , ticket.Priority == 0 ? null : (object)ticket.Priority  },
                        {"95" , ticket.Status == 0 ? null : (object)ticket.Status  },
                        {"4" , ticket.Group == 0 ? null  : (object)ticket.Group },
                        {"10" , ticket.AssignedToTechnician == 0 ? null : (object)ticket.AssignedToTechnician },
                        {"7" , ticket.AdditionalInformation },
                        {"83" , ticket.CustomInteger1 },
                        {"84" , ticket.CustomNumeric1 },
                        {"85" , ticket.CustomText1 },
                        {"86" , ticket.CustomText2 },
                        {"87" , ticket.CustomText3 },
                        {"88" , ticket.CustomText4 },
                        {"89" , ticket.CustomText5 },
                        {"90" , ticket.CustomText6 },
                        {"116" , ticket.CustomLookUp1 == 0 ? null : (object)ticket.CustomLookUp1 },
                        {"117" , ticket.CustomLookUp2 == 0 ? null : (object)ticket.CustomLookUp2 },
                        {"118" , ticket.CustomLookUp3 == 0 ? null : (object)ticket.CustomLookUp3 },
                        {"119" , ticket.CustomLookUp4 == 0 ? null : (object)ticket.CustomLookUp4 },
                        {"120" , ticket.CustomLookUp5 == 0 ? null : (object)ticket.CustomLookUp5 },
                        {"121" , ticket.CustomLookUp6 == 0 ? null : (object)ticket.CustomLookUp6 },
                        {"122" , ticket.CustomLookUp7 == 0 ? null : (object)ticket.CustomLookUp7 },
                        {"123" , ticket.CustomLookUp8 == 0 ? null : (object)ticket.CustomLookUp8 },
                        {"185" , ticket.EmailCC },
                        {"186" , ticket.EmailBCC },
                        {"14" , ticket.Seq_Location == 0 ? null : (object)ticket.Seq_Location },
                        {"15" , ticket.Seq_Department == 0 ? null : (object)ticket.Seq_Department }

                    };

                // A new ticket always gets the fixed string "5" under key 127, while an edit
                // resends the ticket's own TicketSource.
                if (!isEditMode)
                {
                    parameters.Add("127", "5");
                }
                else
                {
                    parameters.Add("127", ticket.TicketSource);
                }
                if (ticket.Template == null || !ticket.Template.Equals(string.Empty))
                {
                    parameters.Add("145", ticket.Template);
                }

                // Dates equal to DateTime.MinValue are sent as null; others go through
                // ToUniversalTime, which treats an Unspecified kind as local. Add throws on a
                // duplicate key, so these keys must stay out of the initializer above.
                parameters.Add("100", ticket.DueDateTime.Equals(DateTime.MinValue) ? null : (DateTime?)ticket.DueDateTime.ToUniversalTime());
                parameters.Add("81", ticket.CustomDate1.Equals(DateTime.MinValue) ? null : (DateTime?)ticket.CustomDate1.ToUniversalTime());
                parameters.Add("82", ticket.CustomDate2.Equals(DateTime.MinValue) ? null : (DateTime?)ticket.CustomDate2.ToUniversalTime());
                parameters.Add("146", ticket.CustomDate3.Equals(DateTime.MinValue) ? null : (DateTime?)ticket.CustomDate3.ToUniversalTime());
                parameters.Add("147", ticket.CustomDate4.Equals(DateTime.MinValue) ? null : (DateTime?)ticket.CustomDate4.ToUniversalTime());

                // The posted body nests the fields as {"Properties": {...}}, with OptionalParams
                // added beside it only when a note is given.
                var finalParameters = new Dictionary<string, object>()
                {
                    {"Properties", parameters },
                };
                // The resolution note is nested as OptionalParams.Note with the same five keys
                // NoteService sends when it creates notes on its own.
                if (resolutionNote != null)
                {
                    var noteParameters = new Dictionary<string, object>()
                            {
                                {"Note Type", resolutionNote.Type },
                                {"Activity Code", resolutionNote.ActionCode },
                                {"Note", resolutionNote.Text },
                                {"Duration", resolutionNote.DurationTime },
                                {"Private", resolutionNote.IsPrivate }
                            };
                    finalParameters.Add("OptionalParams", new Dictionary<string, object>()
                            {
                                {"Note", noteParameters }
                            });
                }

                HttpResponse response = null;
                // New tickets post to the collection URL; edits post to that URL with TicketID
                // appended, e.g. GET_AllTICKET/42.
                if (!isEditMode)
                {
                    response = _requestService.HttpRequestPostAsync<TicketRoot>(finalParameters, URLManager.Instance.GET_AllTICKET);
                }
                else
                {
                    response = _requestService.HttpRequestPostAsync<TicketRoot>(finalParameters, String.Format("{0}/{1}", URLManager.Instance.GET_AllTICKET, ticket.TicketID));
                }
                if (response.httpResponseMessage.IsSuccessStatusCode)
                {                    
                    _ticket = JsonConvert.DeserializeObject<TicketRoot>(response.httpResponseMessage.Content.ReadAsStringAsync().Result);
                    // Null-conditional access keeps the trace from throwing when the body lacks a
                    // ticket or id; the logged id is then empty.
                    logger.Trace("Ticket created/edited with ID:" + _ticket?.Ticket?.TicketID?.Value, nameof(CreateTicket), nameof(HelpDeskService));
                }
                else
                {
                    throw new Exception(response.Message);
                }
                return _ticket.Ticket;
            }
            finally
            {
                logger.LogEnd(nameof(CreateTicket), nameof(HelpDeskService));
            }
        }
        /// <summary>
        /// Fetches one page of rows for a named grid view, at RECORDLIMIT rows per page, and
        /// advances the view so the next call gets the following page.
        /// </summary>
        public List<T> GetViewList<T>(SystemView view)
        {
            HttpResponse response = null;
            // SystemView.PageNumber counts from zero while the request counts from one, so a view
            // at PageNumber 0 asks for page 1.
            Dictionary<string, object> parameters = new Dictionary<string, object>
         {
             {"GridViewName", view.Name},
             { "PageSize", RECORDLIMIT },
             {"PageNumber",view.PageNumber+1 }
         };

            SystemViewResult<T> systemView = new SystemViewResult<T>();


            response = _requestService.HttpRequestPostAsync<SystemViewResult<T>>(parameters, URLManager.Instance.GET_AllView);
            if (response.httpResponseMessage.IsSuccessStatusCode)
            {
                systemView = JsonConvert.DeserializeObject<SystemViewResult<T>>(response.httpResponseMessage.Content.ReadAsStringAsync().Result);
                // Count takes the server's total and PageNumber only advances on success, so after
                // page 1 the view holds 1 and a retry after a failure asks for the same page
                // again.
                view.Count = systemView.count;
                view.PageNumber += 1;
                return systemView.rows;
            }
            else
            {
                throw new Exception(response.Message);
            }
        }
        /// <summary>
        /// workSpace defaults to "helpdesk" and is handed to URLManager.GetViews, which builds the
        /// URL of the views to list.
        /// </summary>
        public List<SystemView> GetSystemViews(string workSpace = "helpdesk")
        {
            var response = _requestService.HttpRequestPostAsync<RootObject>(null, $"{URLManager.Instance.GetViews(workSpace)}");
            if (response.httpResponseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<RootObject>(response.httpResponseMessage.Content.ReadAsStringAsync().Result).SystemViews;
            }
            else
            {
                throw new Exception(response.Message);
            }
        }
        /// <summary>
        /// Returns the permissions object parsed from the body as is.
        /// </summary>
        public PermissionsView GetPermissions()
        {
            var response = _requestService.HttpRequestPostAsync<PermissionsView>(null, URLManager.Instance.GET_PERMISSIONVIEW);
            if (response.httpResponseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<PermissionsView>(response.httpResponseMessage.Content.ReadAsStringAsync().Result);
            }
            else
            {
                throw new Exception(response.Message);
            }
        }
        /// <summary>
        /// Virtual, so a subclass can override it. Without filterBySeq the URL comes from GetFields
        /// with module, field, order and paging; with filterBySeq those arguments are ignored and
        /// GET_ASSIGNTOTECHBYGROUPID builds the URL.
        /// </summary>
        public virtual PaginationResult<T> GetFieldSequences<T>(ModuleSequeceEnum moduleSequece, FieldSequeceEnum fieldSequece, OrderBySequenceEnum orderBySequence = OrderBySequenceEnum.OrderByDefaultSequence, int? filterBySeq =null, int pageSize = 0, int pageNumber = 0, bool isLookup = false)
        {
            HttpResponse response = new HttpResponse();
            string url = !filterBySeq.HasValue ?  $"{URLManager.Instance.GetFields(moduleSequece, fieldSequece, orderBySequence, pageSize, pageNumber)}" : URLManager.Instance.GET_ASSIGNTOTECHBYGROUPID(filterBySeq);
            response = _requestService.HttpRequestPostAsync<PaginationResult<T>>(null, url);
            if (response.httpResponseMessage.IsSuccessStatusCode)
            {
                var jsonStr = response.httpResponseMessage.Content.ReadAsStringAsync().Result;
                // Lookups and the filtered call are read as a bare JSON array and wrapped in a
                // PaginationResult whose count is the array length, e.g. 12 items give count 12;
                // otherwise the body is parsed as a PaginationResult directly.
                if (isLookup || filterBySeq.HasValue)
                {
                    var converted = JsonConvert.DeserializeObject<List<T>>(jsonStr);
                    return new PaginationResult<T>()
                    {
                        count = converted.Count,
                        Results = converted
                    };
                }
                else
                {
                  return JsonConvert.DeserializeObject<PaginationResult<T>>(jsonStr);
                }
            }
            else
            {
                throw new Exception(response.Message);
            }
        }

        /// <summary>
        /// Maps a view to a module number without any request: multi-module views give 0, the
        /// listed grid names give Assignments or Tickets, and any other name gives -1.
        /// </summary>
        public int GetModuleIdFromSystemView(SystemView systemView)
        {
            if (systemView.IsMultiModQry) return 0;
            // Names match exactly and case-sensitively, e.g. "WebGrid.28" gives Module.Tickets but
            // any other spelling falls to -1.
            switch (systemView.Name)
            {
                case "WebGrid.77":
                    return (int)Module.Assignments;
                case "WebGrid.103":
                case "WebGrid.112":
                case "WebGrid.28":
                case "WebGrid.22":
                case "WebGrid.69":
                case "WebGrid.96":
                case "WebGrid.80":

                    return (int)Module.Tickets;
                case "WebGrid.85":
                    return (int)Module.Assignments;
                default:
                    return -1;
            }
        }
        /// <summary>
        /// Parses the body directly into a Ticket, with no root wrapper, for the module chosen by
        /// moduleSequece.
        /// </summary>
        public Ticket GetFields(ModuleSequeceEnum moduleSequece)
        {
            var response = _requestService.HttpRequestPostAsync<Ticket>(null, $"{URLManager.Instance.GetTicketFields(moduleSequece)}");
            if (response.httpResponseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<Ticket>(response.httpResponseMessage.Content.ReadAsStringAsync().Result);
            }
            else
            {
                throw new Exception(response.Message);
            }
        }
        /// <summary>
        /// Returns the attachment body as raw bytes, or null when the status is not successful or
        /// any exception is thrown; the exception message is written to the console.
        /// </summary>
        public async Task<byte[]> DownloadAsync(int downloadId)
        {
            try
            {
                // The request returns synchronously; the only await in this method is the byte
                // read below.
                var response = _requestService.HttpRequestPostAsync<RootObject>(null, $"{URLManager.Instance.DOWNLOAD_ATTACHMENT(downloadId)}");
                if (response.httpResponseMessage.IsSuccessStatusCode)
                {
                    return await response.httpResponseMessage.Content.ReadAsByteArrayAsync();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return null;
        }
        /// <summary>
        /// Although the request is typed as a PaginationResult, the body is read as a bare JSON
        /// array of T and returned as a list.
        /// </summary>
        public List<T> GetNoteSequence<T>(ModuleSequeceEnum moduleSequece, NoteFieldSequeceEnum fieldSequece, OrderBySequenceEnum orderBySequence = OrderBySequenceEnum.OrderByDefaultSequence, int pageSize = 0, int pageNumber = 0)
        {
            HttpResponse response = new HttpResponse();
            response = _requestService.HttpRequestPostAsync<PaginationResult<T>>(null, $"{URLManager.Instance.GetNoteSeq(moduleSequece, fieldSequece, orderBySequence, pageSize, pageNumber)}");
            if (response.httpResponseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<List<T>>(response.httpResponseMessage.Content.ReadAsStringAsync().Result);
            }
            else
            {
                throw new Exception(response.Message);
            }
        }

        /// <summary>
        /// Resolved once for the type from the Xamarin.Forms DependencyService and shared by all
        /// instances; CreateTicket uses it for start, trace and end entries.
        /// </summary>
        private static ILogger logger = DependencyService.Get<ILogManager>().GetLog();
    }
}
