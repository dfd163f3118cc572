/*
 * Stores bookmarks as specially formatted Gmail messages and reads them back. Bookmark turns one
 * bookmark's fields into a small XML fragment and back. GBookmark's static helpers either take a
 * ready GMailAdapterEx or log one in from a user name and password, then send a message, label it,
 * list a label's messages or trash one. GMailAdapterEx adds the HTTP requests these need on top of
 * GmailAdapter and feeds each response to the base ParseDataPack, which fills the shared Session
 * (Threads, TotalMessages, CommandSuccess). Session.Threads is reused between calls, so Create
 * clears it before sending and GetMails reads it right after the label fetch.
 */
using System;
using System.Xml;
using System.Web;
using System.Collections;
using System.IO;
using Johnvey.GmailAgent;

namespace GMailAgentEx
{
	/// <summary>
	/// One bookmark plus the id of the Gmail thread that holds it; ToXml produces the text stored
	/// in the message and FromXml reads it back.
	/// </summary>
	public class Bookmark
	{
		private string m_messageId = string.Empty;
		/// <summary>
		/// Set by the Title, Url, Description, Hits, Preferred, Creation and LastAccess setters but
		/// not by Hierarchy, MessageId or IsBookmark; FromXml writes the fields directly, so a
		/// freshly loaded bookmark stays unmodified.
		/// </summary>
		private bool m_modified = false;
		private bool m_bookmark = false;
		private string m_title = string.Empty;
		private string m_url = string.Empty;
		private string m_hierarchy = string.Empty;
		private string m_description = string.Empty;
		private int m_hits = 0;
		private bool m_Preferred = false;
		/// <summary>
		/// Both timestamps default to the moment the object is built and keep that value unless a
		/// setter or FromXml replaces them.
		/// </summary>
		private DateTime m_creation = DateTime.Now;
		private DateTime m_lastAccess = DateTime.Now;

		public Bookmark()
		{
		}

		public string MessageId
		{
			get{return m_messageId;}
			set{m_messageId = value;}
		}

		public bool Modified
		{
			get{return m_modified;}
			set{m_modified = value;}
		}

		public bool IsBookmark
		{
			get{return m_bookmark;}
			set{m_bookmark = value;}
		}

		public string Title
		{
			get{return m_title;}
			set{m_title = value;m_modified = true;}
		}

		public string Url
		{
			get{return m_url;}
			set{m_url = value;m_modified = true;}
		}

		public string Hierarchy
		{
			get{return m_hierarchy;}
			set{m_hierarchy = value;}
		}

		public string Description
		{
			get{return m_description;}
			set{m_description = value;m_modified = true;}
		}

		public int Hits
		{
			get{return m_hits;}
			set{m_hits = value;m_modified = true;}
		}

		public bool Preferred
		{
			get{return m_Preferred;}
			set{m_Preferred = value;m_modified = true;}
		}

		public DateTime Creation
		{
			get{return m_creation;}
			set{m_creation = value;m_modified = true;}
		}

		public DateTime LastAccess
		{
			get{return m_lastAccess;}
			set{m_lastAccess = value;m_modified = true;}
		}

		/// <summary>
		/// Writes a single bookmark element with no XML declaration; preferred uses bool.ToString
		/// ("True") while isbook uses XmlConvert ("true"), and Convert.ToBoolean in FromXml accepts
		/// either case.
		/// </summary>
		public string ToXml()
		{
			StringWriter w = new StringWriter();
			XmlTextWriter textwriter = new XmlTextWriter(w);

			textwriter.WriteStartElement("bookmark");
			textwriter.WriteElementString("title", m_title);
			textwriter.WriteElementString("url", m_url);
			textwriter.WriteElementString("hierarchy", m_hierarchy);
			textwriter.WriteElementString("description", m_description);
			textwriter.WriteElementString("hits", m_hits.ToString());
			textwriter.WriteElementString("preferred", m_Preferred.ToString());
			textwriter.WriteElementString("creation", XmlConvert.ToString(m_creation));
			textwriter.WriteElementString("access", XmlConvert.ToString(m_lastAccess));
			textwriter.WriteElementString("isbook", XmlConvert.ToString(m_bookmark));
			textwriter.WriteEndElement();

			return w.ToString();
		}

