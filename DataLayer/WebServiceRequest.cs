/*
 * Sends HTTP requests to a family of web services, with one instance bound to each DataRequest_e
 * value. Each instance's URL is resolved by the nested WebServiceConnector when the instance is
 * built. GetReply first checks the exp claim of the shared static bearer token, then delegates to
 * the subclass's GetRawReply. For logins, GetReply clears the token beforehand and afterwards may
 * rebuild the reply into a LoginStatus/ExpirationTime/roles object while storing or clearing the
 * token. WebRequestsDict lazily installs a certificate-pinning callback and builds one shared
 * instance per supported request. Because URLs are fixed at construction, WebServiceUrl and
 * BackOfficeUrl must be set before WebRequestsDict is first read.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using AlvoMex;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SimpleLogger;
using System.Security.Claims;
using System.Net;
using System.Net.Security;
using System.IO;

namespace DataLayer
{
    /// <summary>
    /// Subclasses supply SetParameters and the two GetRawReply overloads; this base adds the
    /// token-expiry gate, login reply shaping and a shared POST helper.
    /// </summary>
    public abstract class WebServiceRequest : AbstractRequest
    {
        #region Properties
        /// <summary>
        /// Set once from GetFunctionUrl. Some routes still contain {0}/{1} placeholders, which
        /// nothing in this class fills.
        /// </summary>
        public string Url { get; protected set; }
        public HttpRequestMethod_e Method { get; protected set; }
        public ContentType_e ContentType { get; protected set; }
        public object Parameters { get; protected set; }
        
        /// <summary>
        /// Static pass-through to WebServiceConnector, so a change affects every request built
        /// afterwards; Url values already computed keep the old base.
        /// </summary>
        public static string WebServiceUrl
        {
            get { return WebServiceConnector.WebServiceUrl; }
            set { WebServiceConnector.WebServiceUrl = value; }
        }
        public static string BackOfficeUrl
        {
            get { return WebServiceConnector.BackOfficeUrl; }
            set { WebServiceConnector.BackOfficeUrl = value; }
        }
        /// <summary>
        /// The single bearer token shared by all instances. The login path stores it on success and
        /// clears it otherwise.
        /// </summary>
        public static string AccessToken
        {
            get { return WebServiceConnector.AccessToken; }
            set { WebServiceConnector.AccessToken = value; }
        }
        #endregion

        /// <summary>
        /// Resolves Url immediately, so a request with no route in GetFunctionUrl gets an empty
        /// Url.
        /// </summary>
        public WebServiceRequest(DataRequest_e dataRequest, HttpRequestMethod_e method, ContentType_e contentType)
        {
            this.DataRequest = dataRequest;
            this.Url = WebServiceConnector.GetFunctionUrl(dataRequest);
            Method = method;
            ContentType = contentType;
        }

        public abstract bool SetParameters(object parameters);
        /// <summary>
        /// Expired tokens are refused locally without any network call. Login replies with a
        /// sign-in or bad-result status are replaced with a summary object.
        /// </summary>
        public override RequestStatus_e GetReply(out JToken reply)
        {
            JwtSecurityTokenHandler handler = new JwtSecurityTokenHandler();
            // A login replaces the token, so an expired one must not refuse it.
            if (DataRequest == DataRequest_e.Login) WebServiceConnector.AccessToken = null;

            // The expiry check runs only when a token exists, so a request without a token goes
            // straight to GetRawReply.
            if (!string.IsNullOrEmpty(WebServiceConnector.AccessToken))
            {
                // Reads the exp claim without validating the signature. A malformed token makes
                // ReadJwtToken throw, and a token lacking exp leaves FirstOrDefault null, so
                // reading Value throws.
                string exp = handler.ReadJwtToken(WebServiceConnector.AccessToken).Claims.Where(x => x.Type == "exp").FirstOrDefault().Value;

                // exp is taken as seconds since the Unix epoch; for example, "3600" gives the
                // epoch plus one hour in UTC.
                DateTime expTime = FromUnixTime(Convert.ToInt64(exp));
                // A token whose expiry equals the current instant counts as expired. The reply is
                // ERR_CONNECTION_TIMEOUT wrapped as a JToken.
                if (expTime <= DateTime.UtcNow)
                {
                    reply = JToken.FromObject(LoginStatus_e.ERR_CONNECTION_TIMEOUT);
                    return RequestStatus_e.RequestStatusFailTokenExpired;
                    }
            }

            RequestStatus_e result = GetRawReply(out reply);

            // Only these two statuses are reshaped. A login with any other status returns the raw
            // reply, and the token stays null because it was cleared above.
            if (DataRequest == DataRequest_e.Login &&
                (result == RequestStatus_e.RequestStatusSignInError ||
                 result == RequestStatus_e.RequestStatusWebReqBadResult))
            {
                string[] roles = null;
                DateTime expTime = DateTime.UtcNow;
                LoginStatus_e loginStatus = LoginStatus_e.ERR_WRONG_USER_PASS;
                var json = JToken.FromObject(reply);
                if (result == RequestStatus_e.RequestStatusSignInError || result == RequestStatus_e.RequestStatusWebReqBadResult)
                {
                    try
                    {
                        // The server's error field becomes the login status. Any exception while
                        // reading or converting it falls back to ERR_WRONG_USER_PASS.
                        loginStatus = (LoginStatus_e)Convert.ToInt32(json["error"]);
                    }
                    catch
                    {
                        loginStatus = LoginStatus_e.ERR_WRONG_USER_PASS;
                    }
                    // An error code equal to OK counts as success: the token comes from
                    // access_token, and its exp and role claims feed the reply.
                    if (loginStatus == LoginStatus_e.OK)
                    {
                        WebServiceConnector.AccessToken = json["access_token"].ToString();
                        string exp = handler.ReadJwtToken(WebServiceConnector.AccessToken).Claims.Where(x => x.Type == "exp").FirstOrDefault().Value;
                        expTime = FromUnixTime(Convert.ToInt64(exp));
                        // Collects every claim of type role; a token with none yields an empty
                        // array, which is still added to the reply.
                        roles = handler.ReadJwtToken(WebServiceConnector.AccessToken).Claims.Where(x => x.Type == "role").Select(o => o.Value).ToArray();
                    }
                    else WebServiceConnector.AccessToken = null;
                }

                // ExpirationTime is the token expiry on success and the time of this call
                // otherwise; roles is present only on success.
                JObject response = new JObject { { "LoginStatus", (int)loginStatus }, { "ExpirationTime", expTime } };
                if (roles != null)
                {
                    var array = new JArray(roles);
                    response["roles"] = array;
                }
                // The returned status stays the raw one even on success, so callers must read
                // LoginStatus for the login outcome.
                reply = JToken.FromObject(response);
            }

            return result;
        }

        /// <summary>
        /// Applies the same expiry gate as the JSON overload, returning a null reply when expired,
        /// but does no login handling.
        /// </summary>
        public override RequestStatus_e GetReply(out byte[] reply)
        {
            JwtSecurityTokenHandler handler = new JwtSecurityTokenHandler();

            if (!string.IsNullOrEmpty(WebServiceConnector.AccessToken))
            {
                string exp = handler.ReadJwtToken(WebServiceConnector.AccessToken).Claims.Where(x => x.Type == "exp").FirstOrDefault().Value;

                DateTime expTime = FromUnixTime(Convert.ToInt64(exp));
                if (expTime <= DateTime.UtcNow)
                {
                    reply = null;
                    return RequestStatus_e.RequestStatusFailTokenExpired;
                }
            }

            RequestStatus_e result = GetRawReply(out reply);
            return result;
        }

        /// <summary>
        /// Returns false without a token and applies the same exp rule as GetReply, so malformed
        /// tokens throw here too.
        /// </summary>
        public bool IsLoginStillValid()
        {
            bool isLoginStillValid = true;

            if (string.IsNullOrEmpty(WebServiceConnector.AccessToken))
                return false;

            JwtSecurityTokenHandler handler = new JwtSecurityTokenHandler();
            string exp = handler.ReadJwtToken(WebServiceConnector.AccessToken).Claims.Where(x => x.Type == "exp").FirstOrDefault().Value;

            DateTime expTime = FromUnixTime(Convert.ToInt64(exp));
            if (expTime <= DateTime.UtcNow)
            {
                isLoginStillValid = false;
            }

            return isLoginStillValid;
        }

        /// <summary>
        /// Adds the seconds to the UTC epoch; for example, 86400 gives one day after it. Values
        /// outside DateTime's range make AddSeconds throw.
        /// </summary>
        private DateTime FromUnixTime(long unixTime)
        {
            DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return epoch.AddSeconds(unixTime);
        }

        protected abstract RequestStatus_e GetRawReply(out JToken reply);
        protected abstract RequestStatus_e GetRawReply(out byte[] reply);

        /// <summary>
        /// Posts body with the request's content type and returns the reply as raw bytes, with
        /// the status mapping of WebServiceRequestGet's byte overload.
        /// </summary>
        protected RequestStatus_e PostRawReply(string body, out byte[] reply)
        {
            try
            {
                // An empty or invalid Url throws here, which lands in the general catch and
                // returns Error.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
                // The header is added only when a token is set, so requests made before login go
                // out unauthenticated.
                if (WebServiceConnector.AccessToken != null)
                {
                    request.Headers.Add(HttpRequestHeader.Authorization, "bearer  " + WebServiceConnector.AccessToken);
                }
                // The body is sent as UTF-8. ContentLength is set from the encoded byte count, not
                // from the string length, so non-ASCII text is measured correctly.
                byte[] data = System.Text.Encoding.UTF8.GetBytes(body);
                // The HTTP verb is the enum member's name, and the Content-Type text comes from
                // StringEnum's mapping of ContentType.
                request.Method = Method.ToString();
                request.ContentType = StringEnum.GetStringValue(ContentType);
                request.ContentLength = data.Length;
                // The request stream is written and closed before GetResponse, which sends the
                // request.
                using (var stream = request.GetRequestStream())
                    stream.Write(data, 0, data.Length);

                // HttpWebRequest throws WebException for 4xx and 5xx statuses, so the Error return
                // below is reached only by other non-OK statuses such as 201 or 204.
                using (WebResponse response = request.GetResponse())
                {
                    // The whole response body is buffered in memory before the status is checked,
                    // so a non-OK reply still carries its bytes.
                    MemoryStream ms = new MemoryStream();
                    response.GetResponseStream().CopyTo(ms);
                    reply = ms.ToArray();
                    if (((HttpWebResponse)response).StatusCode == HttpStatusCode.OK)
                        return RequestStatus_e.OK;

                    return RequestStatus_e.Error;
                }
            }
            catch (WebException we)
            {
                // TrustFailure is what a certificate validation callback returning false produces,
                // including the pinning callback installed by WebRequestsDict.
                if (we.Status == WebExceptionStatus.TrustFailure)
                {
                    reply = null;
                    return RequestStatus_e.ErrorTrustFailure;
                }

                if (we.Status == WebExceptionStatus.NameResolutionFailure)
                {
                    reply = null;
                    return RequestStatus_e.ErrorNameResolutionFailure;
                }

                // Other web errors, including HTTP error statuses of any code, return the server's
                // error body as BadRequest. When there is no response, for example on a timeout,
                // we.Response is null and the inner catch returns Error instead.
                try
                {
                    StreamReader streamReader = new StreamReader(we.Response.GetResponseStream());
                    reply = System.Text.Encoding.UTF8.GetBytes(streamReader.ReadToEnd());
                    streamReader.Close();
                    return RequestStatus_e.BadRequest;
                }
                catch (Exception)
                {
                    reply = null;
                    return RequestStatus_e.Error;
                }
            }
            catch (Exception e)
            {
                // Only unexpected non-web exceptions are logged; WebException outcomes are
                // reported through the status alone.
                Log.ToFile("Message: " + e.Message + Environment.NewLine + " StackTrace: " + e.StackTrace);
                reply = null;
                return RequestStatus_e.Error;
            }
        }

        #region Dictionary
        /// <summary>
        /// Built on the first read of WebRequestsDict and kept for the process lifetime.
        /// </summary>
        private static Dictionary<DataRequest_e, WebServiceRequest> _webRequestsDict;

        /// <summary>
        /// Instances are shared, so every caller asking for the same request uses the same object
        /// and its Parameters. A request not listed in InitWebRequestsDict is absent, and indexing
        /// it throws KeyNotFoundException.
        /// </summary>
        public static IReadOnlyDictionary<DataRequest_e, WebServiceRequest> WebRequestsDict
        {
            get
            {
                if (_webRequestsDict == null)
                {
                    // ServicePointManager is process-wide, so this replaces any earlier callback
                    // and pins every HTTPS connection the process makes to these keys.
                    System.Net.ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(
                        new CheckCertificate(new String[] {
                        "MIIBCgKCAQEAuzfNNNx7a8myaJCtSnX/RrohCgiN9RlUyfuI2/Ou8jqJkTx65qsGGmvPrC3oXgkkRLpimn7Wo6h+4FR1IAWsULecYxpsMNzaHxmx1x7e/dfgy5SDN67sH0NO3Xss0r0upS/kqbitOtSZpLYl6ZtrAGCSYP9PIUkY92eQq2EGnI/yuum06ZIya7XzV+hdG82MHauVBJVJ8zUtluNJbd134/tJS7SsVQepj5WztCO7TG1F8PapspUwtP1MVYwnSlcUfIKdzXOS0xZKBgyMUNGPHgm+F6HmIcr9g+UQvIOlCsRnKPZzFBQ9RnbDhxSJITRNrw9FDKZJobq7nMWxM4MphQIDAQAB",
                        "MIIBCAKCAQEAtzLI/ulxpgSFrQwRZN/OTe/IAxiHP6Gr+zymn/DDodrU2G4rU5D7JKQ+hPCe6F/s5SdE9SimP3ve4CrwyK9TL57KBQGTHo9mHDmnTfpatnMEJWbrd3/nWcZKmSUUVOsmx/N/GdUwcI+vsEYq/63rKe3Xn6oEh6PU+YmlNF/bQ5GCNtlmPLG4uYL9nDo+EMg77wZlZnqbGRg9/3FRPDAuX749d3OyXQZswyNWmiuFJpIcpwKz5D8Nrwh5grg2Peqc0zWzvGnK9cyd6P1kjReAM25eSl2ZyR6HtJ0awNVuEzUjXt+bXz3v1vd2wuo+u3gNHEJnawTY+Nbab4vyRKABqwIBAw==",
                            "MIIBCgKCAQEA1Qw6xCr5TuL1vhmXX46IU7EfP8vPnyATbSk6yA99PPdrdjhj2TZgqJteXACAsi9Zf/aH+SVDhudpG1KakOFx49gtDU5v9shJ2bbzGlauK7Z0FOvP+ybjGrodli5qO1iUiUdW/yWgk3BTg9qEdBTDZ54EaDrfjkBaHUpOz0ORO+dW1gBwy1Lue32uOue8MflF9sJgzxNZAiuAzDRH37nekGVtAs8skaam596FGEl8Zk6jOm2pte40LroNA7gz30frsWuNJdmbzoHRRUYylnCH3gIOSUOFtmxzu2TqYUGsydRU34cvxyKyJsyfWVRon/y+Ki/EVRx1QGAXhQJVOYt/BQIDAQAB"
                    }).Validate);

                    InitWebRequestsDict();
                }
                return _webRequestsDict;
            }
        }

        /// <summary>
        /// The subclass chosen for each entry decides the HTTP style: Get, JSON post or URL-encoded
        /// post. Login is the only URL-encoded entry.
        /// </summary>
        private static void InitWebRequestsDict()
        {
            _webRequestsDict = new Dictionary<DataRequest_e, WebServiceRequest>
            {
                { DataRequest_e.Login, new WebServiceRequestPostUrlEncoded(DataRequest_e.Login) },
                { DataRequest_e.InstallationCenterInit, new WebServiceRequestGet(DataRequest_e.InstallationCenterInit) },
                { DataRequest_e.SnInfo, new WebServiceRequestGet(DataRequest_e.SnInfo) },
                { DataRequest_e.UserInfo, new WebServiceRequestGet(DataRequest_e.UserInfo) },
                { DataRequest_e.ModelsInfo, new WebServiceRequestGet(DataRequest_e.ModelsInfo) },
                { DataRequest_e.Models, new WebServiceRequestGet(DataRequest_e.Models) },
                { DataRequest_e.AppInit, new WebServiceRequestGet(DataRequest_e.AppInit) },
                { DataRequest_e.WizardAppReport, new WebServiceRequestPostJson(DataRequest_e.WizardAppReport) },
                { DataRequest_e.ShieldSwUpgradeInit, new WebServiceRequestGet(DataRequest_e.ShieldSwUpgradeInit) },
                { DataRequest_e.PostShieldAppReportUnitVersion, new WebServiceRequestPostJson(DataRequest_e.PostShieldAppReportUnitVersion) },
                { DataRequest_e.PostShieldAppReportFullSystemVersion, new WebServiceRequestPostJson(DataRequest_e.PostShieldAppReportFullSystemVersion) },
                { DataRequest_e.GetShieldProfileVersionFiles, new WebServiceRequestGet(DataRequest_e.GetShieldProfileVersionFiles) },
                { DataRequest_e.GetShieldProfileSpecificFileContents, new WebServiceRequestGet(DataRequest_e.GetShieldProfileSpecificFileContents) },
                { DataRequest_e.PostCloneAppReport, new WebServiceRequestPostJson(DataRequest_e.PostCloneAppReport) },
                { DataRequest_e.PostWhCloneAppReport, new WebServiceRequestPostJson(DataRequest_e.PostWhCloneAppReport) },
                { DataRequest_e.GetCloneProfile, new WebServiceRequestGet(DataRequest_e.GetCloneProfile) },
                { DataRequest_e.GetCloneProfileUnits, new WebServiceRequestGet(DataRequest_e.GetCloneProfileUnits) },
                { DataRequest_e.GetWHCloneProfile, new WebServiceRequestGet(DataRequest_e.GetWHCloneProfile) },
                { DataRequest_e.GetWHCloneProfileUnits, new WebServiceRequestGet(DataRequest_e.GetWHCloneProfileUnits) },
                { DataRequest_e.GetWHCloneProfileUnitFile, new WebServiceRequestGet(DataRequest_e.GetWHCloneProfileUnitFile) },
                { DataRequest_e.PostSwAppReport, new WebServiceRequestPostJson(DataRequest_e.PostSwAppReport)},
                { DataRequest_e.GetWarrantyInit, new WebServiceRequestGet(DataRequest_e.GetWarrantyInit) },
                { DataRequest_e.LicensePlateTypes, new WebServiceRequestGet(DataRequest_e.LicensePlateTypes)  },
                { DataRequest_e.GetSystemConfig, new WebServiceRequestPostJson(DataRequest_e.GetSystemConfig) },
                { DataRequest_e.GetSystemCertificate, new WebServiceRequestGet(DataRequest_e.GetSystemCertificate) },
                { DataRequest_e.PostAppReport, new WebServiceRequestPostJson(DataRequest_e.PostAppReport) },
                { DataRequest_e.OutputData, new WebServiceRequestGet(DataRequest_e.OutputData) },
                { DataRequest_e.PostConfigAppReport, new WebServiceRequestGet(DataRequest_e.PostConfigAppReport) },
                { DataRequest_e.GetProductConfigFFSMap, new WebServiceRequestGet(DataRequest_e.GetProductConfigFFSMap) },
                { DataRequest_e.PostCmpAppReport, new WebServiceRequestPostJson(DataRequest_e.PostCmpAppReport) },
                { DataRequest_e.GetAppSettings, new WebServiceRequestGet(DataRequest_e.GetAppSettings) },
                { DataRequest_e.GetFfsMap, new WebServiceRequestGet(DataRequest_e.GetFfsMap) },
                { DataRequest_e.GetFisheyeCloneProfile, new WebServiceRequestGet(DataRequest_e.GetFisheyeCloneProfile) },
                { DataRequest_e.GetFisheyeCloneProfileUnits, new WebServiceRequestGet(DataRequest_e.GetFisheyeCloneProfileUnits) },
                { DataRequest_e.GetFisheyeCloneProfileUnitFile, new WebServiceRequestGet(DataRequest_e.GetFisheyeCloneProfileUnitFile) },
                { DataRequest_e.GetFisheyeCloneProfileFEW, new WebServiceRequestGet(DataRequest_e.GetFisheyeCloneProfileFEW) },
                { DataRequest_e.GetFisheyeCloneProfileUnitsFEW, new WebServiceRequestGet(DataRequest_e.GetFisheyeCloneProfileUnitsFEW) },
                { DataRequest_e.GetFisheyeCloneProfileUnitFileFEW, new WebServiceRequestGet(DataRequest_e.GetFisheyeCloneProfileUnitFileFEW) },
                { DataRequest_e.UnassignedModels, new WebServiceRequestGet(DataRequest_e.UnassignedModels) },
                { DataRequest_e.GetSystemValidationShieldInit, new WebServiceRequestPostJson(DataRequest_e.GetSystemValidationShieldInit) },
                { DataRequest_e.GetSystemValidationSheildCertificate, new WebServiceRequestGet(DataRequest_e.GetSystemValidationSheildCertificate) },
                { DataRequest_e.PostSystemValidationShieldReport, new WebServiceRequestPostJson(DataRequest_e.PostSystemValidationShieldReport) },
                { DataRequest_e.PostSystemValidationCertificateMail, new WebServiceRequestGet(DataRequest_e.PostSystemValidationCertificateMail) },
                { DataRequest_e.GetSystemValidationMasterUnitsFiles, new WebServiceRequestGet(DataRequest_e.GetSystemValidationMasterUnitsFiles) },
                { DataRequest_e.GetSystemValidationSideRadarUnitFiles, new WebServiceRequestGet(DataRequest_e.GetSystemValidationSideRadarUnitFiles) },
                { DataRequest_e.GetSystemValidationSideRadarUnitsFiles, new WebServiceRequestGet(DataRequest_e.GetSystemValidationSideRadarUnitsFiles) },
            };
        }
        #endregion

        /// <summary>
        /// Escapes the value in slices of at most 32000 characters, so no single EscapeDataString
        /// call sees a longer string. A length of 70000 gives slices of 32000, 32000 and 6000; an
        /// empty value returns empty, and a null value throws.
        /// </summary>
        protected string EscapedString(string value)
        {
            string asc = string.Empty;

            for (int i = 0; i < value.Length; i += 32000)
            {
                int len = value.Length - i > 32000 ? 32000 : value.Length - i;
                asc += Uri.EscapeDataString(value.Substring(i, len));
            }

            return asc;
        }

        /// <summary>
        /// Holds the static URL and token state that every WebServiceRequest reads.
        /// </summary>
        protected static class WebServiceConnector
        {
            /// <summary>
            /// The {0} slot receives one of the service names below; login uses the separate
            /// back-office base instead.
            /// </summary>
            private static string _webServiceURL = @"https://{0}.services.example"; // base URL
            private static string _backOfficeUrl = @"https://backoffice.services.example"; // authentication URL

            #region Services
            private static string _certToolService = "ICCertToolAPI";
            private static string _cloneToolService = "ICCloneToolAPI";
            private static string _whCloneToolService = "ICWHCloneToolAPI";
            private static string _wizardToolService = "ICWizardAPI";
            private static string _alertConfigToolService = "ICAlertConfigToolAPI";
            private static string _installationCenterService = "ICAPI";
            private static string _shieldToolService = "ICShieldToolAPI";
            private static string _fisheyeToolService = "ICFisheyeToolAPI";
            private static string _systemValidationToolService = "ICSystemValidationToolAPI";

            #endregion

            /// <summary>
            /// A replacement base needs a {0} slot to carry the service name: without one,
            /// string.Format drops the name, and stray braces make it throw FormatException.
            /// </summary>
            public static string WebServiceUrl
            {
                get { return _webServiceURL; }
                set { _webServiceURL = value; }
            }
            public static string BackOfficeUrl
            {
                get { return _backOfficeUrl; }
                set { _backOfficeUrl = value; }
            }
            public static string AccessToken { get; set; }

            /// <summary>
            /// Login appends its token path to the back-office base. Every other route formats the
            /// base with a service name and then appends a path; AppInit, for instance, uses ICAPI
            /// with /api/SWVersion.
            /// </summary>
            public static string GetFunctionUrl(DataRequest_e dataRequest)
            {
                switch (dataRequest)
                {
                    case DataRequest_e.Login:
                        return _backOfficeUrl + "/connect/token";

                    case DataRequest_e.Models:
                        return string.Format(_webServiceURL, _installationCenterService) + @"/api/Vehicle/Models";

                    case DataRequest_e.ModelsInfo:
                        return string.Format(_webServiceURL, _installationCenterService) + @"/api/Vehicle/ModelInfo";

                    case DataRequest_e.AppInit:
                        return string.Format(_webServiceURL, _installationCenterService) + @"/api/SWVersion";

                    case DataRequest_e.UserInfo:
                        return string.Format(_webServiceURL, _installationCenterService) + @"/api/UserInfo";

                    case DataRequest_e.InstallationCenterInit:
                        return string.Format(_webServiceURL, _installationCenterService) + @"/api/InstallationCenter/Init";

                    case DataRequest_e.SnInfo:
                        return string.Format(_webServiceURL, _installationCenterService) + @"/api/SnInfo";

                    // Several services share the path /api/AppReport; only the service name placed
                    // in the base tells them apart.
                    case DataRequest_e.PostCmpAppReport:
                        return string.Format(_webServiceURL, _installationCenterService) + @"/api/AppReport";
                    case DataRequest_e.PostSwAppReport:
                        return string.Format(_webServiceURL, _installationCenterService) + @"/api/TechComponent";
                    case DataRequest_e.LicensePlateTypes:
                        return string.Format(_webServiceURL, _installationCenterService) + @"/api/Vehicle/LicensePlateTypes";
                    case DataRequest_e.PostConfigAppReport:
                        return string.Format(_webServiceURL, _installationCenterService) + @"/api/ProductConfig";
                    case DataRequest_e.GetProductConfigFFSMap:
                        return string.Format(_webServiceURL, _installationCenterService) + @"/api/ProductConfigFfsMap";
                    case DataRequest_e.GetAppSettings:
                        return string.Format(_webServiceURL, _installationCenterService) + @"/api/AppSettings";
                    case DataRequest_e.GetFfsMap:
                        return string.Format(_webServiceURL, _installationCenterService) + @"/api/FfsMap";
                    case DataRequest_e.UnassignedModels:
                        return string.Format(_webServiceURL, _installationCenterService) + @"/api/Vehicle/VehicleTypes";
                    case DataRequest_e.WizardAppReport:
                        return string.Format(_webServiceURL, _wizardToolService) + @"/api/AppReport";

                    case DataRequest_e.GetCloneProfile:
                        return string.Format(_webServiceURL, _cloneToolService) + @"/api/ProjectProfile";
                    case DataRequest_e.GetCloneProfileUnits:
                        return string.Format(_webServiceURL, _cloneToolService) + @"/api/ProfileUnit";
                    case DataRequest_e.PostCloneAppReport:
                        return string.Format(_webServiceURL, _cloneToolService) + @"/api/AppReport";

                    case DataRequest_e.GetWHCloneProfile:
                        return string.Format(_webServiceURL, _whCloneToolService) + @"/api/ProjectProfile";
                    case DataRequest_e.GetWHCloneProfileUnits:
                        return string.Format(_webServiceURL, _whCloneToolService) + @"/api/ProfileUnit";
                    case DataRequest_e.GetWHCloneProfileUnitFile:
                        // The path is appended after formatting, so its {0} and {1} survive as
                        // literal placeholders for later substitution.
                        return string.Format(_webServiceURL, _whCloneToolService) + @"/api/ProfileUnit/{0}/ProfileUnitFile/{1}";
                    case DataRequest_e.PostWhCloneAppReport:
                        return string.Format(_webServiceURL, _whCloneToolService) + @"/api/AppReport";

                    case DataRequest_e.ShieldSwUpgradeInit:
                        return string.Format(_webServiceURL, _shieldToolService) + @"/api/ShieldProfile";
                    case DataRequest_e.PostShieldAppReportUnitVersion:
                        return string.Format(_webServiceURL, _shieldToolService) + @"/api/AppReportShieldUnit";
                    case DataRequest_e.PostShieldAppReportFullSystemVersion:
                        return string.Format(_webServiceURL, _shieldToolService) + @"/api/AppReportShieldFullSystem";
                    case DataRequest_e.GetShieldProfileVersionFiles:
                        return string.Format(_webServiceURL, _shieldToolService) + @"/api/ShieldProfileUnit";
                    case DataRequest_e.GetShieldProfileSpecificFileContents:
                        return string.Format(_webServiceURL, _shieldToolService) + @"/api/ShieldProfileUnit/{0}/ProfileUnitFile/{1}";

                    case DataRequest_e.GetWarrantyInit:
                        return string.Format(_webServiceURL, _certToolService) + @"/api/regulations";
                    case DataRequest_e.PostAppReport:
                        return string.Format(_webServiceURL, _certToolService) + @"/api/AppReport";
                    case DataRequest_e.GetSystemConfig:
                        return string.Format(_webServiceURL, _certToolService) + @"/api/regulations/SystemConfig";
                    case DataRequest_e.GetSystemCertificate:
                        return string.Format(_webServiceURL, _certToolService) + @"/api/certificate/download/{0}";

                    case DataRequest_e.OutputData:
                        return string.Format(_webServiceURL, _alertConfigToolService) + @"/api/IHCOutputData";

                    case DataRequest_e.GetFisheyeCloneProfile:
                        return string.Format(_webServiceURL, _fisheyeToolService) + @"/api/ProjectProfile";
                    case DataRequest_e.GetFisheyeCloneProfileUnits:
                        return string.Format(_webServiceURL, _fisheyeToolService) + @"/api/ProfileUnit";
                    case DataRequest_e.GetFisheyeCloneProfileUnitFile:
                        return string.Format(_webServiceURL, _fisheyeToolService) + @"/api/ProfileUnit/{0}/ProfileUnitFile/{1}";
                    case DataRequest_e.GetFisheyeCloneProfileFEW:
                        return string.Format(_webServiceURL, _fisheyeToolService) + @"/api/ProjectProfileFEW";
                    case DataRequest_e.GetFisheyeCloneProfileUnitsFEW:
                        return string.Format(_webServiceURL, _fisheyeToolService) + @"/api/ProfileUnitFEW";
                    case DataRequest_e.GetFisheyeCloneProfileUnitFileFEW:
                        return string.Format(_webServiceURL, _fisheyeToolService) + @"/api/ProfileUnitFEW/{0}/ProfileUnitFile/{1}";


                    case DataRequest_e.GetSystemValidationShieldInit:
                        return string.Format(_webServiceURL, _systemValidationToolService) + @"/api/SystemUnitsInfo";
                    case DataRequest_e.GetSystemValidationSheildCertificate:
                        return string.Format(_webServiceURL, _systemValidationToolService) + @"/api/SystemValidationCert/download/{0}";
                    case DataRequest_e.PostSystemValidationShieldReport:
                        return string.Format(_webServiceURL, _systemValidationToolService) + @"/api/AppReportShieldFullSystem";
                    case DataRequest_e.PostSystemValidationCertificateMail:
                        return string.Format(_webServiceURL, _systemValidationToolService) + @"/api/SystemValidationCert/EmailCertPDF/{0}";
                    case DataRequest_e.GetSystemValidationMasterUnitsFiles:
                        return string.Format(_webServiceURL, _systemValidationToolService) + @"/api/SystemUnitsInfo/GetMasterUnitFilesTAC/{0}";
                    case DataRequest_e.GetSystemValidationSideRadarUnitsFiles:
                        return string.Format(_webServiceURL, _systemValidationToolService) + @"/api/SystemUnitsInfo/GetSideUnitFilesTAC/{0}";
                    case DataRequest_e.GetSystemValidationSideRadarUnitFiles:
                        return string.Format(_webServiceURL, _systemValidationToolService) + @"/api/SystemUnitsInfo/GetSideUnitFiles/{0}";

                    // Unrouted requests get an empty URL, which later makes WebRequest.Create fail
                    // inside PostRawReply.
                    default:
                        return "";
                }
            }
        }
    }

}
