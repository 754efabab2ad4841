using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Text.RegularExpressions;
using log4net;

namespace GoogleVoice
{
    /// <summary>
    /// Talks to the Google Voice web service at GOOGLEVOICE_URL, or at the real service when that is
    /// unset. Failures are logged and returned as false, null or an empty list, never thrown.
    /// </summary>
    public class GoogleVoiceUtils
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(GoogleVoiceUtils));

        protected static string BaseUrl
        {
            get { return Environment.GetEnvironmentVariable("GOOGLEVOICE_URL") ?? "https://www.google.com"; }
        }

        // Kept for the whole process, since each caller makes its own GoogleVoiceUtils.
        protected static string authToken;

        protected static Regex authRegex = new Regex(@"^Auth=(?<Token>\S+)", RegexOptions.Multiline);
        protected static Regex rnrSeRegex = new Regex(@"'_rnr_se':\s*'(?<Value>[^']+)'");
        protected static Regex gvNumberRegex = new Regex(@"'raw':\s*'(?<Number>\d+)'");
        protected static Regex phoneRegex = new Regex(@"'name':\s*'(?<Name>[^']*)',\s*'phoneNumber':\s*'(?<Number>[^']*)'");
        protected static Regex callOkRegex = new Regex(@"""ok"":\s*true");

        public bool login()
        {
            string token = null;
            NameValueCollection form = new NameValueCollection();
            form["accountType"] = "GOOGLE";
            form["Email"] = Driver.Instance.UserSettings.GV_UserName;
            form["Passwd"] = Driver.Instance.UserSettings.GV_Password;
            form["service"] = "grandcentral";
            form["source"] = "GoogleVoice";
            try
            {
                using (WebClient client = new WebClient())
                {
                    Match match = authRegex.Match(Encoding.UTF8.GetString(client.UploadValues(BaseUrl + "/accounts/ClientLogin", form)));
                    token = (match.Success ? match.Groups["Token"].Value : null);
                }
            }
            catch (WebException e)
            {
                log.Error("Google Voice login failed: " + e.Message);
            }
            // Set once at the end, so a login on another thread never sees the token cleared.
            authToken = token;
            log.Debug("Google Voice login " + (token != null ? "succeeded" : "refused") + " for " + form["Email"]);
            return token != null;
        }

        /// <summary>
        /// Logs in first when there is no token; null when the page could not be read.
        /// </summary>
        protected string getAccountPage()
        {
            if (authToken == null && !login())
            {
                return null;
            }
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.Headers[HttpRequestHeader.Authorization] = "GoogleLogin auth=" + authToken;
                    return client.DownloadString(BaseUrl + "/voice");
                }
            }
            catch (WebException e)
            {
                log.Error("Unable to read the Google Voice account page: " + e.Message);
                return null;
            }
        }

        public string GetMyGVNumber()
        {
            string page = getAccountPage();
            Match match = (page != null ? gvNumberRegex.Match(page) : Match.Empty);
            return (match.Success ? match.Groups["Number"].Value : null);
        }

        public List<GoogleVoiceNumber> GetMyNumbers()
        {
            List<GoogleVoiceNumber> numbers = new List<GoogleVoiceNumber>();
            string page = getAccountPage();
            if (page != null)
            {
                foreach (Match match in phoneRegex.Matches(page))
                {
                    numbers.Add(new GoogleVoiceNumber(match.Groups["Name"].Value, match.Groups["Number"].Value));
                }
            }
            return numbers;
        }

        /// <summary>
        /// Rings the From phone and connects it to To; false when the service refuses the call.
        /// </summary>
        public bool Call(string to, string from)
        {
            string page = getAccountPage();
            if (page == null)
            {
                return false;
            }
            NameValueCollection form = new NameValueCollection();
            form["outgoingNumber"] = Utils.stripNonNumbers(to);
            form["forwardingNumber"] = Utils.stripNonNumbers(from);
            form["subscriberNumber"] = gvNumberRegex.Match(page).Groups["Number"].Value;
            form["remember"] = "0";
            form["_rnr_se"] = rnrSeRegex.Match(page).Groups["Value"].Value;
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.Headers[HttpRequestHeader.Authorization] = "GoogleLogin auth=" + authToken;
                    bool placed = callOkRegex.IsMatch(Encoding.UTF8.GetString(client.UploadValues(BaseUrl + "/voice/call/connect/", form)));
                    log.Info((placed ? "Placed call from " : "Call refused from ") + from + " to " + to);
                    return placed;
                }
            }
            catch (WebException e)
            {
                log.Error("Error placing call from " + from + " to " + to + ": " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// E-mails the message through the SMTP server of the settings to the text gateway of the
        /// given GV number; false when it could not be sent.
        /// </summary>
        public bool SendText(string gvNumber, string message)
        {
            UserSettings settings = Driver.Instance.UserSettings;
            string hostname;
            int port = Utils.parseSMTPServer(settings.SMS_SMTPServer, out hostname);
            try
            {
                using (SmtpClient client = new SmtpClient(hostname, port))
                {
                    if (settings.SMS_EnableSMTPAuth)
                    {
                        client.Credentials = new NetworkCredential(settings.SMS_SMTPLogin, settings.SMS_SMTPPassword);
                    }
                    client.Send(settings.SMS_FromEMail, Utils.stripNonNumbers(gvNumber) + "@txt.voice.google.com", "", message);
                }
                log.Info("Sent text to " + gvNumber);
                return true;
            }
            catch (Exception e)
            {
                log.Error("Error sending text to " + gvNumber + ": " + e.Message);
                return false;
            }
        }
    }
}
