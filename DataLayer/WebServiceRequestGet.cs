/*
 * Sends HTTP GET requests to a web-service function and turns the outcome into a RequestStatus_e
 * plus the reply body, either as a parsed JSON token or as raw bytes. SetParameters must run
 * first, because it stores the parameters and builds Url from WebServiceConnector.GetFunctionUrl
 * for this DataRequest, and both GetRawReply overloads then read that Url. Each overload adds a
 * bearer Authorization header when WebServiceConnector holds an access token. Each maps TLS trust
 * and DNS failures to their own statuses and reports other HTTP error replies as BadRequest with
 * the error body. Only unexpected non-web exceptions are logged.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AlvoMex;
using SimpleLogger;

namespace DataLayer
{
    public class WebServiceRequestGet:WebServiceRequest
    {
        /// <summary>
        /// Fixes the verb to GET and the content type to JSON; nothing is written to a request
        /// body.
        /// </summary>
        public WebServiceRequestGet(DataRequest_e dataRequest):base(dataRequest,HttpRequestMethod_e.GET,ContentType_e.ApplicationJson)
        {
           
        }

        protected override RequestStatus_e GetRawReply(out JToken reply)
        {
              
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
            // The header is added only when a token is set, so calls made before one exists go out
            // without Authorization.
            if (WebServiceConnector.AccessToken!=null)
            {
                request.Headers.Add(HttpRequestHeader.Authorization, "bearer  " + WebServiceConnector.AccessToken);
            }

            try
            {
                using (WebResponse response = request.GetResponse())
                using (StreamReader streamReader = new StreamReader(response.GetResponseStream()))
                {
                    string reply1 = streamReader.ReadToEnd();
                    // A body that is not valid JSON is not an error by itself: reply becomes null
                    // while the status still comes from the HTTP code.
                    try
                    {
                        reply = JToken.Parse(reply1);
                    }
                    catch (Exception e)
                    {
                        reply = null;
                    }
                    // Only 200 counts as OK; another success code such as 204 falls through to
                    // Error even though its body was read.
                    if (((HttpWebResponse)response).StatusCode == HttpStatusCode.OK)
                        return RequestStatus_e.OK;

                    return RequestStatus_e.Error;
                }
            }
            catch (WebException we)
            {

                // These two failures carry no server reply, so reply is null and the caller gets a
                // status it can tell apart from a server rejection.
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
                
                // Any other WebException is treated as the server rejecting the call, and its
                // error body is returned as JSON with BadRequest; with no response or a non-JSON
                // body the inner catch returns Error instead.
                try
                {
                    StreamReader streamReader = new StreamReader(we.Response.GetResponseStream());
                    string reply1 = streamReader.ReadToEnd();

                    reply = JToken.Parse(reply1);

                    return RequestStatus_e.BadRequest;
                }
                catch (Exception e)
                {
                  
                    reply = null;
                    return RequestStatus_e.Error;
                }

            }
            catch (Exception e)
            {
                // Only non-web exceptions reach the log file; the WebException outcomes above are
                // returned without logging.
                Log.ToFile("Message: " + e.Message + Environment.NewLine + " StackTrace: " + e.StackTrace);
                reply = null;
                return RequestStatus_e.Error;
            }
        }

        /// <summary>
        /// Same flow as the JSON overload, but the success body is handed back as bytes, so binary
        /// content is not run through a JSON parser.
        /// </summary>
        protected override RequestStatus_e GetRawReply(out byte[] reply)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
            if (WebServiceConnector.AccessToken!=null)
            {
                request.Headers.Add(HttpRequestHeader.Authorization, "bearer  " + WebServiceConnector.AccessToken);
            }

            try
            {
                using (WebResponse response = request.GetResponse())
                {
                    // The whole body is buffered in memory before the status check.
                    MemoryStream ms = new MemoryStream();
                    response.GetResponseStream().CopyTo(ms);
                    reply = ms.ToArray();
               
                    StreamReader streamReader = new StreamReader(response.GetResponseStream());
                    if (((HttpWebResponse)response).StatusCode == HttpStatusCode.OK)
                        return RequestStatus_e.OK;

                    return RequestStatus_e.Error;
                }
            }
            catch (WebException we)
            {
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

                try
                {
                    StreamReader streamReader = new StreamReader(we.Response.GetResponseStream());
                    string reply1 = streamReader.ReadToEnd();

                    // The error body is read as text and re-encoded as UTF-8, so these bytes are
                    // the decoded text rather than exactly what the server sent.
                    reply = System.Text.Encoding.UTF8.GetBytes(reply1);

                   
                    return RequestStatus_e.BadRequest;
                }
                catch (Exception e)
                {
                   
                    reply = null;
                    return RequestStatus_e.Error;
                }

            }
            catch (Exception e)
            {
                Log.ToFile("Message: " + e.Message + Environment.NewLine + " StackTrace: " + e.StackTrace);
                reply = null;
                return RequestStatus_e.Error;
            }
        }

        /// <summary>
        /// Url is built from the parameter's exact runtime type, so a subtype or another collection
        /// type fails every check and returns false.
        /// </summary>
        public override bool SetParameters(Object parameters)
        {
            Parameters = parameters;

            //No Parameters
            if (parameters == null)
            {
                Url = WebServiceConnector.GetFunctionUrl(DataRequest);
                return true;
            }

            //Identify parameter by string to encode name
            if (parameters.GetType() == typeof(String))
            {
                // A single string becomes one extra path segment, appended without escaping, e.g.
                // base items and "42" give items/42.
                Url = WebServiceConnector.GetFunctionUrl(DataRequest) + "/" + (string)Parameters;
                return true;
            } 

            //Parameter list to add to command line
            if (parameters.GetType() == typeof(Dictionary<string, string>))
            {
                // Each pair is appended as key=value& with no escaping, so {a:1, b:2} yields
                // base?a=1&b=2& with the trailing ampersand kept, and an empty dictionary yields
                // base?.
                Url = WebServiceConnector.GetFunctionUrl(DataRequest) + "?";

                foreach (KeyValuePair<string, string> entry in (Dictionary<string, string>)Parameters)
                {
                    Url = Url + entry.Key.ToString() + "=" + Convert.ToString(entry.Value) + "&";
                }

                return true;
            }

            //String array of command line elements
            if (parameters.GetType() == typeof(String[]) )
            {
                string url = WebServiceConnector.GetFunctionUrl(DataRequest);
                //Insert by order where the are {0},{1} ... sigh
                object[] args = (String[])parameters;
                // The base URL is used as a format string, e.g. orders/{0}/lines/{1} with ["5",
                // "7"] gives orders/5/lines/7; the array needs an element for every placeholder
                // index or String.Format throws FormatException.
                Url = String.Format(url, args);
                return true;
            }

            //Something went wrong
            Parameters = null;
            // For an unsupported type Parameters is cleared, but Url keeps whatever value it held
            // before.
            return false;
        }
    
    
       
    }
}
