using TrackIT.Models;
using TrackIT.Services.Request;
using TrackIT.Services.Response;
using TrackIT.Services.Search;
using TrackIT.Utils;

namespace TrackIT.Services.Asset
{
    /// <summary>
    /// Asset operations; field lookups here take AssetFieldSequeceEnum rather than the ticket field
    /// ids.
    /// </summary>
    public interface IAssetService
    {
        /// <summary>
        /// Get Asset fields based on module id
        /// </summary>
        /// <param name="moduleSequece">Sequnce number of the module</param>
        Models.Asset GetFields(ModuleSequeceEnum moduleSequece);

        /// <summary>
        /// With isEditMode true the asset is saved as an edit of an existing record instead of a
        /// new one.
        /// </summary>
        Models.Asset CreateAsset(Models.Asset asset, bool isEditMode = false);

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
        PaginationResult<T> GetFieldSequences<T>(ModuleSequeceEnum moduleSequece, AssetFieldSequeceEnum fieldSequece, OrderBySequenceEnum orderBySequence = OrderBySequenceEnum.OrderByDefaultSequence, int? filterBySeq = null, int pageSize = 0, int pageNumber = 0, bool islookup = false);

        /// <summary>
        /// Gets an Asset.
        /// </summary>
        /// <returns>The Asset</returns>
        Models.Asset GetAssetAsync(int assetId);

        /// <summary>
        /// Looks up assets by the raw text of a scanned code, and the result can list more than one
        /// asset.
        /// </summary>
        AssetList GetAsset(string scanResult);
        /// <summary>
        /// Unlike GetFieldSequences it takes ticket FieldSequeceEnum ids and a search string, with
        /// no optional defaults.
        /// </summary>
        PaginationResult<T> GetData<T>(ModuleSequeceEnum moduleSequece, FieldSequeceEnum fieldSequence, OrderBySequenceEnum orderBySequence, int pageSize, int pageNumber, string searchString);
    }
}
