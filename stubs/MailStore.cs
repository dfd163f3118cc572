// Part of the Johnvey.GmailAgent stand-in: the mail store that takes the place of the mail
// service. The folder named by the environment variable GMAILAGENT_STORE (by default
// GMailAgentStore in the user's local application data folder) holds one folder per account: its
// password in the file "password" and each message as "<thread id>.eml", header lines, a blank
// line, then the body. The header X-Labels lists the message's labels; the service's own are ^i
// inbox, ^t starred, ^s spam, ^k trash, ^u unread and ^r draft.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Johnvey.GmailAgent
{
    internal class MailAccount
    {
        private readonly string folder;

        private MailAccount(string folder)
        {
            this.folder = folder;
        }

        public string Token { get; } = Guid.NewGuid().ToString("N");
        public string Key => Path.GetFileName(folder);

        public static string StoreFolder =>
            Environment.GetEnvironmentVariable("GMAILAGENT_STORE")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GMailAgentStore");

        /// <summary>The account, or null for an unknown user or a wrong password.</summary>
        public static MailAccount SignIn(string user, string password)
        {
            if (string.IsNullOrEmpty(user) || Path.GetFileName(user) != user)
                return null;
            string passwordFile = Path.Combine(StoreFolder, user, "password");
            if (!File.Exists(passwordFile) || File.ReadAllText(passwordFile).TrimEnd('\r', '\n') != password)
                return null;
            return new MailAccount(Path.GetDirectoryName(passwordFile));
        }

        /// <summary>Stores a new message in the inbox and gives its thread id.</summary>
        public string Send(string from, string to, string cc, string bcc, string subject, string body)
        {
            string id = DateTime.UtcNow.Ticks.ToString("x16");
            while (File.Exists(PathOf(id)))
                id = (Convert.ToInt64(id, 16) + 1).ToString("x16");
            var mail = new Mail
            {
                Id = id,
                Labels = { "^i" },
                Headers =
                {
                    ["From"] = from, ["To"] = to, ["Cc"] = cc, ["Bcc"] = bcc,
                    ["Subject"] = (subject ?? string.Empty).Trim(), ["Date"] = DateTime.Now.ToString("r"),
                },
                Body = body ?? string.Empty,
            };
            Save(mail);
            return id;
        }

        /// <summary>One page of the threads with the label, newest first, after the label's total.</summary>
        public string List(string label, int start, int pageSize)
        {
            List<Mail> listed = All().Where(m => m.Labels.Contains(label) && !m.Labels.Contains("^k") && !m.Labels.Contains("^s"))
                .OrderByDescending(m => m.Id, StringComparer.Ordinal).ToList();
            var pack = new StringBuilder("ts\t" + listed.Count + "\n");
            foreach (Mail mail in listed.Skip(start).Take(pageSize))
                pack.Append("t\t" + mail.Id + "\n");
            return pack.ToString();
        }

        /// <summary>The message as a mail server sends it, its body in quoted-printable; "" when unknown.</summary>
        public string Original(string id)
        {
            Mail mail = Load(id);
            if (mail == null)
                return string.Empty;
            var text = new StringBuilder(HeaderLines(mail));
            text.Append("Content-Type: text/plain; charset=UTF-8\r\nContent-Transfer-Encoding: quoted-printable\r\n\r\n");
            return text.Append(QuotedPrintable(mail.Body)).ToString();
        }

        /// <summary>Carries out one action code on a message; false when it can't be done.</summary>
        public bool Act(string code, string id)
        {
            Mail mail = Load(id);
            if (mail == null)
                return false;
            switch (code)
            {
                case "st": mail.Labels.Add("^t"); break;
                case "xst": mail.Labels.Remove("^t"); break;
                case "sp": mail.Labels.Add("^s"); break;
                case "us": mail.Labels.Remove("^s"); break;
                case "rd": mail.Labels.Remove("^u"); break;
                case "ur": mail.Labels.Add("^u"); break;
                case "tr":
                case "dm": mail.Labels.Add("^k"); break;
                case "ib": mail.Labels.Remove("^k"); mail.Labels.Add("^i"); break;
                case "dl":
                case "dd":
                    // Only what is in the trash or spam is deleted forever, and only a draft is discarded.
                    if (code == "dl" ? !mail.Labels.Contains("^k") && !mail.Labels.Contains("^s") : !mail.Labels.Contains("^r"))
                        return false;
                    File.Delete(PathOf(id));
                    return true;
                default:
                    if (code.StartsWith("ac_") && code.Length > 3)
                        mail.Labels.Add(code.Substring(3));
                    else if (code.StartsWith("rc_") && code.Length > 3)
                        mail.Labels.Remove(code.Substring(3));
                    else
                        return false;
                    break;
            }
            Save(mail);
            return true;
        }

        private class Mail
        {
            public string Id;
            public SortedSet<string> Labels = new SortedSet<string>(StringComparer.Ordinal);
            public Dictionary<string, string> Headers = new Dictionary<string, string>();
            public string Body;
        }

        private string PathOf(string id)
        {
            return Path.Combine(folder, id + ".eml");
        }

        private IEnumerable<Mail> All()
        {
            return Directory.GetFiles(folder, "*.eml").Select(f => Load(Path.GetFileNameWithoutExtension(f)));
        }

        private Mail Load(string id)
        {
            if (string.IsNullOrEmpty(id) || Path.GetFileName(id) != id || !File.Exists(PathOf(id)))
                return null;
            string text = File.ReadAllText(PathOf(id), Encoding.UTF8);
            int split = text.IndexOf("\r\n\r\n", StringComparison.Ordinal);
            var mail = new Mail { Id = id, Body = text.Substring(split + 4) };
            foreach (string line in text.Substring(0, split).Split(new[] { "\r\n" }, StringSplitOptions.None))
            {
                int colon = line.IndexOf(':');
                string name = line.Substring(0, colon), value = line.Substring(colon + 1).Trim();
                if (name == "X-Labels")
                    mail.Labels.UnionWith(value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                else
                    mail.Headers[name] = value;
            }
            return mail;
        }

        private void Save(Mail mail)
        {
            var text = new StringBuilder("X-Labels: " + string.Join(",", mail.Labels) + "\r\n" + HeaderLines(mail));
            File.WriteAllText(PathOf(mail.Id), text.Append("\r\n").Append(mail.Body).ToString(), new UTF8Encoding(false));
        }

        private static string HeaderLines(Mail mail)
        {
            return string.Concat(mail.Headers.Select(header => header.Key + ": " + header.Value + "\r\n"));
        }

        // Printable ASCII but "=" stays as it is, everything else becomes =XX of its UTF-8 bytes,
        // and lines are broken softly before 76 characters.
        private static string QuotedPrintable(string body)
        {
            var text = new StringBuilder();
            int lineLength = 0;
            foreach (byte b in Encoding.UTF8.GetBytes(body))
            {
                // Line breaks go out as CRLF, whichever form the body had.
                if (b == '\r')
                    continue;
                if (b == '\n')
                {
                    text.Append("\r\n");
                    lineLength = 0;
                    continue;
                }
                string piece = b >= 33 && b <= 126 && b != '=' || b == ' ' ? ((char)b).ToString() : "=" + b.ToString("X2");
                if (lineLength + piece.Length > 75)
                {
                    text.Append("=\r\n");
                    lineLength = 0;
                }
                text.Append(piece);
                lineLength += piece.Length;
            }
            return text.ToString();
        }
    }
}
