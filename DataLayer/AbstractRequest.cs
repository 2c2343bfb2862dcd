/*
 * Base for requests that return a status and give their reply as either a JSON token or raw bytes.
 */
using AlvoMex;
using Newtonsoft.Json.Linq;
using SimpleLogger;

namespace DataLayer
{
    public abstract class AbstractRequest
    {
        protected DataRequest_e DataRequest;

        public abstract RequestStatus_e GetReply(out JToken Reply);
        public abstract RequestStatus_e GetReply(out byte[] Reply);
    }

}
