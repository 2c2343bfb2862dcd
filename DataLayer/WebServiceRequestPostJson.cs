/*
 * Posts a JSON body to a web-service function and returns a RequestStatus_e with the reply.
 * SetParameters serializes the caller's object to a JSON string and stores it in Parameters. The
 * JToken overload then sends that string UTF-8 encoded to Url, while the byte overload hands it to
 * PostRawReply. Error replies that are not JSON are still returned, wrapped as a string token.
 */
using System;
using System.Net;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AlvoMex;
using SimpleLogger;

namespace DataLayer
{
    /// <summary>
    /// Post Data to webservice as a Json
    /// </summary>
    public class WebServiceRequestPostJson:WebServiceRequest
    {
        public WebServiceRequestPostJson(DataRequest_e dataRequest):base(dataRequest,HttpRequestMethod_e.POST,ContentType_e.ApplicationJson)
        {

        }
      

        protected override RequestStatus_e GetRawReply(out JToken reply)
        {

            try
            {
                var request = (HttpWebRequest)WebRequest.Create(Url);
                if (WebServiceConnector.AccessToken != null)
                {
                    request.Headers.Add(HttpRequestHeader.Authorization, "bearer  " + WebServiceConnector.AccessToken);
                }

                //Insert Parameters
                string datastring =Parameters.ToString();
                // If SetParameters never ran, Parameters is null, so ToString throws here and the
                // general catch logs it and returns Error.
                var data = System.Text.Encoding.UTF8.GetBytes(datastring);
                request.Method =Method.ToString();
                request.ContentType = StringEnum.GetStringValue(ContentType);
                // ContentLength is the UTF-8 byte count, not the character count, and must be set
                // before the request stream is opened.
                request.ContentLength = data.Length;
               
                using (var stream = request.GetRequestStream())
                    stream.Write(data, 0, data.Length);

                WebResponse response = request.GetResponse();
               
                StreamReader streamReader = new StreamReader(response.GetResponseStream());
                string reply1 = streamReader.ReadToEnd();
                streamReader.Close();
                try
                {
                    reply = JToken.Parse(reply1);
                }
                catch (Exception e)
                {
                    reply = null;
                }
                // Only status 200 is OK; by this point the body has been parsed, or reply was set
                // to null when the body is not JSON.
                if (((HttpWebResponse)response).StatusCode == HttpStatusCode.OK)
                    return RequestStatus_e.OK;

                return RequestStatus_e.Error;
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
                    streamReader.Close();

                    //Try parsing as Json
                    try
                    {
                        reply = JToken.Parse(reply1);
                    }
                    catch (Exception ex)
                    {
                        //Note: Error  responses can be simple strings or Token
                        if(!string.IsNullOrEmpty(reply1))
                            reply = reply1;
                        else
                            reply = we.Message;
                    }

                    // Unlike the GET request, a non-JSON error body does not fall to Error: the
                    // text, or the exception message when the body is empty, becomes a string
                    // token and the status stays BadRequest.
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

        protected override RequestStatus_e GetRawReply(out byte[] reply)
        {
            // A null Parameters is passed on as null rather than throwing.
            return PostRawReply(Parameters?.ToString(), out reply);
        }

        public override bool SetParameters(Object parameters)
        {
            try
            {
                // A null argument serializes to the text null, so a body string is still produced;
                // if serialization throws, Parameters keeps its previous value.
                Parameters = JsonConvert.SerializeObject(parameters);
                return true;
            }
            catch
            {
                return false;
            }
           
            
        }
    }
}