		/// <summary>
		/// Fills fields in place from whichever known child elements appear, so an element that is
		/// missing or empty (no text node) leaves the current value untouched.
		/// </summary>
		public void FromXml(string xmltext)
		{
			StringReader sr = new StringReader(xmltext);
			
			XmlTextReader textReader = new XmlTextReader(sr);
			// With no resolver the reader does not fetch any external entities or DTDs named in
			// the text.
			textReader.XmlResolver = null;
			try
			{
				string tagname = string.Empty;
				while (textReader.Read())
				{
					switch (textReader.NodeType)
					{
						case XmlNodeType.Element: // The node is an element.
							// Remembers the most recent start tag; the next text node is assigned
							// to that name, and unknown names are ignored.
							tagname = textReader.Name;
							break;
						case XmlNodeType.Text:
							if (tagname.Length > 0)
							{
								if(tagname.CompareTo("title") == 0)
									m_title = textReader.Value;
								else if (tagname.CompareTo("url") == 0)
									m_url = textReader.Value;
								else if (tagname.CompareTo("hierarchy") == 0)
									m_hierarchy = textReader.Value;
								else if (tagname.CompareTo("description") == 0)
									m_description = textReader.Value;
								else if (tagname.CompareTo("hits") == 0)
									m_hits = Convert.ToInt32(textReader.Value);
								else if (tagname.CompareTo("preferred") == 0)
									m_Preferred = Convert.ToBoolean(textReader.Value);
								else if (tagname.CompareTo("creation") == 0)
									m_creation = Convert.ToDateTime(textReader.Value);
								else if (tagname.CompareTo("access") == 0)
									m_lastAccess = Convert.ToDateTime(textReader.Value);
								else if (tagname.CompareTo("isbook") == 0)
									m_bookmark = Convert.ToBoolean(textReader.Value);
							}
							break;
					}
				}
			}
			catch(Exception)
			{
			}
			finally
			{
				textReader.Close();
			}
		}
	}

	/// <summary>
	/// Static entry points; each user/password overload builds a new adapter and session, logs in
	/// with Refresh, then calls the adapter overload.
	/// </summary>
	public class GBookmark
	{

		public GBookmark()
		{
		}

        /// <summary>
        /// Logs in with Refresh(session, true) and returns the adapter without checking the
        /// response.
        /// </summary>
        public static GMailAdapterEx GetMail(string user, string pwd)
        {
            GMailAdapterEx gmail = new GMailAdapterEx();
            GmailSession session = new GmailSession();
            session.Username = user;
            session.Password = pwd;
            gmail.Refresh(session, true);
            return gmail;
        }

		public static bool Create(GMailAdapterEx gmail, string from, string to, string cc, string bcc, string subject, bool ishtml, string body, ref string messageId)
		{
			// Threads is cleared so that after CreateMail parses the reply, a count of exactly one
			// means that thread belongs to the new message.
			gmail.Session.Threads.Clear();
			gmail.CreateMail(from, to, cc, bcc, subject, ishtml, body);
			// messageId is left unchanged unless exactly one thread came back, and the method
			// returns true either way.
			if(gmail.Session.Threads.Count == 1)
			{
				messageId = ((GmailThread)gmail.Session.Threads[0]).ThreadID;
			}
			return true;
		}

        public static bool Create(string user, string pwd, string from, string to, string cc, string bcc, string subject, bool ishtml, string body, ref string messageId)
        {
            GMailAdapterEx gmail = new GMailAdapterEx();
            GmailSession session = new GmailSession();
            session.Username = user;
            session.Password = pwd;
            gmail.Refresh(session, false);
            return Create(gmail, from, to, cc, bcc, subject, ishtml, body,ref messageId);
        }

		public static bool ApplyLabel(GMailAdapterEx gmail, string label, string messageId)
		{
			gmail.PerformActionOnMail(GMailAdapterEx.GM_ACT_APPLYLABEL, messageId, label);
			return true;
		}

