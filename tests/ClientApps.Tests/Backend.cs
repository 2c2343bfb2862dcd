using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DataLayer;
using Newtonsoft.Json;
using Xunit;

namespace ClientApps.Tests
{
    /// <summary>
    /// Every test that goes through DataLayer's WebServiceRequest (its URLs and token are static,
    /// and the request dictionary keeps the URLs it was built with) belongs to this collection.
    /// </summary>
    [CollectionDefinition("Backend")]
    public class BackendCollection : ICollectionFixture<Backend> { }

    /// <summary>
    /// The back-end on a loopback HttpListener: DataLayer is pointed at it (service "X" under /X,
    /// the back office under /bo); it answers each path (no query) with the replies given through
    /// Reply, in turn, the last one again and again, 404 for an unknown path; it records requests.
    /// </summary>
    public sealed class Backend : IDisposable
    {
        public class Received
        {
            public string Method, Path, Query, ContentType, Authorization, Body;
        }

        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, Queue<(int Status, byte[] Body)>> _replies = new Dictionary<string, Queue<(int, byte[])>>();
        private readonly List<Received> _requests = new List<Received>();

        public Backend()
        {
            // Mono holds a connection until an error reply is closed, and DataLayer only reads them.
            ServicePointManager.DefaultConnectionLimit = int.MaxValue;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            WebServiceRequest.WebServiceUrl = "http://127.0.0.1:" + port + "/{0}";
            WebServiceRequest.BackOfficeUrl = "http://127.0.0.1:" + port + "/bo";
        }

        public List<Received> Requests
        {
            get { lock (_requests) return _requests.ToList(); }
        }

        public void Reply(string path, int status, string body) => Reply(path, status, Encoding.UTF8.GetBytes(body));

        public void Reply(string path, int status, byte[] body)
        {
            lock (_replies)
            {
                if (!_replies.ContainsKey(path)) _replies[path] = new Queue<(int, byte[])>();
                _replies[path].Enqueue((status, body));
            }
        }

        /// <summary>Forgets replies, requests and DataLayer's token.</summary>
        public void Clear()
        {
            lock (_replies) _replies.Clear();
            lock (_requests) _requests.Clear();
            WebServiceRequest.AccessToken = null;
        }

        /// <summary>An unsigned JWT carrying exp and role claims, as the back office hands out.</summary>
        public static string Token(DateTime expires, params string[] roles)
        {
            string Part(object o) => Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(o))).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            long exp = (long)(expires - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            return Part(new { alg = "none", typ = "JWT" }) + "." + Part(new { exp, role = roles }) + ".";
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                var request = context.Request;
                string path = request.Url.AbsolutePath;
                lock (_requests)
                    _requests.Add(new Received
                    {
                        Method = request.HttpMethod, Path = path, Query = request.Url.Query, ContentType = request.ContentType,
                        Authorization = request.Headers["Authorization"], Body = new StreamReader(request.InputStream).ReadToEnd()
                    });
                (int Status, byte[] Body) reply = (404, new byte[0]);
                lock (_replies)
                    if (_replies.TryGetValue(path, out var queue) && queue.Count > 0)
                        reply = queue.Count > 1 ? queue.Dequeue() : queue.Peek();
                context.Response.StatusCode = reply.Status;
                context.Response.ContentLength64 = reply.Body.Length;
                context.Response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                context.Response.Close();
            }
        }

        public void Dispose() => _listener.Close();
    }
}
