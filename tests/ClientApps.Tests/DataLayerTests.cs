/*
 * Drives the data layer's web requests against the shared Backend fixture. Each test queues canned
 * replies by path, takes a request object from WebServiceRequest.WebRequestsDict, calls
 * SetParameters and then GetReply, and checks the returned status and reply. It also checks what
 * Backend recorded in Requests: method, query, content type, body and Authorization header. A
 * successful login keeps its token in static WebServiceRequest state, and later requests in the
 * same process read that token.
 */
using System;
using System.Collections.Generic;
using AlvoMex;
using DataLayer;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ClientApps.Tests
{
    /// <summary>
    /// Tests in the "Backend" collection share one Backend instance and xUnit runs them one after
    /// another, so queued replies and the static token are never touched by two tests at once.
    /// </summary>
    [Collection("Backend")]
    public class DataLayerTests
    {
        private const string TokenPath = "/bo/connect/token";
        private const string ModelsPath = "/ICAPI/api/Vehicle/Models";
        private readonly Backend _backend;

        public DataLayerTests(Backend backend)
        {
            _backend = backend;
            // Clear runs before every test, so each test starts from its own queued replies and
            // Requests[0] is that test's first call.
            _backend.Clear();
        }

        private static RequestStatus_e Login(out JToken reply)
        {
            var login = WebServiceRequest.WebRequestsDict[DataRequest_e.DR_LOGIN];
            login.SetParameters(new Dictionary<string, string> { { "username", "ann@site" }, { "password", "p w&" }, { "grant_type", "password" } });
            return login.GetReply(out reply);
        }

        private static RequestStatus_e GetModels(out JToken reply)
        {
            var models = WebServiceRequest.WebRequestsDict[DataRequest_e.GetVehiclesManufacturersAndModels];
            models.SetParameters(new Dictionary<string, string> { { "lang", "en" } });
            return models.GetReply(out reply);
        }

        /// <summary>
        /// Each row maps a status to a result: 200 gives OK, 404 gives BadRequest, and 500 with a
        /// body that is not JSON gives Error.
        /// </summary>
        [Theory]
        [InlineData(200, "{\"manufacturers\":[]}", RequestStatus_e.OK)]
        [InlineData(404, "{\"error\":\"none\"}", RequestStatus_e.BadRequest)]
        [InlineData(500, "server fault", RequestStatus_e.Error)]
        public void GetGivesTheStatusAndJsonOfTheReply(int status, string body, RequestStatus_e expected)
        {
            _backend.Reply(ModelsPath, status, body);

            Assert.Equal(expected, GetModels(out JToken reply));

            // Both sides pass through JToken.ToString, so formatting differences in the body do
            // not matter. On Error the reply must be null rather than the raw text.
            Assert.Equal(expected == RequestStatus_e.Error ? null : JToken.Parse(body).ToString(), reply?.ToString());
            Assert.Equal("GET", _backend.Requests[0].Method);
            Assert.Equal("?lang=en&", _backend.Requests[0].Query);
        }

        [Fact]
        public void PostJsonSendsTheParametersAsTheBody()
        {
            // The reply body is a JSON string literal, so the parsed token prints as 5f0c without
            // quotes. A POST is reported as Success, not OK.
            _backend.Reply("/ICAPI/api/AppReport", 200, "\"5f0c\"");
            var report = WebServiceRequest.WebRequestsDict[DataRequest_e.SendGeneralReport];
            report.SetParameters(new { SerialNumber = "SN1", Passed = true });

            Assert.Equal(RequestStatus_e.Success, report.GetReply(out JToken reply));

            Assert.Equal("5f0c", reply.ToString());
            var received = _backend.Requests[0];
            Assert.Equal("POST", received.Method);
            Assert.Equal("application/json", received.ContentType);
            Assert.Equal("{\"SerialNumber\":\"SN1\",\"Passed\":true}", received.Body);
        }

        [Fact]
        public void LoginStoresTheTokenAndSendsItOnTheNextCall()
        {
            var expires = new DateTime(2100, 1, 2, 3, 4, 5, DateTimeKind.Utc);
            string token = Backend.Token(expires, "Installer", "Admin");
            _backend.Reply(TokenPath, 200, "{\"access_token\":\"" + token + "\"}");
            _backend.Reply(ModelsPath, 200, "{}");

            Assert.Equal(RequestStatus_e.OK, Login(out JToken reply));

            // The reply is not the server's body: it carries LoginStatus, ExpirationTime and
            // roles, read from the returned token.
            Assert.Equal((int)LoginStatus_e.OK, (int)reply["LoginStatus"]);
            Assert.Equal(expires, reply["ExpirationTime"].ToObject<DateTime>());
            Assert.Equal(new[] { "Installer", "Admin" }, reply["roles"].ToObject<string[]>());
            var form = _backend.Requests[0];
            Assert.Equal("application/x-www-form-urlencoded", form.ContentType);
            // Form encoding turns @ into %40, the space into %20 and & into %26, keeping parameter
            // order.
            Assert.Equal("username=ann%40site&password=p%20w%26&grant_type=password", form.Body);
            // The login call itself goes out without an Authorization header.
            Assert.Null(form.Authorization);

            Assert.Equal(RequestStatus_e.OK, GetModels(out _));
            // The header is expected exactly, with two spaces between "bearer" and the token.
            Assert.Equal("bearer  " + token, _backend.Requests[1].Authorization);
        }

        /// <summary>
        /// A 400 reply is read for its error field: the number 2 maps to BLOCKED and
        /// "invalid_grant" maps to a wrong user or password.
        /// </summary>
        [Theory]
        [InlineData("{\"error\":2}", LoginStatus_e.BLOCKED)]
        [InlineData("{\"error\":\"invalid_grant\"}", LoginStatus_e.ERR_WRONG_USER_PASS)]
        public void LoginRefusedGivesTheServersLoginStatus(string body, LoginStatus_e expected)
        {
            _backend.Reply(TokenPath, 400, body);

            Assert.Equal(RequestStatus_e.BadRequest, Login(out JToken reply));

            Assert.Equal((int)expected, (int)reply["LoginStatus"]);
            // A refused login must leave AccessToken null.
            Assert.Null(WebServiceRequest.AccessToken);
        }

        [Theory]
        [InlineData(DataRequest_e.DownloadPDF, "/ICCertToolAPI/api/certificate/download/c1")]
        [InlineData(DataRequest_e.GetSystemValidationShieldInit, "/ICSystemValidationToolAPI/api/SystemUnitsInfo")]
        public void BytesComeBackAsSent(DataRequest_e dataRequest, string path)
        {
            // The bytes include 0x00, 0xff and 0x80, which would not survive a round trip through
            // text, so a byte-for-byte match shows the reply was kept as raw bytes.
            var pdf = new byte[] { 0x25, 0x50, 0x44, 0x46, 0x00, 0xff, 0x80 };
            _backend.Reply(path, 200, pdf);
            var download = WebServiceRequest.WebRequestsDict[dataRequest];
            // For the download request, "c1" becomes the last path segment.
            download.SetParameters(new[] { "c1" });

            Assert.Equal(RequestStatus_e.OK, download.GetReply(out byte[] reply));

            Assert.Equal(pdf, reply);
        }

        [Fact]
        public void ExpiredTokenRefusesRequestsUntilTheNextLogin()
        {
            string fresh = Backend.Token(DateTime.UtcNow.AddHours(1), "Installer");
            // Two replies are queued on the token path, and the test relies on them being served
            // in order: the first login gets a token that expired a second ago, and the relogin
            // gets the fresh one.
            _backend.Reply(TokenPath, 200, "{\"access_token\":\"" + Backend.Token(DateTime.UtcNow.AddSeconds(-1), "Installer") + "\"}");
            _backend.Reply(TokenPath, 200, "{\"access_token\":\"" + fresh + "\"}");
            _backend.Reply(ModelsPath, 200, "{}");
            Assert.Equal(RequestStatus_e.OK, Login(out _));

            // The expired token is caught before sending. The reply is a bare integer holding
            // ERR_CONNECTION_TIMEOUT, and Backend sees only the login request.
            Assert.Equal(RequestStatus_e.RequestStatusFailTokenExpired, GetModels(out JToken refused));
            Assert.Equal((int)LoginStatus_e.ERR_CONNECTION_TIMEOUT, (int)refused);
            Assert.Single(_backend.Requests);

            Assert.Equal(RequestStatus_e.OK, Login(out JToken relogin));
            Assert.Equal((int)LoginStatus_e.OK, (int)relogin["LoginStatus"]);
            Assert.Equal(RequestStatus_e.OK, GetModels(out _));
            // Index 2 is the models call, after the first login (0) and the relogin (1).
            Assert.Equal("bearer  " + fresh, _backend.Requests[2].Authorization);
        }
    }
}
