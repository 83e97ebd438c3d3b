/*
 * Runs a paged search through RequestService's authenticated call and deserializes the reply into
 * SearchResult<TResult>.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using TrackIT.DependencyServices;
using TrackIT.Helpers;
using TrackIT.Models;
using TrackIT.Services.Request;
using TrackIT.Services.Response;
using Xamarin.Forms;


namespace TrackIT.Services.Search
{
    public class SearchService : ISearchService
    {
        const int RECORDLIMIT = 30;
        readonly IRequestService _requestService;
        public SearchService(IRequestService requestService)
        {
            _requestService = requestService;
        }

        /// <summary>
        /// The options go out as a JSON body, so the request is a POST. PageNumber is zero-based
        /// here and the server gets it plus one; the option moves on only after a successful reply,
        /// so repeated calls walk the pages. PageNumber 0 sends "1" and leaves 1, and the next call
        /// sends "2". A failure status returns null.
        /// </summary>
        public SearchResult<TResult> SearchAsync<TResult>(SearchRequestOptions searchOption)
        {
            SearchResult<TResult> searchResults = null;
            var reqParams = new Dictionary<string, object>
            {
                { "Term", searchOption.Term },
                {"Mode",searchOption.Mode.ToString()
                },
                {"PageSize", searchOption.PageLimit.ToString()},
                { "ModuleId",searchOption.ModuleId.ToString()},
                { "PageNumber", (searchOption.PageNumber + 1).ToString() },
                {"ResultFields",searchOption.FieldsToReturn},
                {"MaxContentLength",searchOption.MaxContentLength}
            };

            var httpResp = _requestService.HttpRequestPostAsync<SearchResult<TResult>>(reqParams, URLManager.Instance.SEARCH ?? "");
            if (httpResp.httpResponseMessage.IsSuccessStatusCode)
            {
                var response = httpResp.httpResponseMessage.Content.ReadAsStringAsync().Result;

                searchResults = JsonConvert.DeserializeObject<SearchResult<TResult>>(response);
                searchOption.PageNumber = searchOption.PageNumber + 1;
            }

            return searchResults;
        }
    }
}
