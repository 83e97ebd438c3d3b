/*
 * Wraps the asset web API. Each method builds a URL from URLManager.Instance, sometimes with a
 * dictionary body, and sends it through the injected request service's HttpRequestPostAsync. It
 * then blocks on .Result to read the response body and deserializes it with Newtonsoft.Json. The
 * request service is the only shared state and is set once in the constructor. Failure handling
 * differs by method: CreateAsset maps the server's error code to a typed exception, GetAsset and
 * GetData return null, and the others throw a plain Exception with the response message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json;
using TrackIT.Helpers;
using TrackIT.Models;
using TrackIT.Resources;
using TrackIT.Services.Request;
using TrackIT.Services.Response;
using TrackIT.Utils;
using TrackIT.Validation;
using Xamarin.Forms;

namespace TrackIT.Services.Asset
{
    public class AssetService:IAssetService
    {
        /// <summary>
        /// Every HTTP call in this class goes through this instance.
        /// </summary>
        protected readonly IRequestService _requestService;
        public AssetService(IRequestService requestService)
        {
            _requestService = requestService;
        }

        /// <summary>
        /// Builds the property map, posts it, and returns the Asset from the deserialized
        /// RootAssets. Zero IDs and empty strings are sent as null. The (object) casts are needed
        /// because a conditional between null and int has no common type.
        /// </summary>
        public Models.Asset CreateAsset(Models.Asset asset,bool isEditMode=false)
        {
            RootAssets rootData = new RootAssets();

            //Request body
            var requestBody = new Dictionary<string, dynamic>
            {
                { "7", asset.AssetName?.Value },
                { "27", string.IsNullOrEmpty(asset.SerialNumber.Value)?null:asset.SerialNumber.Value },
                { "81", asset.Seq_TIAssetType.Value==0?null:(object)asset.Seq_TIAssetType.Value },
                { "32",asset.Seq_Location.Value==0?null:(object)asset.Seq_Location.Value},
                { "41",asset.Department.Value },
                { "31", asset.Seq_Owner.Value==0?null:(object)asset.Seq_Owner.Value },
                { "12",string.IsNullOrEmpty(asset.AssetTag.Value)?null: asset.AssetTag.Value },
                {"101", asset.LastScannedDate.Value}
            };

            //Create new assset
            if (!isEditMode)
            {
                // Only a new asset gets key "100" set to GenResources.Mobile, so edits leave it
                // out of the body.
                requestBody.Add("100", GenResources.Mobile);
            }

            // The property map is sent nested under a single "Properties" key.
            var finalRequestBody = new Dictionary<string, dynamic>
            {
                { "Properties", requestBody },
            };

            HttpResponse httpResponse=null;
            // response
            if (!isEditMode)
            {
                httpResponse = _requestService .HttpRequestPostAsync<RootAssets>(finalRequestBody,URLManager.Instance.ASSET);               
            }
            else
            {
                // In edit mode the same POST goes to the asset URL plus the AssetID, for example
                // ASSET/42 for asset 42.
                httpResponse = _requestService.HttpRequestPostAsync<RootAssets>(finalRequestBody, $"{URLManager.Instance.ASSET}/{asset.AssetID.Value}");
            }

            if (httpResponse.httpResponseMessage.IsSuccessStatusCode)
            {
                // Convert json to object
                rootData = JsonConvert.DeserializeObject<RootAssets>(httpResponse.httpResponseMessage.Content.ReadAsStringAsync().Result);
            }
            else
            {
                // Code "WebApi.Asset.003" becomes DuplicateAssetNameException, so callers can
                // catch that case apart from other failures. Other failures become CustomException
                // with the server's message and code.
                if (httpResponse.Code == "WebApi.Asset.003")
                    throw new DuplicateAssetNameException(httpResponse.Message, httpResponse.Code);
                else
                    throw new CustomException(httpResponse.Message, httpResponse.Code);
            }

            // rootData is replaced only on success, so this is the Asset parsed from the response
            // body.
            return rootData.Asset;
        }

        /// <summary>
        /// Returns an Asset by posting with no body to ASSET/{assetId}. DateTimeZoneHandling.Local
        /// converts parsed dates to the device's local time.
        /// </summary>
        public Models.Asset GetAssetAsync(int assetId)
        {
            RootAssets assetRoot = new RootAssets();

            var httpResponse = _requestService.HttpRequestPostAsync<RootAssets>(null, $"{URLManager.Instance.ASSET}/{assetId}");
            if (httpResponse.httpResponseMessage.IsSuccessStatusCode)
            {
                assetRoot = JsonConvert.DeserializeObject<RootAssets>(httpResponse.httpResponseMessage.Content.ReadAsStringAsync().Result, new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.Local });

                return assetRoot.Asset;
            }

            throw new Exception(httpResponse.Message);
        }


        /// <summary>
        /// Fetches one page of asset types under parentCategoryId. A null URL from URLManager is
        /// replaced by an empty string.
        /// </summary>
        public RootAssetType GetAssetTypeById(int parentCategoryId, int pageSize = 0, int pageNumber = 0)
        {
            //Add pagination parameters to URL
            var url = URLManager.Instance.GET_ASSETTYPE_BY_ID(parentCategoryId,pageSize, pageNumber);
                      
            var httpResponse = _requestService.HttpRequestPostAsync<RootAssetType>(null, url ?? "");
            if (httpResponse.httpResponseMessage.IsSuccessStatusCode)
            {
                var rsResult = JsonConvert.DeserializeObject<RootAssetType>(httpResponse.httpResponseMessage.Content.ReadAsStringAsync().Result);
                // The list is re-sorted ascending by Type, so callers get that order whatever
                // order the server sends.
                rsResult.AssetTypes = rsResult.AssetTypes.OrderBy(x => x.Type).ToList();
                return rsResult;
            }

            throw new Exception(httpResponse.Message);            
        }

        /// <summary>
        /// Fetches a module's field definitions from the GetTicketFields URL and parses the whole
        /// body as an Asset.
        /// </summary>
        public Models.Asset GetFields(ModuleSequeceEnum moduleSequece)
        {
            var httpResponse = _requestService.HttpRequestPostAsync<Models.Asset>(null, URLManager.Instance.GetTicketFields(moduleSequece) ?? "");

            if (httpResponse.httpResponseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<Models.Asset>(httpResponse.httpResponseMessage.Content.ReadAsStringAsync().Result);
            }

            throw new Exception(httpResponse.Message);
        }

        public PaginationResult<T> GetFieldSequences<T>(ModuleSequeceEnum moduleSequece, AssetFieldSequeceEnum fieldSequece,OrderBySequenceEnum orderBySequence=OrderBySequenceEnum.OrderByDefaultSequence,int? filterBySeq=null, int pageSize = 0, int pageNumber = 0, bool islookup = false)
        {
            HttpResponse httpResponse = new HttpResponse();
            // When filterBySeq is set, the URL comes from GET_ASSIGNTOTECHBYGROUPID and the
            // ordering and paging arguments are not used. Otherwise GetFields builds the URL from
            // the module, field, order and paging values.
            string url = filterBySeq == null ? URLManager.Instance.GetFields(moduleSequece, fieldSequece, orderBySequence, pageSize, pageNumber) ?? "" : URLManager.Instance.GET_ASSIGNTOTECHBYGROUPID(filterBySeq);
            httpResponse = _requestService.HttpRequestPostAsync<PaginationResult<T>>(null, url);

            if (httpResponse.httpResponseMessage.IsSuccessStatusCode)
            {
                var res = httpResponse.httpResponseMessage.Content.ReadAsStringAsync().Result;
                // Lookup and filtered responses are parsed as a bare JSON array and wrapped in a
                // PaginationResult whose count is the element count, so a three-item array gives
                // count 3. Other responses are parsed directly in the paged shape.
                if (islookup || filterBySeq != null)
                {
                    var data = JsonConvert.DeserializeObject<List<T>>(res);
                    return new PaginationResult<T>() { count = data.Count, Results = data };
                }

                return JsonConvert.DeserializeObject<PaginationResult<T>>(res);
            }

            throw new Exception(httpResponse.Message);
        }

        /// <summary>
        /// Looks up assets by a scanned tag, sent as AssetTag. A failed response returns null
        /// instead of throwing, so callers must check for null.
        /// </summary>
        public AssetList GetAsset(string scanResult)
        {
            HttpResponse httpResponse = new HttpResponse();
            var requestBody = new Dictionary<string, dynamic>
            {
                { "AssetTag", scanResult }
            };

            httpResponse = _requestService .HttpRequestPostAsync<AssetList>(requestBody, URLManager.Instance.GETASSET);

            if (httpResponse.httpResponseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<AssetList>(httpResponse.httpResponseMessage.Content.ReadAsStringAsync().Result);
            }
            return null;
        }

        /// <summary>
        /// Sends the module, field and ordering enums as their int values, with paging and an
        /// optional search string, and parses dates as local time.
        /// </summary>
        public PaginationResult<T> GetData<T>(ModuleSequeceEnum moduleSequece, FieldSequeceEnum fieldSequence, OrderBySequenceEnum orderBySequence = OrderBySequenceEnum.OrderByDefaultSequence, int pageSize = 0, int pageNumber = 0,string searchString = null)
        {
            var requestBody = new Dictionary<string, dynamic>
            {
                { "moduleSequence", (int)moduleSequece },
                { "fieldSequence", (int)fieldSequence },
                { "orderByFieldSequence", (int)orderBySequence },
                { "pageSize", pageSize},
                { "pageNumber", pageNumber },
                { "searchString", searchString }
            };
            var httpResponse = _requestService.HttpRequestPostAsync<PaginationResult<T>>(requestBody, URLManager.Instance.GetData());

            if (httpResponse.httpResponseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<PaginationResult<T>>(httpResponse.httpResponseMessage.Content.ReadAsStringAsync().Result, new JsonSerializerSettings
                {
                    DateTimeZoneHandling = DateTimeZoneHandling.Local
                });
            }
            // Unlike most methods here, a failed response returns null rather than throwing.
            return null;
        }
    }
}
