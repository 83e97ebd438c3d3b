using System.Collections.Generic;
using Newtonsoft.Json;
using TrackIT.Models;
using TrackIT.Services.Request;
using TrackIT.Services.Response;
using TrackIT.Services.Search;
using TrackIT.Utils;
using System.Threading.Tasks;
using TrackIT.Services.HelpDesk.v2019_02;

namespace TrackIT.Services.HelpDesk
{
    /// <summary>
    /// Ids of modules; Tickets and Assignments must keep the same values as in ModuleSequeceEnum.
    /// </summary>
    public enum Module
  {
    /// <summary>
    /// The ticket.
    /// </summary>
    Tickets = 24, 

    /// <summary>
    /// The assignment.
    /// </summary>
    Assignments = 27,
    /// <summary>
    /// Solution has no entry in ModuleSequeceEnum, so it only exists as a Module.
    /// </summary>
    Solution = 74
  }
    /// <summary>
    /// Main help desk contract. The paged methods take pageSize and pageNumber, and 0 for both
    /// returns all records.
    /// </summary>
    public interface IHelpDeskService
    {
        /// <summary>
        /// Get a Ticket
        /// </summary>
        /// <param name="ticketId">Ticket Id to return.</param>
        Models.Ticket GetTicketAsync(int ticketId);

        /// <summary>
        /// Get a tickets categories
        /// </summary>
        /// <param name="parentCategoryId">Parent Category Id.</param>
        /// <param name="pageSize">Number rows to be return in a request, use 0 to get all the records</param>
        /// <param name="pageNumber">Current page number, use 0 to get all the records</param>
        RootCategory GetCategoriesById(int parentCategoryId, int pageSize = 0, int pageNumber = 0);

        /// <summary>
        /// Gets all tickets.
        /// </summary>
        /// <returns></returns>
        List<Ticket> GetAllTickets();

        /// <summary>
        /// Get Ticket Assignments.
        /// </summary>
        /// <param name="ticketId">Ticket id to get Assignments for.</param>
        /// <param name="pageSize">Number rows to be return in a request, use 0 to get all the records</param>
        /// <param name="pageNumber">Current page number, use 0 to get all the records</param>
        /// <returns>A list of Ticket Assignments</returns>
        List<Assignments> GetTicketAssignments(int ticketId, int pageSize = 0, int pageNumber = 0);

        /// <summary>
        /// Get Ticket Note.
        /// </summary>
        /// <param name="ticketId">Ticket id to get Note for.</param>
        /// <param name="pageSize">Number rows to be return in a request, use 0 to get all the records</param>
        /// <param name="pageNumber">Current page number, use 0 to get all the records</param>
        /// <returns>A list of notes</returns>
        TicketNote GetTicketDetailNotes(int ticketId, int pageSize = 0, int pageNumber = 0);


        /// <summary>
        /// Get Ticket attachment.
        /// </summary>
        /// <param name="ticketId">Ticket id to get attachment for.</param>
        /// <param name="pageSize">Number rows to be return in a request, use 0 to get all the records</param>
        /// <param name="pageNumber">Current page number, use 0 to get all the records</param>
        /// <returns>A list of Ticket attachment</returns>
        List<TicketAttachment> GetTicketAttachments(int ticketId, int pageSize = 0, int pageNumber = 0);
        /// <summary>
        /// Get Ticket Templates.
        /// </summary>
        RootTemplate GetTicketTemplates();

        // Ticket assignment operation

        /// <summary>
        /// Get Assignment.
        /// </summary>
        /// <param name="assignmentId">Assignment Id to return.</param>
        Assignments GetAssignmentAsync(int assignmentId);

        /// <summary>
        /// Get Assignment Note.
        /// </summary>
        /// <param name="assignmentId">Assignment id to get Note for.</param>
        /// <param name="pageSize">Number rows to be return in a request, use 0 to get all the records</param>
        /// <param name="pageNumber">Current page number, use 0 to get all the records</param>
        /// <returns>A list of Assignment Note</returns>
        RootAssignmentNote GetAssignmentDetailNotes(int assignmentId, int pageSize = 0, int pageNumber = 0);



