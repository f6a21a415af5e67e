// Stand-in for the error-report and registration web service that the program talks to.
// It is not the real service: LogError appends each report to a log file, Register refuses
// every key, and every other operation gets a SOAP fault.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace Stubs.DatService
{
    /// <summary>
    /// Serves SOAP 1.1 over HTTP on the loopback address. Start binds an HttpListener; when given
    /// port 0 it first finds a free port by briefly opening a TcpListener. A background thread then
    /// passes each request to the thread pool. Handle takes the operation name from the last
    /// segment of the SOAPAction header, or from the name of the first Body element when that
    /// header is empty, and builds the reply envelope as text. WriteLog appends under a lock
    /// because requests are handled in parallel.
    /// </summary>
    public class DatServiceStub
    {
        public const string Ns = "http://www.sampleservices.example";
        public const string RefusalText = "Registration refused: this key is not valid.";

        private readonly string _logFile;
        private readonly object _logLock = new object();
        private HttpListener _listener;
        private Thread _thread;

        public DatServiceStub(string logFile)
        {
            _logFile = Path.GetFullPath(logFile);
        }

        public int Port { get; private set; }
        public string Url { get { return "http://127.0.0.1:" + Port + "/DatServices.asmx"; } }
        public string LogFile { get { return _logFile; } }

        /// <summary>Starts listening on 127.0.0.1; port 0 picks a free port. Returns the port.</summary>
        public int Start(int port)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            _listener = new HttpListener();
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            Port = port;
            _thread = new Thread(Loop) { IsBackground = true, Name = "DatServiceStub" };
            _thread.Start();
            return port;
        }

        public void Stop()
        {
            var l = _listener;
            _listener = null;
            if (l == null) return;
            try { l.Close(); } catch (Exception) { }
            if (_thread != null) _thread.Join(2000);
        }

        private void Loop()
        {
            var l = _listener;
            while (l != null && l.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = l.GetContext(); }
                catch (Exception) { break; }
                ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
            }
        }

        private void Handle(HttpListenerContext ctx)
        {
            try
            {
                string action = (ctx.Request.Headers["SOAPAction"] ?? "").Trim().Trim('"');
                XElement body = null;
                if (ctx.Request.HttpMethod == "POST")
                {
                    try
                    {
                        var doc = XDocument.Load(ctx.Request.InputStream);
                        var bodyEl = doc.Root == null ? null : doc.Root.Elements().FirstOrDefault(e => e.Name.LocalName == "Body");
                        body = bodyEl == null ? null : bodyEl.Elements().FirstOrDefault();
                    }
                    catch (Exception) { body = null; }
                }
                string op = action.Length > 0 ? action.Substring(action.LastIndexOf('/') + 1)
                                              : (body != null ? body.Name.LocalName : "");
                if (body == null)
                    Reply(ctx, 500, Fault("soap:Client", "The stand-in service only accepts SOAP 1.1 POST requests."));
                else if (op == "LogError")
                {
                    WriteLog(Child(body, "msg"), Child(body, "details"));
                    Reply(ctx, 200, Envelope("<LogErrorResponse xmlns=\"" + Ns + "\" />"));
                }
                else if (op == "Register")
                    Reply(ctx, 200, Envelope("<RegisterResponse xmlns=\"" + Ns + "\"><RegisterResult>"
                        + SecurityElement.Escape(RefusalText) + "</RegisterResult></RegisterResponse>"));
                else
                    Reply(ctx, 500, Fault("soap:Client", "The stand-in service does not implement operation '" + op + "'."));
            }
            catch (Exception ex)
            {
                try { Reply(ctx, 500, Fault("soap:Server", "Stand-in service error: " + ex.Message)); } catch (Exception) { }
            }
        }

        private static string Child(XElement parent, string localName)
        {
            var e = parent.Elements().FirstOrDefault(x => x.Name.LocalName == localName);
            return e == null ? "" : e.Value;
        }

        private void WriteLog(string msg, string details)
        {
            var sb = new StringBuilder();
            sb.AppendLine("----- " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " -----");
            sb.AppendLine("Message: " + msg);
            sb.AppendLine("Details: " + details);
            lock (_logLock)
                File.AppendAllText(_logFile, sb.ToString(), new UTF8Encoding(false));
        }

        private static string Envelope(string bodyContent)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>"
                + "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\">"
                + "<soap:Body>" + bodyContent + "</soap:Body></soap:Envelope>";
        }

        private static string Fault(string code, string text)
        {
            return Envelope("<soap:Fault><faultcode>" + code + "</faultcode><faultstring>"
                + SecurityElement.Escape(text) + "</faultstring></soap:Fault>");
        }

        private static void Reply(HttpListenerContext ctx, int status, string xml)
        {
            byte[] bytes = new UTF8Encoding(false).GetBytes(xml);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "text/xml; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
    }
}
