/*
 * Carries a raw HTTP reply together with the Message and Code that RequestService parses from an
 * error body.
 */
using System.Net;
using System.Net.Http;

namespace TrackIT.Services.Response
{
    public class HttpResponse
    {
        public string Status { get; set; }
        public string Message { get; set; }
        public string Code { get; set; }
        public HttpResponseMessage httpResponseMessage { get; set; }
        public HttpStatusCode HttpStatusCode { get; set; }
        public string Contents { get; set; }
    }
}
