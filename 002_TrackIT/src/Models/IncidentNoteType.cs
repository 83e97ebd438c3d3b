/*
 * Kinds of incident note, numbered from 1, so the default value 0 has no name.
 */
namespace TrackIT.Models
{
    public enum IncidentNoteType
    {
        TicketDescription = 1,
        TechnicianNote = 2,
        TicketResolution = 3
    }
}
