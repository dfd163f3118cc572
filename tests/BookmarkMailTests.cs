/*
 * Exercises GBookmark and GMailAdapterEx against a file-based mail store that each test builds
 * afresh in a temporary folder. The constructor calls NewStore, which writes alice's password file
 * and points GMAILAGENT_STORE at that folder before any test body runs. Store files a bookmark as
 * the XML body of a new message and then labels it ALTAVEL. Listed reads back every ALTAVEL
 * message as Bookmark objects through the user-and-password overload, so a test can compare what
 * an adapter wrote with what a fresh login sees.
 */
using GMailAgentEx;
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>GMailAgentEx on a mail store in a temporary folder with the account alice.</summary>
    public class BookmarkMailTests
    {
        public const string User = "alice", Password = "secret";

        public static string NewStore()
        {
            string store = Dialogs.NewFolder();
            Directory.CreateDirectory(Path.Combine(store, User));
            // The password file must hold Password, since every login in these tests uses it and
            // AWrongPasswordGetsNoMails expects any other value to fail.
            File.WriteAllText(Path.Combine(store, User, "password"), Password);
            Environment.SetEnvironmentVariable("GMAILAGENT_STORE", store);
            return store;
        }

        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with its own empty
        /// store.
        /// </summary>
        public BookmarkMailTests()
        {
            NewStore();
        }

        private static Bookmark Sample(string title)
        {
            // The ampersand, the angle bracket and the Japanese text give the XML round trip
            // markup characters and non-ASCII text to carry.
            return new Bookmark { Title = title, Url = "http://example.com/?a=1&b=2", Hierarchy = "[仕事][道具]", Description = "説明 <x>", Hits = 3, Preferred = true, IsBookmark = true };
        }

        public static string Store(GMailAdapterEx gmail, Bookmark book)
        {
            string id = string.Empty;
            // Create fills id by ref, and the tick count gives each message its own subject; the
            // result of Create is not checked here, so an empty id only shows up in a later
            // assertion.
            GBookmark.Create(gmail, "alice@gmail.com", "alice@gmail.com", "", "", "ALTAVEL" + DateTime.Now.Ticks, false, book.ToXml(), ref id);
            GBookmark.ApplyLabel(gmail, "ALTAVEL", id);
            return id;
        }

        public static Bookmark[] Listed()
        {
            var list = new ArrayList();
            Assert.True(GBookmark.GetMails(User, Password, "ALTAVEL", list));
            return list.Cast<Bookmark>().ToArray();
        }

        [Fact]
        public void BookmarkXmlRoundTrips()
        {
            Bookmark book = Sample("日本語のタイトル");
            book.Creation = new DateTime(2024, 4, 1, 9, 30, 0);
            var copy = new Bookmark();
            copy.FromXml(book.ToXml());
            Assert.Equal("日本語のタイトル", copy.Title);
            Assert.Equal("http://example.com/?a=1&b=2", copy.Url);
            Assert.Equal("[仕事][道具]", copy.Hierarchy);
            Assert.Equal("説明 <x>", copy.Description);
            Assert.Equal(3, copy.Hits);
            Assert.True(copy.Preferred);
            Assert.True(copy.IsBookmark);
            Assert.Equal(book.Creation, copy.Creation);
            Assert.False(copy.Modified);
        }

        [Fact]
        public void StoredBookmarkComesBackWithItsMessageId()
        {
            GMailAdapterEx gmail = GBookmark.GetMail(User, Password);
            string id = Store(gmail, Sample("日本語のタイトル"));
            Assert.NotEqual(string.Empty, id);

            var byAdapter = new ArrayList();
            Assert.True(GBookmark.GetMails(gmail, "ALTAVEL", byAdapter));
            Bookmark[] byUser = Listed();
            foreach (Bookmark book in new[] { (Bookmark)byAdapter[0], byUser[0] })
            {
                Assert.Equal(id, book.MessageId);
                Assert.Equal("日本語のタイトル", book.Title);
                Assert.Equal("http://example.com/?a=1&b=2", book.Url);
            }
            Assert.Single(byUser);

            string second = string.Empty;
            Assert.True(GBookmark.Create(User, Password, "alice@gmail.com", "alice+books@gmail.com", "", "", "s", false, Sample("二つ目").ToXml(), ref second));
            // The user-and-password overload is expected to write the message as the id plus .eml
            // under the user's folder, with a CRLF-ended To header that carries the second
            // address.
            Assert.Contains("To: alice+books@gmail.com\r\n", File.ReadAllText(Path.Combine(Environment.GetEnvironmentVariable("GMAILAGENT_STORE"), User, second + ".eml")));
            Assert.True(GBookmark.ApplyLabel(User, Password, "ALTAVEL", second));
            // The later bookmark is expected first in the list.
            Assert.Equal(new[] { "二つ目", "日本語のタイトル" }, Listed().Select(b => b.Title));
        }

        [Fact]
        public void EveryPageOfALabelComesBack()
        {
            GMailAdapterEx gmail = GBookmark.GetMail(User, Password);
            for (int i = 0; i < 25; i++)
                Store(gmail, Sample("b" + i));
            Store(gmail, Sample("unlabelled"));
            // Single asserts that the session holds exactly one thread; with b0 to b24 expected
            // below, that thread is the unlabelled one, and taking ALTAVEL off it keeps it out of
            // Listed.
            gmail.PerformActionOnMail(GMailAdapterEx.GM_ACT_REMOVELABEL, gmail.Session.Threads.Cast<Johnvey.GmailAgent.GmailThread>().Single().ThreadID, "ALTAVEL");

            Bookmark[] books = Listed();
            Assert.Equal(25, books.Length);
            Assert.Equal(Enumerable.Range(0, 25).Select(i => "b" + i).OrderBy(t => t), books.Select(b => b.Title).OrderBy(t => t));
        }

        [Theory]
        [InlineData(GMailAdapterEx.GM_ACT_REMOVELABEL)]
        [InlineData(GMailAdapterEx.GM_ACT_DELFOREVER)]
        [InlineData(GMailAdapterEx.GM_ACT_TRASHMSG)]
        public void ActionsThatTakeAMessageOutOfTheLabel(int action)
        {
            GMailAdapterEx gmail = GBookmark.GetMail(User, Password);
            string kept = Store(gmail, Sample("kept"));
            string gone = Store(gmail, Sample("gone"));

            // Trashing goes through DeleteMail by user and password, while the other two actions
            // go straight to the adapter together with the label.
            if (action == GMailAdapterEx.GM_ACT_TRASHMSG)
                Assert.True(GBookmark.DeleteMail(User, Password, gone));
            else
                Assert.True(gmail.PerformActionOnMail(action, gone, "ALTAVEL"));

            Assert.Equal(new[] { kept }, Listed().Select(b => b.MessageId));
            string body = string.Empty;
            // GetConversation is expected to still find a message that lost its label or was
            // trashed, and to fail only for one deleted forever.
            Assert.Equal(action != GMailAdapterEx.GM_ACT_DELFOREVER, gmail.GetConversation(gone, ref body));
        }

        [Fact]
        public void AWrongPasswordGetsNoMails()
        {
            var list = new ArrayList();
            Assert.False(GBookmark.GetMails(User, "wrong", "ALTAVEL", list));
            Assert.False(GBookmark.GetMails("nobody", Password, "ALTAVEL", list));
            // Neither an unknown user nor a wrong password adds anything to list.
            Assert.Empty(list);
        }
    }
}
