/*
 * Static helpers for the interface and for settings checks: finding the focused control,
 * validating e-mail addresses and SMTP servers, and parsing, recognising and formatting ten-digit
 * phone numbers. The phone helpers share one pattern, so formatPhoneNumber and isPhoneNumber
 * accept exactly the same input.
 */
using System;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using log4net;

namespace GoogleVoice
{
    class Utils
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(Utils));

        [DllImport("user32.dll")]
        protected static extern IntPtr GetFocus();

        /// <summary>
        /// GetFocus only sees the calling thread's focus, and Control.FromHandle gives null for a
        /// handle that is not a .NET control; any exception also yields null.
        /// </summary>
        public static Control getControlWithFocus()
        {
            try
            {
                return Control.FromHandle(GetFocus());
            }
            catch
            {
                return null;
            }
        }

        public static bool isValidEmailAddress(string email)
        {
            // Requires a final part of two to four letters after the last dot, with case ignored.
            string pattern = @"^[A-Z0-9._%+-]+@[A-Z0-9.-]+\.[A-Z]{2,4}$";
            Regex regex = new Regex(pattern, RegexOptions.IgnoreCase);
            return regex.Match(email).Success;
        }

        /// <summary>
        /// Judges the server by its greeting: any line of the first read starting with 220 counts,
        /// whatever happens later in the QUIT exchange.
        /// </summary>
        public static bool isValidSMTPServer(string hostname, int port)
        {
            // check for hostname/port invalidity
            if (String.IsNullOrEmpty(hostname) || port < 0 || port > System.UInt16.MaxValue)
            {
                return false;
            }

            // make the connection
            TcpClient tcpConn = new TcpClient();
            // Applies to the reads below, not to Connect; a greeting that does not arrive within
            // five seconds surfaces as an IOException and fails the check.
            tcpConn.ReceiveTimeout = 5000;
            try
            {
                tcpConn.Connect(hostname, port);
            }
            catch (SocketException e)
            {
                log.Error("Unable to connect to " + hostname + ":" + port + ": " + e.Message);
                return false;
            }

            // read handshake
            byte[] buffer = new byte[4096];
            int bytesRead = 0;
            NetworkStream stream = null;
            try
            {
                stream = tcpConn.GetStream();
                // A single read, so a greeting split across several packets is judged on its first
                // part only.
                bytesRead = stream.Read(buffer, 0, buffer.Length);
            }
            catch (IOException e)
            {
                log.Error("Error reading welcome message from " + hostname + ":" + port + ": " + e.Message);
                tcpConn.Close();
                return false;
            }

            // did we read 220?
            String welcomeMessage = Encoding.ASCII.GetString(buffer, 0, bytesRead);
            String pattern = "^220";
            // Multiline lets ^ match at the start of any line within the text read.
            Regex regex = new Regex(pattern, RegexOptions.Multiline);
            Match match = regex.Match(welcomeMessage);
            Boolean result = match.Success;
            if (!result)
            {
                log.Error("Server " + hostname + " is not a valid SMTP server.");
                log.Error("Connection message was: " + welcomeMessage);
            }

            // send the quit command
            try
            {
                // sending the quit is just good mannors, we don't really care what the response is
                Byte[] reply = System.Text.Encoding.ASCII.GetBytes("QUIT\n");
                stream.Write(reply, 0, reply.Length);

                // read the response to the quit command
                bytesRead = stream.Read(buffer, 0, buffer.Length);
                welcomeMessage = Encoding.ASCII.GetString(buffer, 0, bytesRead);
            }
            catch (IOException)
            { }

            // close the stream
            try
            {
                stream.Close();
                tcpConn.Close();
            }
            catch (IOException)
            { }

            return result;
        }

        /// <summary>
        /// Allows an optional plus sign, leading zeros and a leading 1, any non-digits between the
        /// 3, 3 and 4 digit groups, and an optional extension such as x12.
        /// </summary>
        protected static string phoneNumberRegexString = "^\\s*\\+?0*1?\\D*(?<AreaCode>\\d{3})\\D*(?<Exchange>\\d{3})\\D*(?<LastFour>\\d{4})\\s*(?<Extension>(x\\d+){0,1})\\s*$";

        /// <summary>
        /// Example: '+1 (555) 123.4567 x9' matches and becomes '(555) 123-4567', dropping the
        /// extension; text that does not match comes back unchanged, and null or empty input gives
        /// empty text.
        /// </summary>
        public static string formatPhoneNumber(string inNumber)
        {
            if (!string.IsNullOrEmpty(inNumber))
            {
                Regex re = new Regex(phoneNumberRegexString);
                Match match = re.Match(inNumber);
                if (match.Success)
                {
                    return formatPhoneNumber(match);
                }
                return inNumber;
            }
            else
            {
                return "";
            }
        }

        public static string formatPhoneNumber(Match match)
        {
            return "(" + match.Groups["AreaCode"].Value + ") " + match.Groups["Exchange"].Value + "-" + match.Groups["LastFour"].Value;
        }

        public static bool isPhoneNumber(string inNumber)
        {
            if (!string.IsNullOrEmpty(inNumber))
            {
                Regex re = new Regex(phoneNumberRegexString);
                Match match = re.Match(inNumber);
                return match.Success;
            }
            return false;
        }

        protected static Regex smtpServerRegex = new Regex(@"^\s*(?<Host>[^:\s]+)(:(?<Port>\d{1,5}))?\s*$");

        /// <summary>
        /// Splits "host" or "host:port"; the port is 25 when none is given, and the host is empty
        /// when the text is neither.
        /// </summary>
        public static int parseSMTPServer(string server, out string hostname)
        {
            // Example: 'smtphost:587' gives host 'smtphost' and 587. Up to five digits are
            // accepted, so a port such as 99999 is returned as is, and isValidSMTPServer then
            // rejects it.
            Match match = smtpServerRegex.Match(server ?? "");
            hostname = match.Groups["Host"].Value;
            return (match.Groups["Port"].Success ? int.Parse(match.Groups["Port"].Value) : 25);
        }

        public static string stripNonNumbers(string inText)
        {
            return stripViaRegex(inText, @"\D");
        }

        /// <summary>
        /// Removes every match of the pattern; null or empty input gives empty text, so callers
        /// never receive null.
        /// </summary>
        public static string stripViaRegex(string inText, string regex)
        {
            if (!string.IsNullOrEmpty(inText))
            {
                Regex re = new Regex(regex);
                return re.Replace(inText, "");
            }
            else
            {
                return "";
            }
        }
    }
}
