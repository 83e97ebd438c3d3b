/*
 * Extends the help desk service with a generic record fetch by module and record id, and a
 * priority lookup with the same parameters as IAssignmentService_2019_02's.
 */
using Newtonsoft.Json;
using TrackIT.Models;
using TrackIT.Services.Request;
using TrackIT.Services.Response;
using TrackIT.Services.Search;
using TrackIT.Utils;

namespace TrackIT.Services.HelpDesk.v2019_02
{
    public interface IHelpDeskService_2019_02: IHelpDeskService
    {
        T GetRecord<T>(int moduleId, int recordId);

        Priorityhierarchy GetPriorityhierarchy(int categoryId, int requestorId, int locationId, int departmentId);
    }
}
