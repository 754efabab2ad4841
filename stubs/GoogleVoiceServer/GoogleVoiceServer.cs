// Stand-in for the Google Voice web service, which can't be reached here. It does the service's
// part for the program on this machine: ClientLogin, the account page and the call request.
// Usage: mono GoogleVoiceServer.exe PORT ACCOUNT_FILE, where the account file is
//   <account user="..." password="..." number="..."><phone name="Home" number="..."/></account>
// It binds 127.0.0.1 only, and prints "call: <from> -> <to>" for each call it accepts.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

class GoogleVoiceServer
{
    static void Main(string[] args)
    {
        XElement account = XElement.Load(args[1]);
        string token = Guid.NewGuid().ToString("N");
        string rnrSe = Guid.NewGuid().ToString("N");
        string page = "<html><script>var _gcData = {'_rnr_se': '" + rnrSe + "', 'number': {'raw': '" + (string)account.Attribute("number") + "'}, 'phones': {"
            + string.Join(", ", account.Elements("phone").Select((p, i) => "'" + (i + 1) + "': {'name': '" + (string)p.Attribute("name") + "', 'phoneNumber': '" + (string)p.Attribute("number") + "'}"))
            + "}};</script></html>";

        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
        listener.Start();
        Console.WriteLine("listening on 127.0.0.1:" + args[0]);
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            NameValueCollection form = ReadForm(context.Request);
            bool authorized = context.Request.Headers["Authorization"] == "GoogleLogin auth=" + token;
            string path = context.Request.Url.AbsolutePath;
            string body = null;
            if (path == "/accounts/ClientLogin" && form["Email"] == (string)account.Attribute("user") && form["Passwd"] == (string)account.Attribute("password"))
            {
                body = "SID=" + token + "\nLSID=" + token + "\nAuth=" + token + "\n";
            }
            else if (path == "/voice" && authorized)
            {
                body = page;
            }
            else if (path == "/voice/call/connect/" && authorized && form["_rnr_se"] == rnrSe)
            {
                Console.WriteLine("call: " + form["forwardingNumber"] + " -> " + form["outgoingNumber"]);
                body = "{\"ok\":true}";
            }
            context.Response.StatusCode = (body != null ? 200 : 403);
            byte[] bytes = Encoding.UTF8.GetBytes(body ?? "Error=BadAuthentication\n");
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    static NameValueCollection ReadForm(HttpListenerRequest request)
    {
        NameValueCollection form = new NameValueCollection();
        foreach (string pair in new StreamReader(request.InputStream).ReadToEnd().Split('&'))
        {
            string[] parts = pair.Split(new char[] { '=' }, 2);
            if (parts.Length == 2)
            {
                form[Decode(parts[0])] = Decode(parts[1]);
            }
        }
        return form;
    }

    static string Decode(string text)
    {
        return Uri.UnescapeDataString(text.Replace('+', ' '));
    }
}
