/*
 * Singleton that supplies relative REST paths: fixed routes as public string fields, parameterized
 * routes built by string.Format. Paged routes append pageSize and then pageNumber after the
 * resource id, and the /values routes place enum arguments as their integer codes.
 */
using TrackIT.Utils;

namespace TrackIT.Helpers
{
    public sealed class URLManager
    {
        private static URLManager instance;
        /// <summary>
        /// These are public mutable fields, not constants, so reassigning one changes the route for
        /// every user of the singleton.
        /// </summary>
        public string TOKEN_REQUEST = "/token";
        public string GET_AllTICKET = "/tickets";
        public string GET_AllView = "/grid/Views/GetData";
        public string GET_GROUPS = "/groups";
        public string GET_PRIORITYHIERARCHY = "/priorityheirarchy";
        /// <summary>
        /// GET_AllASSIGNMENT and ASSIGNMENT hold the same path.
        /// </summary>
        public string GET_AllASSIGNMENT = "/assignments";
        public string SEARCH = "/searches";
        public string GET_TICKET_TEMPLATES = "/tickets/Templates";
        public string GET_PERMISSIONVIEW = "/permissions";
        public string ASSIGNMENT = "/assignments";
        public string ASSET = "/assets";
        public string GETASSET = "/assets/GetByAssetTag";
        public string DEVICEREGISTRATION = "/devices/Register";
        public string DEVICEUNREGISTER = "/devices/Unregister";
        public string DEVICESTATUS = "/devices/Status";
        public string LOGOUT = "/technicians/logout";

        private URLManager()
        {
        }

        public static URLManager Instance
        {
            get
            {
                // Created on first access, with no locking.
                if (instance == null) instance = new URLManager();
                return instance;
            }
        }

        /// <summary>
        /// A null id formats as an empty segment, giving "/groups//technicians".
        /// </summary>
        public string GET_ASSIGNTOTECHBYGROUPID(int? id)
        {
            return string.Format("/groups/{0}/technicians", id);
        }

        /// <summary>
        /// Segments come out as id, pageSize, pageNumber, e.g. id 5, pageNumber 2, pageSize 20
        /// gives "/groups/5/technicians/20/2".
        /// </summary>
        public string GET_ASSIGNTOTECHBYGROUPID(int? id, int pageNumber, int pageSize)
        {
            return string.Format("/groups/{0}/technicians/{1}/{2}", id, pageSize, pageNumber);
        }

        /// <summary>
        /// The bool formats as "True" or "False", e.g. (1, 42) gives
        /// "/values/1/42/False/GetRecord".
        /// </summary>
        public string GET_RECORD(int moduleId, int recordId, bool includeFieldSequences = false)
        {
            return string.Format("/values/{0}/{1}/{2}/GetRecord", moduleId, recordId, includeFieldSequences);
        }

        public string GET_SOLUTION_BY_ID(int id)
        {
            return string.Format("/solutions/{0}", id);
        }

        /// <summary>
        /// Example: (0, 25, 1) gives "/Categories/0/25/1".
        /// </summary>
        public string GET_CATEGORIES_BY_ID(int parentCategoryId, int pageSize, int pageNumber)
        {
            return string.Format("/Categories/{0}/{1}/{2}", parentCategoryId, pageSize, pageNumber);
        }

        public string GET_ASSETTYPE_BY_ID(int parentAssetTypeId, int pageSize, int pageNumber)
        {
            return string.Format("/AssetTypes/{0}/{1}/{2}", parentAssetTypeId, pageSize, pageNumber);
        }


        /// <summary>
        /// Builds the same path as GET_NOTES_BY_Ticket_ID below.
        /// </summary>
        public string GET_NOTES_BY_TICKET_ID(int ticketId, int pageSize, int pageNumber)
        {
            return string.Format("/tickets/{0}/Notes/{1}/{2}", ticketId, pageSize, pageNumber);
        }

        public string GET_ATTACHMENTS_BY_SOLUTION_ID(int id, int pageSize, int pageNumber)
        {
            return string.Format("/solutions/{0}/Attachments/{1}/{2}", id, pageSize, pageNumber);
        }

        /// <summary>
        /// workSpace is concatenated unencoded, so it must already be a valid path segment; null
        /// gives "/technicians//views".
        /// </summary>
        public string GetViews(string workSpace)
        {
            return "/technicians/" + workSpace + "/views";
        }

        /// <summary>
        /// Enums are cast to their integer codes; the three GetFields overloads and GetNoteSeq
        /// differ only in the field enum type and all produce
        /// /values/module/field/order/pageSize/pageNumber.
        /// </summary>
        public string GetFields(ModuleSequeceEnum moduleSequece, FieldSequeceEnum fieldSequece, OrderBySequenceEnum orderBySequence, int pageSize, int pageNumber)
        {
            return string.Format("/values/{0}/{1}/{2}/{3}/{4}", (int)moduleSequece, (int)fieldSequece, (int)orderBySequence, pageSize, pageNumber);
        }