        /// <summary>
        /// Get Assignment dependency successors.
        /// </summary>
        /// <param name="assignmentId">Assignment id to get successors for.</param>
        /// <param name="pageSize">Number rows to be return in a request, use 0 to get all the records</param>
        /// <param name="pageNumber">Current page number, use 0 to get all the records</param>
        /// <returns>A list of Assignment successors.</returns>
        List<AssignmentDependencies> GetAssignmentSuccessors(int assignmentId, int pageSize = 0, int pageNumber = 0);


        /// <summary>
        /// Get Assignment dependency predecessors.
        /// </summary>
        /// <param name="assignmentId">Assignment id to get predecessors for.</param>
        /// <param name="pageSize">Number rows to be return in a request, use 0 to get all the records</param>
        /// <param name="pageNumber">Current page number, use 0 to get all the records</param>
        /// <returns>A list of Assignment predecessors.</returns>
        List<AssignmentDependencies> GetAssignmentPredecessors(int assignmentId, int pageSize = 0, int pageNumber = 0);

        /// <summary>
        ///Get Assignment attachment.
        /// </summary>
        /// <param name="assignmentId">Assignment id to get attachment for.</param>
        /// <param name="pageSize">Number rows to be return in a request, use 0 to get all the records</param>
        /// <param name="pageNumber">Current page number, use 0 to get all the records</param>
        /// <returns>A list of Assignment attachment</returns>
        List<AssignmentAttachment> GetAssignmentAttachments(int assignmentId, int pageSize = 0, int pageNumber = 0);


        /// <summary>
        /// Takes a request model but returns a Ticket; the resolution note is required here, unlike
        /// in CreateAssignment.
        /// </summary>
        Ticket CreateTicket(TicketRequest ticket, Models.Note resolutionNote,bool isEditMode=false);

        /// <summary>
        /// Returns the rows of a view, typed by the caller as T.
        /// </summary>
        List<T> GetViewList<T>(SystemView view);

        /// <summary>
        /// Get the views(workspaces) basic info.
        /// </summary>
        /// <param name="workSpace">Work space name.  Defaults to helpdesk.</param>
        /// <returns></returns>
        List<SystemView> GetSystemViews(string workSpace = "helpdesk");

        /// <summary>
        /// Gets the permissions of the current user.
        /// </summary>
        PermissionsView GetPermissions();

        /// <summary>
        /// With isLookup true the result holds lookup items instead of the default result rows, so
        /// T must match that choice.
        /// </summary>
        PaginationResult<T> GetFieldSequences<T>(ModuleSequeceEnum moduleSequece, FieldSequeceEnum fieldSequece, OrderBySequenceEnum orderBySequence = OrderBySequenceEnum.OrderByDefaultSequence, int? filterBySeq = null, int pageSize = 0, int pageNumber = 0, bool isLookup = false);

        /// <summary>
        /// Maps a view to its module id so records from that view can be fetched by module.
        /// </summary>
        int GetModuleIdFromSystemView(SystemView systemView);

        Ticket GetFields(ModuleSequeceEnum moduleSequece);


        /// <summary>
        /// The only asynchronous call here, returning the raw bytes of the download with that id.
        /// </summary>
        Task<byte[]> DownloadAsync(int downloadId);

        /// <summary>
        /// Returns a plain list with no filter argument, unlike GetFieldSequences which returns a
        /// paged result.
        /// </summary>
        List<T> GetNoteSequence<T>(ModuleSequeceEnum moduleSequece, NoteFieldSequeceEnum fieldSequece, OrderBySequenceEnum orderBySequence = OrderBySequenceEnum.OrderByDefaultSequence, int pageSize = 0, int pageNumber = 0);
    }
}
