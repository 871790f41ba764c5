// Stands in for the family game service's web server (https://prod.gameservice.example/familyservice/): an HTTP
// server on 127.0.0.1 that answers the SOAP 1.1 operations BraveBexWebService posts to ".../<version>/service.asmx"
// and serves ".../mobileversionstatus.xml"; the other endpoints the game fetches are answered by AssetService.
// Settings: FAMILY_SERVICE_DATA = the JSON file the accounts are kept in (default family-service.json in the working
// folder); FAMILY_SERVICE_VERSION_FILE = the version status file to serve (default mobileversionstatus.xml beside
// this assembly, which lets the shipped client in).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

public static class FamilyService
{
    static readonly XNamespace s_soap = "http://schemas.xmlsoap.org/soap/envelope/";

    static HttpListener s_listener;
    static Thread s_thread;
    static FamilyOperations s_operations;

    // Starts the server on 127.0.0.1:port (0 = any free port) and returns its base URL, e.g. "http://127.0.0.1:5123/".
    // dataFile null = the FAMILY_SERVICE_DATA setting.
    public static string Start(int port, string dataFile = null)
    {
        if (port == 0)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        if (dataFile == null)
            dataFile = Environment.GetEnvironmentVariable("FAMILY_SERVICE_DATA");
        if (string.IsNullOrEmpty(dataFile))
            dataFile = "family-service.json";

        string baseUrl = "http://127.0.0.1:" + port + "/";
        s_operations = new FamilyOperations(dataFile);
        s_listener = new HttpListener();
        s_listener.Prefixes.Add(baseUrl);
        s_listener.Start();
        HttpListener listener = s_listener;
        s_thread = new Thread(() => Serve(listener));
        s_thread.IsBackground = true;
        s_thread.Start();
        return baseUrl;
    }

    // The UNITY_URL_MAP entries that point the game's fixed URLs at the server at baseUrl.
    public static string UrlMap(string baseUrl)
    {
        return "https://prod.gameservice.example/familyservice/=" + baseUrl + "familyservice/;http://assets.example/mobile/=" + baseUrl
            + "assets/;http://checkip.dyndns.org=" + baseUrl + "checkip;http://www.insurer.example/=" + baseUrl + "insurer/;https://graph.facebook.com/=" + baseUrl + "graph/";
    }

    public static void Stop()
    {
        if (s_listener == null)
            return;
        s_listener.Close();
        s_thread.Join();
        s_listener = null;
        s_thread = null;
        s_operations = null;
    }

    static void Serve(HttpListener listener)
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (Exception)
            {
                return; // closed by Stop
            }
            try
            {
                Answer(context);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("FamilyService: " + e.Message);
            }
            finally
            {
                context.Response.Close();
            }
        }
    }

    static void Answer(HttpListenerContext context)
    {
        string path = context.Request.Url.AbsolutePath;
        if (context.Request.HttpMethod == "GET" && path.EndsWith("/mobileversionstatus.xml", StringComparison.Ordinal))
        {
            string versionFile = Environment.GetEnvironmentVariable("FAMILY_SERVICE_VERSION_FILE");
            if (string.IsNullOrEmpty(versionFile))
                versionFile = Path.Combine(AppContext.BaseDirectory, "mobileversionstatus.xml");
            if (!File.Exists(versionFile))
            {
                Send(context, 404, "text/plain", "No version status file " + versionFile);
                return;
            }
            Send(context, 200, "text/xml; charset=utf-8", File.ReadAllText(versionFile));
            return;
        }
        if (context.Request.HttpMethod == "POST" && path.EndsWith("/service.asmx", StringComparison.Ordinal))
        {
            string body;
            using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            AnswerSoap(context, body);
            return;
        }
        if (AssetService.Answer(context))
            return;
        Send(context, 404, "text/plain", "Not found: " + context.Request.HttpMethod + " " + path);
    }

    // The operation is the first element in the envelope's Body; the reply is <op>Response/<op>Result in its namespace.
    static void AnswerSoap(HttpListenerContext context, string body)
    {
        XElement operation;
        try
        {
            operation = XDocument.Parse(body).Root.Element(s_soap + "Body").Elements().First();
        }
        catch (Exception e)
        {
            SendFault(context, "soap:Client", "Not a SOAP request: " + e.Message);
            return;
        }

        string name = operation.Name.LocalName;
        XElement result;
        try
        {
            lock (s_operations)
                result = s_operations.Answer(name, operation);
        }
        catch (Exception e)
        {
            SendFault(context, "soap:Client", name + ": bad request: " + e.Message);
            return;
        }
        if (result == null)
        {
            SendFault(context, "soap:Client", "Unknown operation " + name);
            return;
        }

        XElement envelope = Envelope(new XElement(operation.Name.Namespace + (name + "Response"), result));
        Send(context, 200, "text/xml; charset=utf-8", envelope.ToString(SaveOptions.DisableFormatting));
    }

    static XElement Envelope(XElement content)
    {
        return new XElement(s_soap + "Envelope",
            new XAttribute(XNamespace.Xmlns + "soap", s_soap.NamespaceName),
            new XAttribute(XNamespace.Xmlns + "xsi", "http://www.w3.org/2001/XMLSchema-instance"),
            new XAttribute(XNamespace.Xmlns + "xsd", "http://www.w3.org/2001/XMLSchema"),
            new XElement(s_soap + "Body", content));
    }

    static void SendFault(HttpListenerContext context, string code, string text)
    {
        XElement fault = new XElement(s_soap + "Fault", new XElement("faultcode", code), new XElement("faultstring", text));
        Send(context, 500, "text/xml; charset=utf-8", Envelope(fault).ToString(SaveOptions.DisableFormatting));
    }

    static void Send(HttpListenerContext context, int status, string contentType, string text)
    {
        byte[] bytes = new UTF8Encoding(false).GetBytes(text);
        context.Response.StatusCode = status;
        context.Response.ContentType = contentType;
        context.Response.ContentLength64 = bytes.Length;
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
    }
}
