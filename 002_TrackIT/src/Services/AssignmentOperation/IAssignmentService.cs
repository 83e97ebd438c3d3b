using TrackIT.Models;
using TrackIT.Services.HelpDesk;
using TrackIT.Services.Response;
using TrackIT.Services.Search;
using TrackIT.Utils;
using TrackIT.Services.HelpDesk.v2019_02;
using TrackIT.Services.AssignmentOperation.v2019_02;

namespace TrackIT.Services.AssignmentOperation
{
    /// <summary>
    /// Assignment operations; field lookups take AssignmentFieldSequeceEnum ids.
    /// </summary>
    public interface IAssignmentService
    {
        /// <summary>
        /// Get Assignment fields based on module id
        /// </summary>
        /// <param name="moduleSequece">Sequnce number of the module</param>
        Models.Assignments GetFields(ModuleSequeceEnum moduleSequece);
        /// <summary>
        /// The resolution note is optional and is sent with the assignment when given; isEditMode
        /// updates instead of creating.
        /// </summary>
        Models.Assignments CreateAssignment(Models.Assignments assignment,Models.Note resolutionNote = null, bool isEditMode=false);

        /// <summary>
        /// Gets a field by a sequence number
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="moduleSequece">Module id.</param>
        /// <param name="fieldSequece">Field sequence number.</param>
        /// <param name="orderBySequence">Order by column.</param>
        /// <param name="filterBySeq">Filter by sequence nuber.</param>
        /// <param name="pageSize">Number rows to be return in a request, use 0 to get all the records</param>
        /// <param name="pageNumber">Current page number, use 0 to get all the records</param>
        /// <param name="islookup">if check isLook then datalookup response will be returned, by defaul result response wiil be returned.</param>
        /// <returns></returns>
        PaginationResult<T> GetFieldSequences<T>(ModuleSequeceEnum moduleSequece, AssignmentFieldSequeceEnum fieldSequece, OrderBySequenceEnum orderBySequence = OrderBySequenceEnum.OrderByDefaultSequence, int? filterBySeq = null, int pageSize = 0, int pageNumber = 0, bool islookup = false);
        /// <summary>
        /// Gets an Assignment.
        /// </summary>
        /// <returns>The Assignment</returns>
        Models.Assignments GetAssignmentAsync(int assignmentId);
    }
}
