/*
 * Posts form data as key=value pairs joined by ampersands to a web-service function and returns a
 * RequestStatus_e with the reply. SetParameters accepts only a Dictionary<string, string>. Both
 * GetRawReply overloads rebuild the body from that dictionary on each call, passing every value
 * through EscapedString while keys go in unchanged. The JToken overload sends the request itself
 * and sorts failures like the other request classes, while the byte overload passes the same body
 * to PostRawReply.
 */
using System;
using System.IO;
using System.Net;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using AlvoMex;
using SimpleLogger;

namespace DataLayer
{
    /// <summary>
    /// Concrete Class: Post a ContentType Url_encoded request to the user
    /// </summary>
    public class WebServiceRequestPostUrlEncoded:WebServiceRequest
    {

        /// <summary>
        /// Creates a Post WebService Request, with content type  URL encoded 'key=value'
        /// </summary>
        /// <param name="dataRequest"></param>
        public WebServiceRequestPostUrlEncoded(DataRequest_e dataRequest):base(dataRequest,HttpRequestMethod_e.POST,ContentType_e.ApplicationXWwwFormUrlencoded)
        {

        }

        //post the form url encoded data
        protected override RequestStatus_e GetRawReply(out JToken reply)
        {
            // Each entry appends key=value& and the final ampersand is then dropped, e.g. {user:
            // x, pass: y} gives user=x&pass=y (values after EscapedString); an empty or missing
            // dictionary gives an empty body.
            string data = string.Empty;

            Dictionary<string, string> parameters;

            if (Parameters == null)
            {
                parameters = new Dictionary<string, string>();
            }
            else
            {
                // This cast is outside the try, so a Parameters value of another type throws to
                // the caller instead of returning Error; SetParameters only stores dictionaries.
                parameters = (Dictionary<string, string>)Parameters;
            }

            foreach (KeyValuePair<string, string> entry in parameters)
            {
                data = data + entry.Key + "=" + EscapedString(entry.Value ) + "&";
            }

            if (!string.IsNullOrEmpty(data))
                data = data.Remove(data.Length - 1);

            byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(data);

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
            if (WebServiceConnector.AccessToken != null)
            {
                request.Headers.Add(HttpRequestHeader.Authorization, "bearer  " + WebServiceConnector.AccessToken);
            }


            try
            {
                request.Method = Method.ToString();
                // ContentLength is the UTF-8 byte count of the body and must be set before the
                // request stream is opened; an empty body sends a length of 0.
                request.ContentLength = byteArray.Length;
                request.ContentType = StringEnum.GetStringValue(ContentType);
                

                using (Stream dataStream = request.GetRequestStream())
                {
                    dataStream.Write(byteArray, 0, byteArray.Length);
                }

                using (WebResponse response = request.GetResponse())
                {
                    StreamReader streamReader = new StreamReader(response.GetResponseStream());
                    string reply1 = streamReader.ReadToEnd();
                    try
                    {
                        reply = JToken.Parse(reply1);
                    }
                    catch (Exception e)
                    {
                        reply = null;
                    }
                    // Only 200 counts as OK; the parsed body, or null for non-JSON text, is
                    // returned either way.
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
                    // The error response is disposed here; if it is missing or its body is not
                    // JSON, the catch below turns the result into Error.
                    using (WebResponse errorResponse = we.Response)
                    {
                        StreamReader streamReader = new StreamReader(errorResponse.GetResponseStream());
                        string reply1 = streamReader.ReadToEnd();

                        reply = JToken.Parse(reply1);

                        return RequestStatus_e.BadRequest;
                    }
                }
                catch (Exception e)
                {
                   
                    reply = null;
                    return RequestStatus_e.Error;
                }

            }
            catch (Exception e)
            {
                // Only unexpected non-web exceptions are written to the log file.
                Log.ToFile("Message: " + e.Message + Environment.NewLine + " StackTrace: " + e.StackTrace);
                reply = null;
                return RequestStatus_e.Error;
            }
        }
      
        //post the form url encoded data, reply as bytes
        protected override RequestStatus_e GetRawReply(out byte[] reply)
        {
            // Casting a null Parameters yields null and ?? swaps in an empty dictionary;
            // string.Join puts ampersands only between pairs, so the body matches the one built by
            // the JToken overload.
            var parameters = (Dictionary<string, string>)Parameters ?? new Dictionary<string, string>();
            return PostRawReply(string.Join("&", parameters.Select(entry => entry.Key + "=" + EscapedString(entry.Value))), out reply);
        }
      
        /// <summary>
        /// parameters must not be null, since GetType is called on it first. The check is on the
        /// exact type, so a subclass of Dictionary&lt;string, string&gt; is refused; on refusal the
        /// previously stored Parameters is left unchanged.
        /// </summary>
        public override bool SetParameters(Object parameters)
        {
            //must be a dictionary
            if (parameters.GetType() != typeof(Dictionary<string, string>))
            {
                return false;
            }
            else
            {
                Parameters = parameters;
                return true;
            }
        }
    }
}
