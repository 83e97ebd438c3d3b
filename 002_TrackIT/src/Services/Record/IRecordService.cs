/*
 * Locks and unlocks a record named by module id and sequence number; locking also returns a
 * confirm-dialog value through an out parameter.
 */
using TrackIT.Models;
using TrackIT.Services.HelpDesk;
using TrackIT.Services.Response;




namespace TrackIT.Services.Record
{
    public interface IRecordService
    {
        string RecordLock(int moduleId, int seq, out int confirmDialog);
        string RecordUnLock(int moduleId, int seq);
    }
}