        /// <summary>
        /// Bare /values route with no segments.
        /// </summary>
        public string GetData()
        {
            return "/values";
        }

        /// <summary>
        /// Ticket and assignment note posting share the root/id/AddNote pattern, e.g. 12 gives
        /// "/tickets/12/AddNote".
        /// </summary>
        public string ADDTICKETNOTE(int id)
        {
            return string.Format("/tickets/{0}/AddNote", id);
        }

        public string ADDASSIGNMENTTNOTE(int id)
        {
            return string.Format("/assignments/{0}/AddNote", id);
        }

        /// <summary>
        /// Only the module enum's integer code is used, e.g. code 3 gives "/module/3/fields".
        /// </summary>
        public string GetTicketFields(ModuleSequeceEnum moduleSequece)
        {
            return string.Format("/module/{0}/fields", (int)moduleSequece);
        }

        public string GetFields(ModuleSequeceEnum moduleSequece, AssignmentFieldSequeceEnum fieldSequece, OrderBySequenceEnum orderBySequence, int pageSize, int pageNumber)
        {
            return string.Format("/values/{0}/{1}/{2}/{3}/{4}", (int)moduleSequece, (int)fieldSequece, (int)orderBySequence, pageSize, pageNumber);
        }

        /// <summary>
        /// Ticket child routes follow /tickets/id/Child/pageSize/pageNumber, e.g. (9, 10, 1) gives
        /// "/tickets/9/Attachments/10/1".
        /// </summary>
        public string GET_ATTACHMENTS_BY_Ticket_ID(int id, int pageSize, int pageNumber)
        {
            return string.Format("/tickets/{0}/Attachments/{1}/{2}", id, pageSize, pageNumber);
        }

        public string GET_NOTES_BY_Ticket_ID(int id, int pageSize, int pageNumber)
        {
            return string.Format("/tickets/{0}/Notes/{1}/{2}", id, pageSize, pageNumber);
        }

        public string GET_ASSIGNMENTS_BY_Ticket_ID(int id, int pageSize, int pageNumber)
        {
            return string.Format("/tickets/{0}/Assignments/{1}/{2}", id, pageSize, pageNumber);
        }

        /// <summary>
        /// Singular "/attachment" root with only the id, unlike the plural paged attachment listing
        /// routes.
        /// </summary>
        public string DOWNLOAD_ATTACHMENT(int id)
        {
            return string.Format("/attachment/{0}", id);
        }

        /// <summary>
        /// Assignment child routes follow /assignments/id/Child/pageSize/pageNumber, e.g. (9, 10,
        /// 1) gives "/assignments/9/Attachments/10/1".
        /// </summary>
        public string GET_ATTACHMENTS_BY_ASSIGNMENT_ID(int id, int pageSize, int pageNumber)
        {
            return string.Format("/assignments/{0}/Attachments/{1}/{2}", id, pageSize, pageNumber);
        }

        public string GET_NOTES_BY_ASSIGNMENT_ID(int id, int pageSize, int pageNumber)
        {
            return string.Format("/assignments/{0}/Notes/{1}/{2}", id, pageSize, pageNumber);
        }

        public string GET_PREDECESSORS_BY_ASSIGNMENT_ID(int id, int pageSize, int pageNumber)
        {
            return string.Format("/assignments/{0}/Predecessors/{1}/{2}", id, pageSize, pageNumber);
        }

        public string GET_SUCCESSORS_BY_ASSIGNMENT_ID(int id, int pageSize, int pageNumber)
        {
            return string.Format("/assignments/{0}/Successors/{1}/{2}", id, pageSize, pageNumber);
        }

        public string GetNoteSeq(ModuleSequeceEnum moduleSequece, NoteFieldSequeceEnum fieldSequece, OrderBySequenceEnum orderBySequence, int pageSize, int pageNumber)
        {
            return string.Format("/values/{0}/{1}/{2}/{3}/{4}", (int)moduleSequece, (int)fieldSequece, (int)orderBySequence, pageSize, pageNumber);
        }

        public string GetFields(ModuleSequeceEnum moduleSequece, AssetFieldSequeceEnum fieldSequece, OrderBySequenceEnum orderBySequence, int pageSize, int pageNumber)
        {
            return string.Format("/values/{0}/{1}/{2}/{3}/{4}", (int)moduleSequece, (int)fieldSequece, (int)orderBySequence, pageSize, pageNumber);
        }

        /// <summary>
        /// Lock and unlock share the /records/module/seq prefix and differ only in the last
        /// segment, e.g. (3, 7) gives "/records/3/7/lock".
        /// </summary>
        public string RECORDLOCK(int module, int seq)
        {
            return string.Format("/records/{0}/{1}/lock", module, seq);
        }

        public string RECORDUNLOCK(int module, int seq)
        {
            return string.Format("/records/{0}/{1}/unlock", module, seq);
        }
    }
}
