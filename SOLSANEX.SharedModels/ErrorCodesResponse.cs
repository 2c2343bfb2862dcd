/*
 * Pairs an HTTP status code with the error details returned.
 */
using System.Net;

namespace SOLSANEX.SharedModels
{
    public class ErrorCodesResponse
    {
        public HttpStatusCode StatusCode { get; set; }
        public ErrorModel ErrModel { get; set; }
    }
}
