/*
 * Extends the assignment service with a priority lookup by category, requestor, location and
 * department ids.
 */
using TrackIT.Models;
using TrackIT.Services.HelpDesk;
using TrackIT.Services.Response;
using TrackIT.Services.Search;
using TrackIT.Utils;
using TrackIT.Services.Request;

namespace TrackIT.Services.AssignmentOperation.v2019_02
{
    /// <summary>
    /// Implementers must also provide every IAssignmentService member.
    /// </summary>
    public interface IAssignmentService_2019_02: IAssignmentService
    {
        Priorityhierarchy GetPriorityhierarchy(int categoryId, int requestorId, int locationId, int departmentId);
    }
}
