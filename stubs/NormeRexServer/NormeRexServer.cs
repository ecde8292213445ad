// Stand-in for the NormeRex server: the NormeRexWebService.asmx web service (SOAP 1.1 over HttpListener
// on 127.0.0.1) with the accounts, assays and minimum client version of a data file, and the result
// files of its calculations served over HTTP GET.
// Usage: NormeRexServer.exe PORT DATAFILE
// Data file lines: "version,MAJOR.MINOR.BUILD.REVISION", "account,GUID,NAME,PASSWORD",
// and "assay,ID,NAME" for each assay of the account above it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

public class NormeRexServer
{
    static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
    static readonly XNamespace Service = "http://tempuri.org/";

    class Account
    {
        public Guid ID;
        public string Name, Password;
        public Dictionary<int, string> Assays = new Dictionary<int, string>();
    }

    readonly HttpListener listener = new HttpListener();
    readonly List<Account> accounts = new List<Account>();
    readonly Dictionary<string, string> results = new Dictionary<string, string>();
    Version minimumVersion = new Version(0, 0);

    static void Main(string[] args)
    {
        Start(int.Parse(args[0]), args[1]);
        Console.WriteLine("NormeRex server on http://127.0.0.1:{0}/", args[0]);
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>
    /// Starts serving on 127.0.0.1 with the data file's accounts.
    /// </summary>
    public static void Start(int port, string dataFile)
    {
        NormeRexServer server = new NormeRexServer();
        foreach (string[] fields in File.ReadAllLines(dataFile).Select(line => line.Split(',')))
        {
            switch (fields[0])
            {
                case "version":
                    server.minimumVersion = new Version(fields[1]);
                    break;
                case "account":
                    server.accounts.Add(new Account { ID = new Guid(fields[1]), Name = fields[2], Password = fields[3] });
                    break;
                case "assay":
                    server.accounts.Last().Assays.Add(int.Parse(fields[1]), fields[2]);
                    break;
            }
        }
        server.listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
        server.listener.Start();
        new Thread(server.Serve) { IsBackground = true }.Start();
    }

    void Serve()
    {
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            try
            {
                Answer(context);
            }
            catch (Exception e)
            {
                Reply(context, 500, "text/plain", e.Message);
            }
        }
    }

    void Answer(HttpListenerContext context)
    {
        string path = context.Request.Url.AbsolutePath;
        if (context.Request.HttpMethod == "GET")
        {
            string result;
            if (results.TryGetValue(path, out result)) Reply(context, 200, "text/csv", result);
            else Reply(context, 200, "text/html", "<html><body>NormeRex</body></html>");
            return;
        }
        XElement call = XDocument.Load(context.Request.InputStream).Root.Element(Soap + "Body").Elements().First();
        Func<string, string> arg = name => (string)call.Element(Service + name);
        XElement response = new XElement(Service + (call.Name.LocalName + "Response"));
        switch (call.Name.LocalName)
        {
            case "TestClientVersion":
                Version version = new Version(string.Join(".", new[] { "major", "minor", "build", "revision" }.Select(arg)));
                bool canUse = version >= minimumVersion;
                response.Add(new XElement(Service + "TestClientVersionResult",
                        canUse ? "" : "This version of the add-in is too old: version " + minimumVersion + " or newer is needed."),
                    new XElement(Service + "canUse", canUse),
                    new XElement(Service + "urlToVisit", BaseAddress(context)));
                break;
            case "GetAssayList":
            case "Calculate":
                Account account = accounts.FirstOrDefault(a => a.ID.ToString() == arg("id").Trim().ToLowerInvariant()
                    && a.Name == arg("userName"));
                string answer;
                if (account == null) answer = "error: Unknown account.";
                else if (account.Password != arg("password")) answer = "error: Wrong password.";
                else if (call.Name.LocalName == "GetAssayList")
                    answer = "assaylist:" + string.Join(",", account.Assays.Select(a => a.Key + "," + a.Value));
                else answer = Calculate(context, account, int.Parse(arg("assayID")), arg("data"));
                response.Add(new XElement(Service + (call.Name.LocalName + "Result"), answer));
                break;
            default:
                Reply(context, 404, "text/html", "<html><body>Unknown method</body></html>");
                return;
        }
        Reply(context, 200, "text/xml; charset=utf-8",
            new XDocument(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap),
                new XElement(Soap + "Body", response))).ToString());
    }

    /// <summary>
    /// Computes the count of numbers and their mean in each column of the CSV data, keeps the result
    /// as a CSV file and answers its address.
    /// </summary>
    string Calculate(HttpListenerContext context, Account account, int assayID, string data)
    {
        string assay;
        if (!account.Assays.TryGetValue(assayID, out assay)) return "error: Unknown assay.";
        string[][] rows = data.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
            .Select(line => line.Split(',')).ToArray();
        StringBuilder result = new StringBuilder(assay + "\nColumn,Count,Mean\n");
        for (int column = 0; column < rows.Select(r => r.Length).DefaultIfEmpty(0).Max(); column++)
        {
            List<double> numbers = new List<double>();
            foreach (string[] row in rows)
            {
                double number;
                if (column < row.Length && double.TryParse(row[column], NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    numbers.Add(number);
            }
            result.AppendFormat(CultureInfo.InvariantCulture, "{0},{1},{2}\n", column + 1, numbers.Count,
                numbers.Count > 0 ? numbers.Average().ToString(CultureInfo.InvariantCulture) : "");
        }
        string path = "/results/" + Guid.NewGuid() + ".csv";
        results[path] = result.ToString();
        return BaseAddress(context) + path;
    }

    static string BaseAddress(HttpListenerContext context)
    {
        return context.Request.Url.GetLeftPart(UriPartial.Authority);
    }

    static void Reply(HttpListenerContext context, int status, string contentType, string text)
    {
        byte[] body = Encoding.UTF8.GetBytes(text);
        context.Response.StatusCode = status;
        context.Response.ContentType = contentType;
        context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.Close();
    }
}