        /// <summary>
        /// The Refresh result is not checked before the label is applied, in this and the other
        /// login-then-act overloads except GetMails.
        /// </summary>
        public static bool ApplyLabel(string user, string pwd, string label, string messageId)
        {
            GMailAdapterEx gmail = new GMailAdapterEx();
            GmailSession session = new GmailSession();
            session.Username = user;
            session.Password = pwd;
            gmail.Refresh(session, false);
            return ApplyLabel(gmail, label, messageId);
        }

		/// <summary>
		/// Fetches every page of the label, then for each thread downloads its text, parses it as a
		/// Bookmark, tags it with the thread id and appends it to manager, which is not cleared
		/// first.
		/// </summary>
		public static bool GetMails(GMailAdapterEx gmail, string label, ArrayList manager)
		{
			gmail.GetMailsFromLabel(label, true, 0, true);
			for(int i = 0; i < gmail.Session.Threads.Count; i++)
			{
				GmailThread thread = (GmailThread)gmail.Session.Threads[i];
				string body = string.Empty;
				gmail.GetConversation(thread.ThreadID, ref body);
				thread.Body = Utilities.ConvertXML(body);
				Bookmark b = new Bookmark();
				b.FromXml(thread.Body);
				b.MessageId = thread.ThreadID;
					manager.Add(b);
			}
			return true;
		}

        public static bool GetMails(string user, string pwd, string label, ArrayList manager)
        {
            GMailAdapterEx gmail = new GMailAdapterEx();
            GmailSession session = new GmailSession();
            session.Username = user;
            session.Password = pwd;
            GmailAdapter.RequestResponseType response = gmail.Refresh(session, true);
            // The && short-circuits, so no label fetch happens unless login returns success.
            return response == GmailAdapter.RequestResponseType.success && GetMails(gmail, label, manager);
        }

        public static bool DeleteMail(string user, string pwd, string messageId)
        {
            GMailAdapterEx gmail = new GMailAdapterEx();
            GmailSession session = new GmailSession();
            session.Username = user;
            session.Password = pwd;
            gmail.Refresh(session, false);
            return DeleteMail(gmail, messageId);
        }

		public static bool DeleteMail(GMailAdapterEx gmail, string messageId)
		{
			// Uses the message-level trash action, which PerformActionOnMail sends as m=messageId
			// rather than t=.
			gmail.PerformActionOnMail(GMailAdapterEx.GM_ACT_TRASHMSG, messageId, string.Empty);
			return true;
		}

	}
	
	/// <summary>
	/// Adds label listing, sending, thread actions and conversation fetching to GmailAdapter, using
	/// its session, web request and parsing members.
	/// </summary>
	public class GMailAdapterEx : GmailAdapter
	{
		/// <summary>
		/// These values index action_codes directly, so each must stay within that array's 18
		/// entries (0 to 17).
		/// </summary>
		public const int GM_ACT_APPLYLABEL = 1;
		public const int GM_ACT_REMOVELABEL = 2;
		public const int GM_ACT_STAR = 3;
		public const int GM_ACT_UNSTAR = 4;
		public const int GM_ACT_SPAM = 5;
		public const int GM_ACT_UNSPAM = 6;
		public const int GM_ACT_READ = 7;
		public const int GM_ACT_UNREAD = 8;
		public const int GM_ACT_TRASH = 9;
		public const int GM_ACT_DELFOREVER = 10;
		public const int GM_ACT_ARCHIVE = 11;
		public const int GM_ACT_INBOX = 12;
		public const int GM_ACT_UNTRASH = 13;
		public const int GM_ACT_UNDRAFT = 14;
		public const int GM_ACT_TRASHMSG = 15;
		public const int GM_ACT_DELSPAM = 16;
		public const int GM_ACT_DELTRASHED = 17;
		
		public GMailAdapterEx()
		{
		}

