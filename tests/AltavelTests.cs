using Altavel;
using GMailAgentEx;
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    /// <summary>AltaVelMain as Main creates it (no licence file: the limited edition), on a mail store in a temporary folder.</summary>
    public class AltavelTests
    {
        /// <summary>
        /// The account is the one BookmarkMailTests uses, so the bookmarks stored through its
        /// helpers are the ones this window connects to.
        /// </summary>
        private const string User = BookmarkMailTests.User, Password = BookmarkMailTests.Password;
        private static Func<Form, DialogResult> Ok => Dialogs.Reply(DialogResult.OK);
        private static Func<Form, DialogResult> Yes => Dialogs.Reply(DialogResult.Yes);

        /// <summary>
        /// xUnit makes a new instance for each test, so this runs before every test and no test
        /// sees another's bookmarks.
        /// </summary>
        public AltavelTests()
        {
            BookmarkMailTests.NewStore();
        }

        private static Bookmark Book(string title, string hierarchy, bool isBookmark = true)
        {
            return new Bookmark { Title = title, Url = "http://" + title.ToLower() + ".example/?a=1&b=2", Hierarchy = hierarchy, IsBookmark = isBookmark };
        }

        // The store holds the folder Work with Docs in it, and Root at the top.
        private static string[] StoreSample()
        {
            // The three are stored in the order Work, Docs, Root, and the returned ids keep that
            // order, so ids[0] is the Work folder's message.
            GMailAdapterEx gmail = GBookmark.GetMail(User, Password);
            return new[] { Book("Work", "[Work]", false), Book("Docs", "[Work]"), Book("Root", "") }
                .Select(b => BookmarkMailTests.Store(gmail, b)).ToArray();
        }

        private static void Click(object owner, string item) => Dialogs.Field<MenuItem>(owner, item).PerformClick();
        private static TreeView Tree(AltaVelMain main) => Dialogs.Field<TreeView>(main, "treeView1");

        /// <summary>
        /// Single throws unless the dialog has exactly one TextBox, so a change to the naming
        /// dialog's layout shows up here.
        /// </summary>
        private static Func<Form, DialogResult> Name(string name)
        {
            return f => { f.Controls.OfType<TextBox>().Single().Text = name; return DialogResult.OK; };
        }

        /// <summary>
        /// The first reply fills the ConnectForm and presses OK. The replies in after answer any
        /// boxes that follow, such as the error shown for a wrong password.
        /// </summary>
        private static AltaVelMain Connect(string password = Password, params Func<Form, DialogResult>[] after)
        {
            var main = new AltaVelMain();
            main.Show();
            Dialogs.Answer(() => Click(main, "menuItemConnect"), new Func<Form, DialogResult>[] { f =>
            {
                ((ConnectForm)f).User = User;
                ((ConnectForm)f).Password = password;
                return DialogResult.OK;
            } }.Concat(after).ToArray());
            return main;
        }

        private static string Shape(TreeNodeCollection nodes)
        {
            // The shape is a nested list of titles that a whole tree can be compared against in
            // one string. A folder Work holding Docs and a bookmark Work next to a top-level Root
            // gives "Root,Work(Docs,Work)".
            return string.Join(",", nodes.Cast<TreeNode>().Select(n => n.Text + (n.Nodes.Count > 0 ? "(" + Shape(n.Nodes) + ")" : "")));
        }

        private static TreeNode Select(AltaVelMain main, string text)
        {
            // Only the top level and the nodes just under it are searched, top-level nodes first.
            // So when a folder and a bookmark share a title, the folder is the one picked.
            TreeNode node = Tree(main).Nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(n.Nodes.Cast<TreeNode>())).First(n => n.Text == text);
            Tree(main).SelectedNode = node;
            return node;
        }

        private static void Save(AltaVelMain main)
        {
            // The expected text is matched exactly as the window spells it.
            var messages = Dialogs.Answer(() => Click(main, "menuItemSave"), Ok);
            Assert.Contains("Save successfull !", messages[0]);
        }

        [Fact]
        public void ConnectBuildsTheTreeAndAWrongPasswordLeavesItDisconnected()
        {
            // A bookmark named as its folder, listed after the folder's own entry.
            BookmarkMailTests.Store(GBookmark.GetMail(User, Password), Book("Work", "[Work]"));
            StoreSample();
            using (AltaVelMain main = Connect())
            {
                // Root sorts ahead of the Work folder at the top level. Inside the folder, Docs
                // comes before the extra bookmark named Work.
                Assert.Equal("Root,Work(Docs,Work)", Shape(Tree(main).Nodes));
                // Select returns the top-level folder, not the bookmark of the same name, so its
                // Tag is the folder entry.
                Assert.False(((Bookmark)Select(main, "Work").Tag).IsBookmark);
                Assert.Equal("[Work]", ((Bookmark)Select(main, "Docs").Tag).Hierarchy);
                Assert.True(Dialogs.Field<MenuItem>(main, "menuItemSave").Enabled);
            }
            var messages = new System.Collections.Generic.List<string>();
            // The extra reply answers the sign-in error box and records its caption. The tree
            // stays empty and no user is kept.
            using (AltaVelMain main = Connect("wrong", f => { messages.Add(f.Text); return DialogResult.OK; }))
            {
                Assert.Empty(Tree(main).Nodes);
                Assert.Null(Dialogs.Field<string>(main, "m_user"));
                Assert.False(Dialogs.Field<MenuItem>(main, "menuItemSave").Enabled);
            }
        }

        [Fact]
        public void NewCategoryWithASpaceAndABookmarkInItSurviveSaveAndConnect()
        {
            using (AltaVelMain main = Connect())
            {
                // With nothing selected the new category is made at the top level.
                Tree(main).SelectedNode = null;
                Dialogs.Answer(() => Click(main, "menuItemNewHierarchy"), Name("Web Dev"));
                Select(main, "Web Dev");
                Dialogs.Answer(() => Click(main, "menuItemNewBook"), Name("Docs"));
                Save(main);
            }
            using (AltaVelMain main = Connect())
            {
                Assert.Equal("Web Dev(Docs)", Shape(Tree(main).Nodes));
                // A bookmark read back from the store comes in unmodified, so the save and the
                // reload both worked.
                Assert.False(((Bookmark)Select(main, "Docs").Tag).Modified);
            }
        }

        [Fact]
        public void PropertiesEditABookmarkAndDoubleClickOpensItsUrl()
        {
            StoreSample();
            using (AltaVelMain main = Connect())
            {
                TreeNode node = Select(main, "Docs");
                Click(main, "menuItemProperties");
                PropertyForm form = main.OwnedForms.OfType<PropertyForm>().Single();
                Dialogs.Field<TextBox>(form, "textBoxTitle").Text = "Manuals";
                Dialogs.Field<TextBox>(form, "textBoxUrl").Text = "http://manuals.example/";
                Dialogs.Field<CheckBox>(form, "checkBoxPreferred").Checked = true;
                Dialogs.Field<Button>(form, "buttonOK").PerformClick();
                var book = (Bookmark)node.Tag;
                Assert.Equal("Manuals", node.Text);
                Assert.Equal("http://manuals.example/", book.Url);
                // Editing through the property form marks the bookmark modified, so the next save
                // writes it back.
                Assert.True(book.Preferred && book.Modified);

                TextWriter console = Console.Out;
                var output = new StringWriter();
                Console.SetOut(output);
                try
                {
                    Dialogs.Call(main, "treeView1_DoubleClick", Tree(main), EventArgs.Empty);
                }
                finally
                {
                    Console.SetOut(console);
                }
                Assert.Contains("http://manuals.example/", output.ToString());
                Assert.Equal(1, book.Hits);
                // The property form that is still open shows the new hit count too.
                Assert.Equal("1", Dialogs.Field<Label>(main.OwnedForms.OfType<PropertyForm>().Single(), "labelHitsValue").Text);
            }
        }

        [Fact]
        public void PasteGoesBesideABookmarkOrIntoAFolder()
        {
            StoreSample();
            using (AltaVelMain main = Connect())
            {
                Select(main, "Root");
                Click(main, "menuItemCopy");
                Select(main, "Docs");
                Click(main, "menuItemPaste");
                Select(main, "Work");
                Click(main, "menuItemPaste");
                // With a bookmark selected, Paste puts the copy beside it in the same folder. With
                // a folder selected, it puts the copy into the folder. Both copies land in Work,
                // and the original Root stays where it was.
                Assert.Equal("Root,Work(Docs,Root,Root)", Shape(Tree(main).Nodes));
                TreeNode pasted = Select(main, "Work").Nodes[1];
                Assert.Equal("[Work]", ((Bookmark)pasted.Tag).Hierarchy);
                Assert.Equal("http://root.example/?a=1&b=2", ((Bookmark)pasted.Tag).Url);
            }
        }

        [Fact]
        public void RemoveAndCutTrashTheirMailsAtSave()
        {
            string[] ids = StoreSample();
            using (AltaVelMain main = Connect())
            {
                Select(main, "Docs");
                Dialogs.Answer(() => Click(main, "menuItemRemoveHierarchy"), Yes);
                Select(main, "Root");
                Click(main, "menuItemCut");
                Select(main, "Work");
                Click(main, "menuItemPaste");
                Assert.Equal("Work(Root)", Shape(Tree(main).Nodes));
                // Before the save, the store still lists all three mails, so the removal and the
                // cut only take effect when saving.
                Assert.Equal(3, BookmarkMailTests.Listed().Length);
                Save(main);

                // Saving with no mail adapter fails, and the walk says so.
                Type lookup = typeof(AltaVelMain).GetNestedType("LookupDelegate", BindingFlags.NonPublic);
                // LookupDelegate is a non-public nested type, so the SaveTreeNode delegate is
                // built through reflection to call the tree walk directly.
                Assert.False((bool)Dialogs.Call(main, "LookupTreeView", Select(main, "Work"), Delegate.CreateDelegate(lookup, main, "SaveTreeNode"), null));
            }
            Bookmark[] stored = BookmarkMailTests.Listed();
            Assert.Equal(new[] { "Root", "Work" }, stored.Select(b => b.Title).OrderBy(t => t));
            Assert.Equal("[Work]", stored.Single(b => b.Title == "Root").Hierarchy);
            // Of the original messages only the Work folder's survives. Docs' mail was trashed,
            // and Root now lives in a newer message saved under its new hierarchy.
            Assert.Equal(new[] { ids[0] }, stored.Select(b => b.MessageId).Intersect(ids));
        }

        [Fact]
        public void ExportThenImportGivesTheSameTreeAndAClashAsksReplaceForm()
        {
            StoreSample();
            string file = Path.Combine(Dialogs.NewFolder(), "bookmarks.xml");
            using (AltaVelMain main = Connect())
            {
                string shape = Shape(Tree(main).Nodes);
                // The directory part of this path is a file name that does not exist yet, so the
                // export must fail.
                Dialogs.Field<SaveFileDialog>(main, "saveFileDialog1").FileName = Path.Combine(file, "none.xml");
                Assert.Contains("Error occurs during export", Dialogs.Answer(() => Dialogs.Call(main, "saveFileDialog1_FileOk", main, new CancelEventArgs()), Ok)[0]);
                // Tray menu entry 3 is still enabled after the failed export.
                Assert.True(Dialogs.Field<ContextMenu>(main, "m_menu").MenuItems[3].Enabled);
                Dialogs.Field<SaveFileDialog>(main, "saveFileDialog1").FileName = file;
                Assert.Contains("Export successful", Dialogs.Answer(() => Dialogs.Call(main, "saveFileDialog1_FileOk", main, new CancelEventArgs()), Ok)[0]);
                Dialogs.Answer(() => Click(main, "menuItemDisconnect"), Yes);
                Assert.Empty(Tree(main).Nodes);

                Dialogs.Field<OpenFileDialog>(main, "openFileDialog1").FileName = file;
                Assert.Contains("Import successful", Dialogs.Answer(() => Dialogs.Call(main, "openFileDialog1_FileOk", main, new CancelEventArgs()), Ok)[0]);
                Assert.Equal(shape, Shape(Tree(main).Nodes));
                Assert.Equal("http://docs.example/?a=1&b=2", ((Bookmark)Select(main, "Docs").Tag).Url);

                // The clash box is answered Yes with "apply to all" ticked, and a final OK closes
                // the result box. The unchanged shape shows that a replaced bookmark is not added
                // a second time.
                var asked = Dialogs.Answer(() => Dialogs.Call(main, "openFileDialog1_FileOk", main, new CancelEventArgs()), f =>
                {
                    Dialogs.Field<CheckBox>(f, "checkBoxApplyToAll").Checked = true;
                    return DialogResult.Yes;
                }, Ok);
                Assert.Contains("already exists !", asked[0]);
                Assert.Equal(shape, Shape(Tree(main).Nodes));
            }
        }

        [Fact]
        public void ImportKeepsPendingRemovalsAndTrashesWhatItReplacesAtSave()
        {
            StoreSample();
            string file = Path.Combine(Dialogs.NewFolder(), "bookmarks.xml");
            // The import file holds a single bookmark that clashes with the stored Root.
            File.WriteAllText(file, "<export>" + Book("Root", "").ToXml() + "</export>");
            using (AltaVelMain main = Connect())
            {
                Select(main, "Docs");
                Dialogs.Answer(() => Click(main, "menuItemRemoveHierarchy"), Yes);
                Dialogs.Field<OpenFileDialog>(main, "openFileDialog1").FileName = file;
                // Yes answers the replace question for Root, and OK answers the result box.
                Dialogs.Answer(() => Dialogs.Call(main, "openFileDialog1_FileOk", main, new CancelEventArgs()), Yes, Ok);
                Save(main);
            }
            // After the save the store holds Root once, and Work, and no Docs. So the removal made
            // before the import still went through at the save.
            Assert.Equal(new[] { "Root", "Work" }, BookmarkMailTests.Listed().Select(b => b.Title).OrderBy(t => t));
        }

        [Fact]
        public void FavoriteUrlFilesAreReadWithIniFile()
        {
            string favorites = Dialogs.NewFolder();
            Directory.CreateDirectory(Path.Combine(favorites, "Tech"));
            // URL must come from the [InternetShortcut] section, not from the BASEURL in [DEFAULT]
            // before it.
            File.WriteAllText(Path.Combine(favorites, "News.url"), "[DEFAULT]\r\nBASEURL=http://other.example/\r\n[InternetShortcut]\r\nURL=http://news.example/\r\n");
            // Lower-case section and key names and spaces around "=" must still give the URL.
            File.WriteAllText(Path.Combine(favorites, "Tech", "Dev.url"), "[internetshortcut]\r\nurl = http://dev.example/\r\n");
            using (AltaVelMain main = Connect())
            {
                var manager = new ArrayList();
                Dialogs.Call(main, "_LoadFavoritesFromFolder", new DirectoryInfo(favorites), manager, string.Empty);
                Dialogs.Call(main, "_LoadFavoritesFromPath", favorites, manager, string.Empty);
                // Both loads run on the same folder, and the list still holds two entries. The
                // entry from the Tech subfolder comes first and gets the hierarchy "[Tech]".
                Assert.Equal(new[] { "Dev|[Tech]|http://dev.example/", "News||http://news.example/" },
                    manager.Cast<Bookmark>().Select(b => b.Title + "|" + b.Hierarchy + "|" + b.Url));
                Dialogs.Call(main, "Build", manager);
                Assert.Equal("Tech(Dev),News", Shape(Tree(main).Nodes));
            }
        }

        [Fact]
        public void SortsOrderByTitleCreationHitsAndPreferred()
        {
            var a = new Bookmark { Title = "A", IsBookmark = true, Creation = new DateTime(2020, 1, 1), LastAccess = new DateTime(2025, 1, 1), Hits = 1 };
            var b = new Bookmark { Title = "B", IsBookmark = true, Creation = new DateTime(2024, 1, 1), LastAccess = new DateTime(2019, 1, 1), Hits = 5 };
            var c = new Bookmark { Title = "C", IsBookmark = true, Creation = new DateTime(2022, 1, 1), LastAccess = new DateTime(2021, 1, 1), Hits = 1, Preferred = true };
            using (AltaVelMain main = Connect())
            {
                Dialogs.Call(main, "Build", new ArrayList { c, b, a });
                // Each sort item re-sorts the current tree, so the order of the calls below
                // matters only through their results.
                string SortBy(string item)
                {
                    Click(main, item);
                    return Shape(Tree(main).Nodes);
                }
                // The date sort puts the newest creation first: B in 2024, C in 2022, A in 2020.
                // LastAccess would give A, C, B instead.
                Assert.Equal("B,C,A", SortBy("menuItemSortDate"));
                // B with 5 hits leads. A and C both have 1 hit, and that tie comes out as A, C.
                Assert.Equal("B,A,C", SortBy("menuItemSortHits"));
                // C, the only preferred bookmark, comes first, followed by A and B.
                Assert.Equal("C,A,B", SortBy("menuItemSortPreferred"));
                Assert.Equal("A,B,C", SortBy("menuItemSortTitle"));
            }
        }

        [Fact]
        public void DisconnectAsksAndClearsTheTree()
        {
            StoreSample();
            using (AltaVelMain main = Connect())
            {
                // Answering No leaves the connection and both top-level nodes, Root and Work, in
                // place.
                Dialogs.Answer(() => Click(main, "menuItemDisconnect"), Dialogs.Reply(DialogResult.No));
                Assert.Equal(2, Tree(main).Nodes.Count);
                Dialogs.Answer(() => Click(main, "menuItemDisconnect"), Yes);
                Assert.Empty(Tree(main).Nodes);
                Assert.False(Dialogs.Field<MenuItem>(main, "menuItemSave").Enabled);
            }
        }

        [Fact]
        public void ClosingWithChangesAsksToSave()
        {
            using (AltaVelMain main = Connect())
            {
                Dialogs.Answer(() => Click(main, "menuItemNewBook"), Name("Docs"));
                // The handler is called as closing the window raises it; outside Application.Run
                // Mono disposes a form whose closing was cancelled.
                var closing = new CancelEventArgs();
                var asked = Dialogs.Answer(() => Dialogs.Call(main, "AltaVelMain_Closing", main, closing), Dialogs.Reply(DialogResult.Cancel));
                Assert.Contains("Save before ?", asked[0]);
                Assert.True(closing.Cancel);
                // A cancelled close saves nothing, so the new bookmark is not yet in the store.
                Assert.Empty(BookmarkMailTests.Listed());
                closing = new CancelEventArgs();
                Dialogs.Answer(() => Dialogs.Call(main, "AltaVelMain_Closing", main, closing), Yes);
                Assert.False(closing.Cancel);
            }
            // Answering Yes saved the new bookmark before the window closed.
            Assert.Equal("Docs", BookmarkMailTests.Listed().Single().Title);

            // A removal waiting for the save is a change too.
            using (AltaVelMain main = Connect())
            {
                Select(main, "Docs");
                Dialogs.Answer(() => Click(main, "menuItemRemoveHierarchy"), Yes);
                Assert.Contains("Save before ?", Dialogs.Answer(() => Dialogs.Call(main, "AltaVelMain_Closing", main, new CancelEventArgs()), Yes)[0]);
            }
            Assert.Empty(BookmarkMailTests.Listed());
        }

        [Fact]
        public void TrayMenuHidesShowsAndExitsAndHelpMenuDonatesAndShowsAbout()
        {
            using (AltaVelMain main = Connect())
            {
                Menu tray = Dialogs.Field<ContextMenu>(main, "m_menu");
                // Tray entry 1 hides the window and entry 0 shows it again.
                tray.MenuItems[1].PerformClick();
                Assert.False(main.Visible);
                tray.MenuItems[0].PerformClick();
                Assert.True(main.Visible);

                TextWriter console = Console.Out;
                var output = new StringWriter();
                Console.SetOut(output);
                try
                {
                    Click(main, "menuItemDonate");
                }
                finally
                {
                    Console.SetOut(console);
                }
                Assert.Contains("http://www.donate.example/en/contrib.htm", output.ToString());
                Assert.StartsWith("About", Dialogs.Answer(() => Click(main, "menuItemAbout"), Ok)[0]);

                // Entry 3 exits after a confirmation. Answering Yes disposes the window.
                Assert.Contains("Are you sure ?", Dialogs.Answer(() => tray.MenuItems[3].PerformClick(), Yes)[0]);
                Assert.True(main.IsDisposed);
            }
        }

        [Fact]
        public void WithoutALicenceFileTheTreeStopsAtTheCap()
        {
            // Without a licence file the licence cannot be built, and the window runs as the
            // limited edition.
            Assert.ThrowsAny<Exception>(() => new Altavel.License());
            Assert.True(AltaVelMain.Limited);
            using (AltaVelMain main = Connect())
            {
                var manager = new ArrayList();
                for (int i = 0; i < 105; i++)
                    manager.Add(Book("B" + i, ""));
                // Building 105 bookmarks shows a box about the limit of 100. The tree then holds
                // 101 top-level nodes.
                var capped = Dialogs.Answer(() => Dialogs.Call(main, "Build", manager), Ok);
                Assert.Contains("limited to 100 bookmarks", capped[0]);
                Assert.Equal(101, Tree(main).Nodes.Count);
                // The box that New Book raises at the cap is answered OK, and the tree keeps the
                // same count.
                Dialogs.Answer(() => Click(main, "menuItemNewBook"), Ok);
                Assert.Equal(101, Tree(main).Nodes.Count);
            }
        }
    }
}
