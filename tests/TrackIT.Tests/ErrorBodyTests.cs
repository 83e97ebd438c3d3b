using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using TrackIT.Services.Request;
using TrackIT.Services.Response;
using Xunit;

namespace TrackIT.Tests
{
    /// <summary>
    /// Every alert that shows a server error reads Message and Code from the first entry of the
    /// error body, which the server may send as one object or as an array.
    /// </summary>
    public class ErrorBodyTests
    {
        [Theory]
        [InlineData("{\"Message\":\"Asset name in use\",\"Code\":\"WebApi.Asset.003\"}")]
        [InlineData("[{\"Message\":\"Asset name in use\",\"Code\":\"WebApi.Asset.003\"},{\"Message\":\"other\"}]")]
        public void FirstEntryGivesMessageAndCode(string body)
        {
            var first = JsonConvert.DeserializeObject<List<HttpResponse>>(body, new SingleOrMultiObjectJSONConverter<HttpResponse>()).FirstOrDefault();

            Assert.Equal("Asset name in use", first.Message);
            Assert.Equal("WebApi.Asset.003", first.Code);
        }
    }
}