		/// <summary>
		/// Builds the label list URL, fetches it, parses it into Session.Threads and follows
		/// further pages by recursion; returns false on a request error or empty reply.
		/// </summary>
		public bool GetMailsFromLabel(string label, bool bForceRefresh, int start, bool reinit)
		{
			string timeStamp;
			if (bForceRefresh) 
			{
				timeStamp = "fd44c8cfc2";
			}
			else 
			{
				timeStamp = base.Session.ThreadListTimestamp;
			}

			string fp = base.Session.Fingerprint;
          
			Uri currentUri = new Uri(@"https://mail.google.com/mail?view=tl&search=cat&start="+start+"&cat=" + HttpUtility.UrlEncode(label) + "&tlt=" + timeStamp + "&fp=" + fp + "&zx=" + base.MakeUniqueUrl());

			try 
			{
				base.RawDataPackResponse = base.MakeWebRequest(currentUri, "GET", "http://mail.google.com/mail/html/hist2.html", null, false);
			}
			catch (System.Exception exception) 
			{
				base.Session.HasConnectionError = true;
				base.LastErrorMessage = "Unable to refresh DataPack document: " + exception.Message;
				return false;
			}
			
			// check to see if we got a response
			if (base.RawDataPackResponse == "" || base.RawDataPackResponse == null) 
			{
				base.LastErrorMessage = "Initial DataPack document did not contain any data.";
				return false;
			}

			// held is taken before parsing so the check below can tell whether this page added
			// threads. Example: TotalMessages 120, first page gives 50, so more is 70 and the next
			// call starts at 50 with reinit false; if a page adds nothing, recursion stops.
			int held = reinit ? 0 : base.Session.Threads.Count;
			base.ParseDataPack(reinit);
			base.Session.LastRefreshTime = DateTime.Now;
			// The server may return only part of the label in one response. While the session
			// reports more messages than threads held and the last page added threads, the label
			// is fetched again from the current count with reinit false, so later pages add to the
			// list instead of replacing it.
			int more = base.Session.TotalMessages - base.Session.Threads.Count;
			if(more > 0 && base.Session.Threads.Count > held)
			{
				return GetMailsFromLabel(label, bForceRefresh, base.Session.Threads.Count, false);
			}

			return true;
		}

		/// <summary>
		/// Posts the fields as a URL-encoded form and reports the base CommandSuccess parsed from
		/// the reply.
		/// </summary>
		public bool CreateMail(string from, string to, string cc, string bcc, string subject, bool ishtml, string body)
		{
			// This throws if the session has no GMAIL_AT cookie.
			string postString = "from=" + HttpUtility.UrlEncode(from) + "&to=" + HttpUtility.UrlEncode(to) + "&cc=" + HttpUtility.UrlEncode(cc) + "&bcc=" + HttpUtility.UrlEncode(bcc) + "&subject=" + HttpUtility.UrlEncode(subject) + "&ishtml=" + ishtml.ToString() + "&msgbody=" + HttpUtility.UrlEncode(body) + "&at=" + base.Session.Cookies["GMAIL_AT"].Value + "&cmid=1&view=sm";
			Uri currentUri = new Uri("https://mail.google.com/mail/?&ik=" + HttpUtility.UrlEncode(base.Session.IdentificationKey) + "&cmid=2&autosave=0&cw=1&newatt=0&zx="+base.MakeUniqueUrl());
            
			base.RawDataPackResponse = base.MakeWebRequest(currentUri, "POST",  "", postString, false);

			base.ParseDataPack();
			return base.CommandSuccess;
		}

		/// <summary>
		/// Action code strings looked up by the GM_ACT_ constant value; for example
		/// GM_ACT_APPLYLABEL (1) selects "ac_" and GM_ACT_TRASHMSG (15) selects "dm".
		/// </summary>
		static string[] action_codes = { "ib", 
										 "ac_", 
										 "rc_",
										 "st",
										 "xst",
										 "sp",
										 "us",
										 "rd",
										 "ur",
										 "tr",
										 "dl",
										 "rc_^i",
										 "ib",
										 "ib",
										 "dd",
										 "dm",
										 "dl",
										 "dl",
										};

