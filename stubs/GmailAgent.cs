// Stand-in for the Johnvey.GmailAgent library, which no package registry serves and which talked to
// the web interface of a mail service that can't be reached here. It keeps only the members that
// GMailAgentEx calls. MakeWebRequest answers the requests GMailAdapterEx builds from the mail store
// on this machine (MailStore.cs) instead of the network, and ParseDataPack reads those answers.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Web;

namespace Johnvey.GmailAgent
{
    public class GmailSession
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public ArrayList Threads { get; } = new ArrayList();
        public string ThreadListTimestamp { get; set; } = string.Empty;
        public string Fingerprint { get; set; } = string.Empty;
        public bool HasConnectionError { get; set; }
        public DateTime LastRefreshTime { get; set; }
        public int TotalMessages { get; set; }
        public CookieCollection Cookies { get; } = new CookieCollection();
        public string IdentificationKey { get; set; } = string.Empty;
    }

    public class GmailThread
    {
        public string ThreadID { get; set; }
        public string Body { get; set; }
    }

    public class GmailAdapter
    {
        public enum RequestResponseType
        {
            success,
            LoginFailure,
        }

        // Threads per page of a listing.
        private const int PageSize = 20;

        // The signed-in account; null until Refresh succeeds.
        private MailAccount account;

        public GmailSession Session { get; set; }
        public string RawDataPackResponse { get; set; }
        public string LastErrorMessage { get; set; }
        public bool CommandSuccess { get; set; }

        /// <summary>
        /// Signs the session in against the store. On success the session gets the GMAIL_AT
        /// cookie, its identification key and fingerprint, and with loadInbox the first page of
        /// the inbox in Threads.
        /// </summary>
        public RequestResponseType Refresh(GmailSession session, bool loadInbox)
        {
            Session = session;
            account = MailAccount.SignIn(session.Username, session.Password);
            if (account == null)
            {
                LastErrorMessage = "Unable to sign in as " + session.Username + ".";
                return RequestResponseType.LoginFailure;
            }
            session.Cookies.Add(new Cookie("GMAIL_AT", account.Token));
            session.IdentificationKey = account.Key;
            session.Fingerprint = MakeUniqueUrl();
            session.LastRefreshTime = DateTime.Now;
            if (loadInbox)
            {
                RawDataPackResponse = account.List("^i", 0, PageSize);
                ParseDataPack(true);
            }
            return RequestResponseType.success;
        }

        /// <summary>
        /// Answers a request with a data pack: one line a record, fields split by tabs. "ts" gives
        /// a listing's total, "t" one listed thread, "sr" a sent message's success and thread
        /// id, "ar" an action's success. A conversation is answered with the message itself.
        /// </summary>
        public string MakeWebRequest(Uri uri, string method, string referrer, string postData, bool followRedirects)
        {
            if (account == null)
                throw new WebException("The session is not signed in.");
            NameValueCollection query = HttpUtility.ParseQueryString(uri.Query);
            if (method == "POST")
            {
                query.Add(HttpUtility.ParseQueryString(postData ?? string.Empty));
                if (query["at"] != account.Token)
                    return "ar\t0\n";
            }
            if (query["act"] != null)
                return "ar\t" + (account.Act(query["act"], query["t"] ?? query["m"]) ? "1" : "0") + "\n";
            switch (query["view"])
            {
                case "sm":
                    return "sr\t1\t" + account.Send(query["from"], query["to"], query["cc"], query["bcc"], query["subject"], query["msgbody"]) + "\n";
                case "tl":
                    return account.List(query["cat"], int.Parse(query["start"] ?? "0"), PageSize);
                case "om":
                    return account.Original(query["th"]);
            }
            throw new WebException("Unknown request: " + uri);
        }

        public void ParseDataPack()
        {
            ParseDataPack(false);
        }

        /// <summary>Reads RawDataPackResponse into the session; reinit empties Threads first.</summary>
        public void ParseDataPack(bool reinit)
        {
            if (reinit)
                Session.Threads.Clear();
            CommandSuccess = false;
            foreach (string line in (RawDataPackResponse ?? string.Empty).Split('\n'))
            {
                string[] fields = line.Split('\t');
                switch (fields[0])
                {
                    case "ts":
                        Session.TotalMessages = int.Parse(fields[1]);
                        break;
                    case "t":
                        Session.Threads.Add(new GmailThread { ThreadID = fields[1] });
                        break;
                    case "sr":
                        CommandSuccess = fields[1] == "1";
                        Session.Threads.Add(new GmailThread { ThreadID = fields[2] });
                        break;
                    case "ar":
                        CommandSuccess = fields[1] == "1";
                        break;
                }
            }
        }

        public string MakeUniqueUrl()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 12);
        }
    }

    public class Utilities
    {
        /// <summary>Undoes the quoted-printable encoding of a message body (UTF-8).</summary>
        public static string ConvertXML(string text)
        {
            text = text.Replace("=\r\n", string.Empty).Replace("=\n", string.Empty);
            var bytes = new System.Collections.Generic.List<byte>();
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '=' && i + 2 < text.Length && Uri.IsHexDigit(text[i + 1]) && Uri.IsHexDigit(text[i + 2]))
                {
                    bytes.Add(Convert.ToByte(text.Substring(i + 1, 2), 16));
                    i += 2;
                }
                else
                {
                    bytes.AddRange(Encoding.UTF8.GetBytes(text[i].ToString()));
                }
            }
            return Encoding.UTF8.GetString(bytes.ToArray());
        }
    }
}
