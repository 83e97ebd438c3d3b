using TrackIT.Models;
using TrackIT.Services.HelpDesk;
using TrackIT.Services.Request;
using TrackIT.Services.Response;
using TrackIT.Utils;

namespace TrackIT.Services.Search
{
    /// <summary>
    /// The filter's SearchField and SearchValue must be set before searching.
    /// </summary>
    public interface ISearchService
    {
        /// <summary>
        /// Search the api using the search query.  This should use the advance search request to get the search results.
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="searchRequestOptions">Search request options.  Be sure to set the filters SearchField and SearchValue.</param>
        /// <returns></returns>
        SearchResult<TResult> SearchAsync<TResult>(SearchRequestOptions searchRequestOptions);
    }
}