		/// <summary>
		/// Posts one action for a thread or message and returns CommandSuccess from the parsed
		/// reply; an action outside 0 to 17 throws when the array is indexed.
		/// </summary>
		public bool PerformActionOnMail(int action, string threadId, string param)
		{
			// GM_ACT_DELFOREVER first sends a trash request for the same thread, ignores its
			// result, then sends its own "dl" code against the trash view.
			if(action == GMailAdapterEx.GM_ACT_DELFOREVER)
			{
				PerformActionOnMail(GMailAdapterEx.GM_ACT_TRASH, threadId, "");
			}

			string postString = "&act=" + action_codes[action];
			if(action == GMailAdapterEx.GM_ACT_APPLYLABEL || action == GMailAdapterEx.GM_ACT_REMOVELABEL)
			{
				// The label text is appended straight after the action code with no separator, so
				// the value sent is the code followed by the label name.
				postString += HttpUtility.UrlEncode(param);
			}
			postString += "&at=" + base.Session.Cookies["GMAIL_AT"].Value;
			if(action == GMailAdapterEx.GM_ACT_TRASHMSG)
			{
				postString += "&m=" + threadId;
			}
			else
			{
				postString += "&t=" + threadId;
			}
            
			Uri currentUri;
			// The view the request is posted to depends on the action: trash view for untrash and
			// deletes of trashed threads, spam view for spam deletion, an empty query otherwise.
			if(action == GMailAdapterEx.GM_ACT_UNTRASH || action == GMailAdapterEx.GM_ACT_DELFOREVER || action == GMailAdapterEx.GM_ACT_DELTRASHED)
			{
				currentUri = new Uri("https://mail.google.com/mail/?&ik=" + HttpUtility.UrlEncode(base.Session.IdentificationKey) + "&search=trash&view=tl&start=0&zx="+base.MakeUniqueUrl());
			}
			else if(action == GMailAdapterEx.GM_ACT_DELSPAM)
			{
				currentUri = new Uri("https://mail.google.com/mail/?&ik=" + HttpUtility.UrlEncode(base.Session.IdentificationKey) + "&search=spam&view=tl&start=0&zx="+base.MakeUniqueUrl());
			}
			else
			{
				currentUri = new Uri("https://mail.google.com/mail/?&ik=" + HttpUtility.UrlEncode(base.Session.IdentificationKey) + "&search=query&q=&view=tl&start=0&zx="+base.MakeUniqueUrl());
			}
			base.RawDataPackResponse = base.MakeWebRequest(currentUri, "POST",  "", postString, false);

			base.ParseDataPack();
			return base.CommandSuccess;
		}

		/// <summary>
		/// Downloads the thread in the om view and returns in body everything from the first
		/// "&lt;bookmark" to the end of the reply.
		/// </summary>
		public bool GetConversation(string threadId, ref string body)
		{
			string fp = base.Session.Fingerprint;
			Uri currentUri = new Uri("https://mail.google.com/mail/?&ik=" + HttpUtility.UrlEncode(base.Session.IdentificationKey) + "&fp=" + fp + "&view=om&th=" + threadId + "&zx="+base.MakeUniqueUrl());

			try 
			{
				base.RawDataPackResponse = base.MakeWebRequest(currentUri, "GET", "http://mail.google.com/mail/html/hist2.html", null, false);
			}
			catch (System.Exception exception) 
			{
				base.Session.HasConnectionError = true;
				base.LastErrorMessage = "Unable to refresh DataPack document: " + exception.Message;
				return false;
			}
			
			// check to see if we got a response
			if (base.RawDataPackResponse == "" || base.RawDataPackResponse == null) 
			{
				base.LastErrorMessage = "Initial DataPack document did not contain any data.";
				return false;
			}
			// With no bookmark tag the body is empty but the method still returns true, so callers
			// cannot tell this from a found bookmark by the return value.
			int start = RawDataPackResponse.IndexOf("<bookmark");
			if(start == -1)
			{
				body = string.Empty;
			}
			else
			{
				body = RawDataPackResponse.Substring(start);
			}

			return true;
		}
	}
}
