/*
 * Creates a note on either a ticket or an assignment, given the target's id.
 */
using TrackIT.Models;
using TrackIT.Services.HelpDesk;
using TrackIT.Services.Response;
using TrackIT.Utils;




namespace TrackIT.Services.Note
{
    public interface INoteService
    {
        TicketNote CreateNote(Models.Note note, int ticketId);
        AssignmentNote CreateAssignmentNote(Models.Note note, int assignment);
    }
}
