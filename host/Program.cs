using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Web;
using System.Web.Hosting;

namespace OlapHost
{
    /// <summary>Serves an ASP.NET site folder on 127.0.0.1: HttpListener outside, ApplicationHost inside.</summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // The first argument is the port, 8080 when absent; a non-numeric argument makes
            // int.Parse throw before anything listens.
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            // The second argument is the site folder, else a folder named site four levels above
            // the base directory; a relative path is resolved against the current directory.
            string site = Path.GetFullPath(args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../site"));
            // Returns a proxy to a SiteHost living in a new application domain rooted at the site
            // folder with virtual path "/"; the cast works because SiteHost is a
            // MarshalByRefObject.
            var host = (SiteHost)ApplicationHost.CreateApplicationHost(typeof(SiteHost), "/", site);
            var listener = new HttpListener();
            // HttpListener matches the request's host name against this prefix, so requests
            // addressed to another name, such as localhost, are not served.
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("http://127.0.0.1:" + port + "/Default.aspx");
            // Requests are served one after another on this thread, so a slow request holds up the
            // next; the loop never ends, so Main never returns its int.
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                // A failing request is only logged; the finally still closes the response, and
                // errors from Close, such as a client that has gone, are ignored.
                try { Serve(host, context); }
                catch (Exception ex) { Console.Error.WriteLine(ex); }
                finally { try { context.Response.Close(); } catch { } }
            }
        }

        static void Serve(SiteHost host, HttpListenerContext context)
        {
            HttpListenerRequest req = context.Request;
            var request = new RequestData
            {
                Verb = req.HttpMethod,
                Path = req.Url.AbsolutePath == "/" ? "/Default.aspx" : req.Url.AbsolutePath,
                Query = req.Url.Query.TrimStart('?'),
                Protocol = "HTTP/" + req.ProtocolVersion,
                Headers = new List<string[]>(),
                RemotePort = req.RemoteEndPoint.Port,
                LocalPort = req.LocalEndPoint.Port
            };
            // For a header sent several times, the collection's indexer gives its values joined by
            // commas as one entry.
            foreach (string name in req.Headers.AllKeys)
                request.Headers.Add(new[] { name, req.Headers[name] });
            using (var body = new MemoryStream())
            {
                // The whole body is read into memory up front, because WorkerRequest reports it
                // all as preloaded and has nothing more to read later.
                req.InputStream.CopyTo(body);
                request.Body = body.ToArray();
            }
            ResponseData response = host.Process(request);
            context.Response.StatusCode = response.Status;
            foreach (string[] header in response.Headers)
            {
                // The length is set from the buffered body below, so ASP.NET's own length and
                // transfer-encoding headers are dropped.
                if (string.Equals(header[0], "Content-Length", StringComparison.OrdinalIgnoreCase)) continue;
                if (string.Equals(header[0], "Transfer-Encoding", StringComparison.OrdinalIgnoreCase)) continue;
                context.Response.Headers.Add(header[0], header[1]);
            }
            context.Response.ContentLength64 = response.Body.Length;
            context.Response.OutputStream.Write(response.Body, 0, response.Body.Length);
        }
    }

    /// <summary>
    /// Being serializable, a RequestData is copied by value into the site's domain when passed to
    /// the proxy; ResponseData comes back the same way.
    /// </summary>
    [Serializable]
    public class RequestData
    {
        public string Verb, Path, Query, Protocol;
        /// <summary>
        /// Each entry is a [name, value] pair, in the order the listener gave them.
        /// </summary>
        public List<string[]> Headers;
        public byte[] Body;
        public int RemotePort, LocalPort;
    }

    [Serializable]
    public class ResponseData
    {
        /// <summary>
        /// Stays 200 unless ASP.NET calls SendStatus.
        /// </summary>
        public int Status = 200;
        public List<string[]> Headers = new List<string[]>();
        public byte[] Body;
    }

    /// <summary>Lives in the site's application domain and runs each request through the ASP.NET runtime.</summary>
    public class SiteHost : MarshalByRefObject
    {
        /// <summary>
        /// A null lease keeps the proxy alive for good; otherwise the remoting lease would lapse
        /// after the default idle time and later calls through the proxy would fail.
        /// </summary>
        public override object InitializeLifetimeService() { return null; }

        /// <summary>
        /// ProcessRequest may finish the request on another thread, so Process waits for
        /// EndOfRequest to set Done before reading Output; if it is never called, this blocks.
        /// </summary>
        public ResponseData Process(RequestData request)
        {
            var worker = new WorkerRequest(request);
            HttpRuntime.ProcessRequest(worker);
            worker.Done.WaitOne();
            worker.Response.Body = worker.Output.ToArray();
            return worker.Response;
        }
    }

    class WorkerRequest : SimpleWorkerRequest
    {
        readonly RequestData request;
        public readonly ResponseData Response = new ResponseData();
        public readonly MemoryStream Output = new MemoryStream();
        public readonly System.Threading.ManualResetEvent Done = new System.Threading.ManualResetEvent(false);

        /// <summary>
        /// The page path is passed without its leading slash; TextWriter.Null is given because
        /// output goes through the overrides below.
        /// </summary>
        public WorkerRequest(RequestData request) : base(request.Path.TrimStart('/'), request.Query, TextWriter.Null)
        {
            this.request = request;
        }

        /// <summary>
        /// Returns the first header whose name matches without regard to case, or null when none
        /// does.
        /// </summary>
        string Header(string name)
        {
            foreach (string[] h in request.Headers)
                if (string.Equals(h[0], name, StringComparison.OrdinalIgnoreCase)) return h[1];
            return null;
        }

        public override string GetHttpVerbName() { return request.Verb; }
        public override string GetHttpVersion() { return request.Protocol; }
        public override string GetUriPath() { return request.Path; }
        /// <summary>
        /// Rebuilds the raw URL: path "/Default.aspx" with query "a=1" gives "/Default.aspx?a=1";
        /// an empty query gives the path alone.
        /// </summary>
        public override string GetRawUrl() { return request.Query.Length > 0 ? request.Path + "?" + request.Query : request.Path; }
        /// <summary>
        /// Addresses are fixed to loopback; the client's real address is not passed in.
        /// </summary>
        public override string GetRemoteAddress() { return "127.0.0.1"; }
        public override int GetRemotePort() { return request.RemotePort; }
        public override string GetLocalAddress() { return "127.0.0.1"; }
        public override int GetLocalPort() { return request.LocalPort; }
        public override string GetServerName() { return "127.0.0.1"; }
        /// <summary>
        /// Known headers are found by the standard name HttpWorkerRequest gives for the index.
        /// </summary>
        public override string GetKnownRequestHeader(int index) { return Header(GetKnownRequestHeaderName(index)); }
        public override string GetUnknownRequestHeader(string name) { return Header(name); }
        /// <summary>
        /// Unknown headers are those whose name has no known-header index, which
        /// GetKnownRequestHeaderIndex reports as a negative value.
        /// </summary>
        public override string[][] GetUnknownRequestHeaders()
        {
            var list = new List<string[]>();
            foreach (string[] h in request.Headers)
                if (GetKnownRequestHeaderIndex(h[0]) < 0) list.Add(h);
            return list.ToArray();
        }
        public override byte[] GetPreloadedEntityBody() { return request.Body; }
        public override int GetPreloadedEntityBodyLength() { return request.Body.Length; }
        public override int GetTotalEntityBodyLength() { return request.Body.Length; }
        public override bool IsEntireEntityBodyIsPreloaded() { return true; }
        /// <summary>
        /// The whole body was already given as preloaded, so there is nothing left to read.
        /// </summary>
        public override int ReadEntityBody(byte[] buffer, int size) { return 0; }
        /// <summary>
        /// Only the code is kept; the description is dropped.
        /// </summary>
        public override void SendStatus(int statusCode, string statusDescription) { Response.Status = statusCode; }
        public override void SendKnownResponseHeader(int index, string value) { Response.Headers.Add(new[] { GetKnownResponseHeaderName(index), value }); }
        public override void SendUnknownResponseHeader(string name, string value) { Response.Headers.Add(new[] { name, value }); }
        public override void SendResponseFromMemory(byte[] data, int length) { Output.Write(data, 0, length); }
        /// <summary>
        /// A negative length means the rest of the file: a 1000-byte file with offset 200 gives 800
        /// bytes; only the bytes the single Read returns are written.
        /// </summary>
        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            using (var file = File.OpenRead(filename))
            {
                file.Seek(offset, SeekOrigin.Begin);
                var buffer = new byte[length < 0 ? file.Length - offset : length];
                int read = file.Read(buffer, 0, buffer.Length);
                Output.Write(buffer, 0, read);
            }
        }
        /// <summary>
        /// Nothing to flush, since all output stays in memory until the request ends.
        /// </summary>
        public override void FlushResponse(bool finalFlush) { }
        /// <summary>
        /// Releases the wait in Process.
        /// </summary>
        public override void EndOfRequest() { Done.Set(); }
    }
}
