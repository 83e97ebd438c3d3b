using System.Collections.Generic;
using TrackIT.Models;
using TrackIT.Services.Request;
using TrackIT.Services.Response;
using TrackIT.Services.Search;
using TrackIT.Utils;

namespace TrackIT.Services.Solutions
{
    /// <summary>
    /// Solution lookups; attachments are returned as the ticket attachment type.
    /// </summary>
    public interface ISolutionService
    {
        /// <summary>
        /// Gets a Solution based on an Id.
        /// </summary>
        /// <param name="id">Solution id.</param>
        /// <returns></returns>
        Solution GetSolutionById(int id);


        /// <summary>
        /// Get Solution attachment.
        /// </summary>
        /// <param name="solutionId">Solution id to get attachment for.</param>
        /// <param name="pageSize">Number rows to be return in a request, use 0 to get all the records</param>
        /// <param name="pageNumber">Current page number, use 0 to get all the records</param>
        /// <returns>A list of Solution attachment</returns>
        List<TicketAttachment> GetSolutionAttachments(int solutionId, int pageSize = 0, int pageNumber = 0);
    }
}
