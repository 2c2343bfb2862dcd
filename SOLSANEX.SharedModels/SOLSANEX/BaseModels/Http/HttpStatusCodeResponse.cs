/*
 * Describes the outcome of an HTTP call, sorting StatusCode into success, client-error and
 * server-error ranges and carrying an optional application error code.
 */
using SOLSANEX.SharedModels;
using System.Net;

namespace SOLSANEX.BaseModels.Http
{
    public class HttpStatusCodeResponseModel
    {
        public bool IsSuccessStatusCode
        {
            get
            {
                int val = (int)this.StatusCode;
                // An application error code overrides a 2xx status: 200 with IMS_ErrCode set to
                // Cognito_SyncPassword_OK is not a success.
                return !this.IMS_ErrCode.HasValue && (200 <= val && val <= 299);
            }
        }

        public HttpStatusCode StatusCode { get; set; }

        public string Message { get; set; }

        public ErrorCodes? IMS_ErrCode { get; set; }
        public string IMS_ErrCodeMsg { get; set; }

        public bool IsServiceUnavailableErr
        {
            get => this.StatusCode == HttpStatusCode.ServiceUnavailable;
        }

        /// <summary>
        /// Covers 500 to 599, so a 503 response is both this and IsServiceUnavailableErr.
        /// </summary>
        public bool IsServerSideErr
        {
            get
            {
                int val = (int)this.StatusCode;
                return (500 <= val && val <= 599);
            }
        }

        public bool IsClientSideErr
        {
            get
            {
                int val = (int)this.StatusCode;
                return (400 <= val && val <= 499);
            }
        }
    }
    public class BaseHttpResponseModel
    {
        /// <summary>
        /// Stored as assigned, not derived from StatusCode.
        /// </summary>
        public bool IsSuccessStatusCode { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public string Message { get; set; }
    }
}
