using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using GoogleVoice;
using Xunit;

public class GoogleVoiceUtilsTests
{
    public static int FreePort()
    {
        // Port 0 asks the OS for an unused port. The listener is stopped at once, so for a while
        // nothing is listening there, which the no-server tests rely on.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    // Starts a stand-in process and waits until its port answers.
    static Process Start(string file, string arguments, int port)
    {
        Process process = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true });
        // Tries to connect up to 100 times, 100 ms apart, about 10 seconds in all. A
        // SocketException means the process is not listening yet.
        for (int i = 0; i < 100; i++)
        {
            try
            {
                new TcpClient("127.0.0.1", port).Close();
                return process;
            }
            catch (SocketException)
            {
                Thread.Sleep(100);
            }
        }
        throw new TimeoutException(file + " did not start");
    }

    static string ReadUntil(Process process, string text)
    {
        string line;
        // Blocks for each line and skips lines without the text, such as the server's "listening
        // on" line. Returns null if output ends first.
        while ((line = process.StandardOutput.ReadLine()) != null && !line.Contains(text)) { }
        return line;
    }

    static Process StartServer()
    {
        string account = Path.GetTempFileName();
        // The user and password match the GV settings set below. The number and phones become the
        // account page that the numbers test checks.
        File.WriteAllText(account, "<account user='gv@example.com' password='pw' number='15555550100'>"
            + "<phone name='Home' number='+15555550101'/><phone name='Cell' number='+15555550102'/></account>");
        int port = FreePort();
        Environment.SetEnvironmentVariable("GOOGLEVOICE_URL", "http://127.0.0.1:" + port);
        Driver.Instance.UserSettings.GV_UserName = "gv@example.com";
        Driver.Instance.UserSettings.GV_Password = "pw";
        return Start("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GoogleVoiceServer.exe") + " " + port + " " + account, port);
    }

    [Fact]
    public void LoginIsRefusedForAWrongPasswordAndGrantedForTheRightOne()
    {
        Process server = StartServer();
        try
        {
            // A wrong password gets a 403 from the server, so login returns false.
            Driver.Instance.UserSettings.GV_Password = "wrong";
            Assert.False(new GoogleVoiceUtils().login());
            Driver.Instance.UserSettings.GV_Password = "pw";
            Assert.True(new GoogleVoiceUtils().login());
        }
        finally
        {
            server.Kill();
        }
    }

    [Fact]
    public void NumbersComeFromTheAccountPageAfterLogin()
    {
        Process server = StartServer();
        try
        {
            // Later calls use fresh GoogleVoiceUtils instances, so they depend on the login
            // outliving the instance that made it.
            Assert.True(new GoogleVoiceUtils().login());
            Assert.Equal("15555550100", new GoogleVoiceUtils().GetMyGVNumber());
            // The server lists phones in file order, so Home comes before Cell.
            Assert.Equal(new[] { "Home:+15555550101", "Cell:+15555550102" }, new GoogleVoiceUtils().GetMyNumbers().Select(n => n.Name + ":" + n.Number));
        }
        finally
        {
            server.Kill();
        }
    }

    [Fact]
    public void CallReachesTheService()
    {
        Process server = StartServer();
        try
        {
            Assert.True(new GoogleVoiceUtils().login());
            Assert.True(new GoogleVoiceUtils().Call("(555) 555-0199", "+15555550102"));
            // The server prints forwardingNumber -> outgoingNumber. The second Call argument is
            // the phone to ring, sent as digits without '+', and the destination is reduced to
            // digits.
            Assert.Equal("call: 15555550102 -> 5555550199", ReadUntil(server, "call:"));
        }
        finally
        {
            server.Kill();
        }
    }

    [Fact]
    public void WithNoServerNothingThrows()
    {
        // Nothing listens at this URL. Each method returns its failure value (false, empty or
        // null) instead of throwing.
        Environment.SetEnvironmentVariable("GOOGLEVOICE_URL", "http://127.0.0.1:" + FreePort());
        Assert.False(new GoogleVoiceUtils().login());
        Assert.Empty(new GoogleVoiceUtils().GetMyNumbers());
        Assert.Null(new GoogleVoiceUtils().GetMyGVNumber());
        Assert.False(new GoogleVoiceUtils().Call("5555550199", "5555550101"));
    }

    [Fact]
    public void TextIsMailedToTheGatewayThroughTheSmtpServer()
    {
        int port = FreePort();
        // -u stops Python from buffering its output. aiosmtpd, started with -n and listening via
        // -l, prints each received message, and ReadUntil scans that output.
        Process smtp = Start("/usr/bin/python3", "-u -m aiosmtpd -n -l 127.0.0.1:" + port, port);
        try
        {
            UserSettings settings = Driver.Instance.UserSettings;
            settings.SMS_SMTPServer = "127.0.0.1:" + port;
            settings.SMS_FromEMail = "me@example.com";
            settings.SMS_EnableSMTPAuth = false;
            Assert.True(new GoogleVoiceUtils().SendText("(555) 555-0113", "hello there"));
            Assert.Equal("From: me@example.com", ReadUntil(smtp, "From:"));
            // The recipient is the ten stripped digits of the number at the txt.voice.google.com
            // gateway.
            Assert.Equal("To: 5555550113@txt.voice.google.com", ReadUntil(smtp, "To:"));
            Assert.Equal("hello there", ReadUntil(smtp, "hello"));
        }
        finally
        {
            smtp.Kill();
        }
    }

    [Fact]
    public void SmtpServerMustGreetWith220()
    {
        // With nothing listening there is no greeting, so the check is false.
        Assert.False(Utils.isValidSMTPServer("127.0.0.1", FreePort()));

        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        ThreadPool.QueueUserWorkItem(delegate(object state)
        {
            using (TcpClient client = listener.AcceptTcpClient())
            {
                byte[] greeting = Encoding.ASCII.GetBytes("554 go away\r\n");
                client.GetStream().Write(greeting, 0, greeting.Length);
                // Holding the connection open lets the client read the 554 greeting before the
                // socket closes.
                Thread.Sleep(500);
            }
        });
        // A greeting other than 220 makes the check false.
        Assert.False(Utils.isValidSMTPServer("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port));
        listener.Stop();
    }
}
