/*
 * Shows a window and a tray icon holding a tree of bookmarks and folders, each stored as a mail
 * carrying a fixed label in the user's GMail account. Connecting fetches the labelled mails into
 * Bookmark objects. Build then turns each bookmark's bracketed hierarchy string into folder nodes
 * plus a leaf, and asks the user what to do on name clashes. Every TreeNode's Tag holds its
 * Bookmark; edits set Modified, and removed books are queued in m_NodeToDelete. Saving walks the
 * tree, sends each modified Bookmark again as a new mail, and then deletes the queued mails.
 */
namespace Altavel
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.IO;
	using System.Timers;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Text.RegularExpressions;
	using System.Xml;
	using System.Diagnostics;
	using SHDocVw;
	using GMailAgentEx;

	public class AltaVelMain : System.Windows.Forms.Form
	{
		/// <summary>
		/// Used as the label whose mails Connect fetches, as the label applied to every saved mail,
		/// and as the prefix of the text passed to Create together with the current tick count.
		/// </summary>
		private const string ALTAVEL_LABEL = "ALTAVEL";
		private System.Windows.Forms.MainMenu AltaVelMenu;
		private System.Windows.Forms.MenuItem menuItemFile;
		private System.Windows.Forms.TreeView treeView1;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.ContextMenu HierarchyMenu;
		private System.Windows.Forms.MenuItem menuItemNewHierarchy;
		private System.Windows.Forms.MenuItem menuItemRemoveHierarchy;
		private System.Windows.Forms.MenuItem menuItemConnect;
		private System.Windows.Forms.MenuItem menuItemSep;
		private System.Windows.Forms.MenuItem menuItemSave;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuItemNewBook;
		private System.Windows.Forms.MenuItem menuItemImport;
		private System.Windows.Forms.MenuItem menuItemExport;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.MenuItem menuItemImportText;
		private System.Windows.Forms.MenuItem menuItemImportIE;
		private System.Windows.Forms.MenuItem menuItemExportText;
		private System.Windows.Forms.MenuItem menuItemExportIE;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.MenuItem menuItemHelp;
		private System.Windows.Forms.MenuItem menuItemDonate;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem menuItemAbout;
		private System.Windows.Forms.MenuItem menuItem10;
		private System.Windows.Forms.MenuItem menuItemDisconnect;
		private System.Windows.Forms.MenuItem menuItemExit;
		private System.Windows.Forms.MenuItem menuItemView;
		private System.Windows.Forms.MenuItem menuItemSort;
		private System.Windows.Forms.MenuItem menuItemSortTitle;
		private System.Windows.Forms.MenuItem menuItemSortDate;
		private System.Windows.Forms.MenuItem menuItemSortHits;
		private System.Windows.Forms.MenuItem menuItemSortPreferred;
		private System.Windows.Forms.MenuItem menuItemProperties;
		private System.Windows.Forms.MenuItem menuItem11;
		private System.Windows.Forms.MenuItem menuItem9;
		private System.Windows.Forms.MenuItem menuItemCut;
		private System.Windows.Forms.MenuItem menuItemCopy;
		private System.Windows.Forms.MenuItem menuItemPaste;
		private System.ComponentModel.IContainer components;

		// These members make the tray icon possible
		private NotifyIcon m_notifyicon;
		private ContextMenu m_menu;

		// This is where we store the user's user and password
		private string m_user = null;
		/// <summary>
		/// Both stay null until a Connect succeeds, and Build and Disconnect set them back to null.
		/// RefreshMenu and the handlers treat either one being null as not connected.
		/// </summary>
		private string m_password = null;

		/// <summary>
		/// Holds Bookmark objects, not TreeNodes: books that were removed, cut or replaced during a
		/// load. SaveProject deletes their mails. The list is cleared on connect, on save and on
		/// disconnect.
		/// </summary>
		private ArrayList m_NodeToDelete = new ArrayList();
		/// <summary>
		/// Set by Cut or Copy. Paste builds a new Bookmark from it each time, so one held book can
		/// be pasted more than once. Only Disconnect clears it.
		/// </summary>
		private Bookmark m_bookHold = null;

		/// <summary>
		/// Visitor for LookupTreeView and LookupTreeViewUntilFalse; obj carries per-walk state such
		/// as a list, a writer or a mail connection.
		/// </summary>
		private delegate bool LookupDelegate(TreeNode node, object obj);
		/// <summary>
		/// Must return above zero when node1 belongs after node2, because SortTreeView moves a node
		/// left only while its predecessor compares greater than zero.
		/// </summary>
		private delegate int CompareDelegate(TreeNode node1, TreeNode node2);

		/// <summary>
		/// Starts true and is cleared only in Main, when constructing License does not throw. While
		/// it is true, CheckLicense caps the tree at 100 bookmarks.
		/// </summary>
		private static bool m_limited = true;

		public AltaVelMain()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//
			// Initialize the context menu
			//
			m_menu = new ContextMenu();

			// Initialize menu
			m_menu.MenuItems.Add(0, new MenuItem("Show bookmarks", new System.EventHandler(Show_Click)));
			// Item positions matter: RefreshTrayMenu toggles indexes 0, 1 and 3 and skips the
			// separator at index 2.
			m_menu.MenuItems.Add(1, new MenuItem("Hide bookmarks ", new System.EventHandler(Hide_Click)));
			m_menu.MenuItems.Add(2, new MenuItem("-"));
			m_menu.MenuItems.Add(3, new MenuItem("Exit", new System.EventHandler(menuItemExit_Click)));
            
			// Add menu to tray icon and show it
			m_notifyicon = new NotifyIcon();
			m_notifyicon.Text = "Right click for context menu";
			m_notifyicon.Visible = true;
			// The icon is loaded from a resource embedded next to this type's namespace.
			m_notifyicon.Icon = new System.Drawing.Icon(this.GetType(), "smiley_002.ico");
			m_notifyicon.ContextMenu = m_menu;
		}

		/// <summary>
		/// Windows Forms and the COM browser object created in IEOpenURL both need a
		/// single-threaded apartment.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Debug.AutoFlush = true;
			try
			{
				// Only matters for whether its constructor throws; any exception leaves the
				// program limited.
				new License();
				m_limited = false;
			}
			catch(System.Exception)
			{
				m_limited = true;
			}

			Application.Run(new AltaVelMain());
		}

		public static bool Limited
		{
			get
			{
				return m_limited;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Disposing the tray icon takes it out of the notification area along with the
				// window.
				m_notifyicon.Dispose();
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AltaVelMain));
			this.AltaVelMenu = new System.Windows.Forms.MainMenu();
			this.menuItemFile = new System.Windows.Forms.MenuItem();
			this.menuItemConnect = new System.Windows.Forms.MenuItem();
			this.menuItemDisconnect = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuItemSave = new System.Windows.Forms.MenuItem();
			this.menuItemSep = new System.Windows.Forms.MenuItem();
			this.menuItemImport = new System.Windows.Forms.MenuItem();
			this.menuItemImportText = new System.Windows.Forms.MenuItem();
			this.menuItemImportIE = new System.Windows.Forms.MenuItem();
			this.menuItemExport = new System.Windows.Forms.MenuItem();
			this.menuItemExportText = new System.Windows.Forms.MenuItem();
			this.menuItemExportIE = new System.Windows.Forms.MenuItem();
			this.menuItem10 = new System.Windows.Forms.MenuItem();
			this.menuItemExit = new System.Windows.Forms.MenuItem();
			this.menuItemView = new System.Windows.Forms.MenuItem();
			this.menuItemSort = new System.Windows.Forms.MenuItem();
			this.menuItemSortTitle = new System.Windows.Forms.MenuItem();
			this.menuItemSortDate = new System.Windows.Forms.MenuItem();
			this.menuItemSortHits = new System.Windows.Forms.MenuItem();
			this.menuItemSortPreferred = new System.Windows.Forms.MenuItem();
			this.menuItemHelp = new System.Windows.Forms.MenuItem();
			this.menuItemDonate = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.menuItemAbout = new System.Windows.Forms.MenuItem();
			this.treeView1 = new System.Windows.Forms.TreeView();
			this.HierarchyMenu = new System.Windows.Forms.ContextMenu();
			this.menuItemCut = new System.Windows.Forms.MenuItem();
			this.menuItemCopy = new System.Windows.Forms.MenuItem();
			this.menuItemPaste = new System.Windows.Forms.MenuItem();
			this.menuItem9 = new System.Windows.Forms.MenuItem();
			this.menuItemNewHierarchy = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuItemNewBook = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.menuItemProperties = new System.Windows.Forms.MenuItem();
			this.menuItem11 = new System.Windows.Forms.MenuItem();
			this.menuItemRemoveHierarchy = new System.Windows.Forms.MenuItem();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.SuspendLayout();
			// 
			// AltaVelMenu
			// 
			this.AltaVelMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItemFile,
																					  this.menuItemView,
																					  this.menuItemHelp});
			// 
			// menuItemFile
			// 
			this.menuItemFile.Index = 0;
			this.menuItemFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItemConnect,
																					  this.menuItemDisconnect,
																					  this.menuItem5,
																					  this.menuItemSave,
																					  this.menuItemSep,
																					  this.menuItemImport,
																					  this.menuItemExport,
																					  this.menuItem10,
																					  this.menuItemExit});
			this.menuItemFile.Text = "File";
			// 
			// menuItemConnect
			// 
			this.menuItemConnect.Index = 0;
			this.menuItemConnect.Text = "Connect";
			this.menuItemConnect.Click += new System.EventHandler(this.menuItemConnect_Click);
			// 
			// menuItemDisconnect
			// 
			this.menuItemDisconnect.Index = 1;
			this.menuItemDisconnect.Text = "Disconnect";
			this.menuItemDisconnect.Click += new System.EventHandler(this.menuItemDisconnect_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 2;
			this.menuItem5.Text = "-";
			// 
			// menuItemSave
			// 
			this.menuItemSave.Index = 3;
			this.menuItemSave.Text = "Save";
			this.menuItemSave.Click += new System.EventHandler(this.menuItemSave_Click);
			// 
			// menuItemSep
			// 
			this.menuItemSep.Index = 4;
			this.menuItemSep.Text = "-";
			// 
			// menuItemImport
			// 
			this.menuItemImport.Index = 5;
			this.menuItemImport.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						   this.menuItemImportText,
																						   this.menuItemImportIE});
			this.menuItemImport.Text = "Import";
			// 
			// menuItemImportText
			// 
			this.menuItemImportText.Index = 0;
			this.menuItemImportText.Text = "Text";
			this.menuItemImportText.Click += new System.EventHandler(this.menuItemImportText_Click);
			// 
			// menuItemImportIE
			// 
			this.menuItemImportIE.Index = 1;
			this.menuItemImportIE.Text = "IE bookmarks";
			this.menuItemImportIE.Click += new System.EventHandler(this.menuItemImportIE_Click);
			// 
			// menuItemExport
			// 
			this.menuItemExport.Index = 6;
			this.menuItemExport.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						   this.menuItemExportText,
																						   this.menuItemExportIE});
			this.menuItemExport.Text = "Export";
			// 
			// menuItemExportText
			// 
			this.menuItemExportText.Index = 0;
			this.menuItemExportText.Text = "Text";
			this.menuItemExportText.Click += new System.EventHandler(this.menuItemExportText_Click);
			// 
			// menuItemExportIE
			// 
			this.menuItemExportIE.Enabled = false;
			this.menuItemExportIE.Index = 1;
			this.menuItemExportIE.Text = "IE bookmarks";
			// 
			// menuItem10
			// 
			this.menuItem10.Index = 7;
			this.menuItem10.Text = "-";
			// 
			// menuItemExit
			// 
			this.menuItemExit.Index = 8;
			this.menuItemExit.Text = "Exit";
			this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
			// 
			// menuItemView
			// 
			this.menuItemView.Index = 1;
			this.menuItemView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItemSort});
			this.menuItemView.Text = "View";
			// 
			// menuItemSort
			// 
			this.menuItemSort.Index = 0;
			this.menuItemSort.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItemSortTitle,
																						 this.menuItemSortDate,
																						 this.menuItemSortHits,
																						 this.menuItemSortPreferred});
			this.menuItemSort.Text = "Sort";
			// 
			// menuItemSortTitle
			// 
			this.menuItemSortTitle.Checked = true;
			this.menuItemSortTitle.Index = 0;
			this.menuItemSortTitle.Text = "By Title";
			this.menuItemSortTitle.Click += new System.EventHandler(this.menuItemSortTitle_Click);
			// 
			// menuItemSortDate
			// 
			this.menuItemSortDate.Index = 1;
			this.menuItemSortDate.Text = "By Creation date";
			this.menuItemSortDate.Click += new System.EventHandler(this.menuItemSortDate_Click);
			// 
			// menuItemSortHits
			// 
			this.menuItemSortHits.Index = 2;
			this.menuItemSortHits.Text = "By Hits";
			this.menuItemSortHits.Click += new System.EventHandler(this.menuItemSortHits_Click);
			// 
			// menuItemSortPreferred
			// 
			this.menuItemSortPreferred.Index = 3;
			this.menuItemSortPreferred.Text = "By Preferred";
			this.menuItemSortPreferred.Click += new System.EventHandler(this.menuItemSortPreferred_Click);
			// 
			// menuItemHelp
			// 
			this.menuItemHelp.Index = 2;
			this.menuItemHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItemDonate,
																					  this.menuItem7,
																					  this.menuItemAbout});
			this.menuItemHelp.Text = "?";
			// 
			// menuItemDonate
			// 
			this.menuItemDonate.Index = 0;
			this.menuItemDonate.Text = "Donate";
			this.menuItemDonate.Click += new System.EventHandler(this.menuItemDonate_Click);
			// 
			// menuItem7
			// 
			this.menuItem7.Index = 1;
			this.menuItem7.Text = "-";
			// 
			// menuItemAbout
			// 
			this.menuItemAbout.Index = 2;
			this.menuItemAbout.Text = "About";
			this.menuItemAbout.Click += new System.EventHandler(this.menuItemAbout_Click);
			// 
			// treeView1
			// 
			this.treeView1.ContextMenu = this.HierarchyMenu;
			this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeView1.ImageList = this.imageList1;
			this.treeView1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.treeView1.Location = new System.Drawing.Point(0, 0);
			this.treeView1.Name = "treeView1";
			this.treeView1.Size = new System.Drawing.Size(312, 417);
			this.treeView1.TabIndex = 0;
			this.treeView1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeView1_MouseDown);
			this.treeView1.DoubleClick += new System.EventHandler(this.treeView1_DoubleClick);
			// 
			// HierarchyMenu
			// 
			this.HierarchyMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.menuItemCut,
																						  this.menuItemCopy,
																						  this.menuItemPaste,
																						  this.menuItem9,
																						  this.menuItemNewHierarchy,
																						  this.menuItem4,
																						  this.menuItemNewBook,
																						  this.menuItem6,
																						  this.menuItemProperties,
																						  this.menuItem11,
																						  this.menuItemRemoveHierarchy});
			this.HierarchyMenu.Popup += new System.EventHandler(this.HierarchyMenu_Popup);
			// 
			// menuItemCut
			// 
			this.menuItemCut.Index = 0;
			this.menuItemCut.Text = "Cut";
			this.menuItemCut.Click += new System.EventHandler(this.menuItemCut_Click);
			// 
			// menuItemCopy
			// 
			this.menuItemCopy.Index = 1;
			this.menuItemCopy.Text = "Copy";
			this.menuItemCopy.Click += new System.EventHandler(this.menuItemCopy_Click);
			// 
			// menuItemPaste
			// 
			this.menuItemPaste.Index = 2;
			this.menuItemPaste.Text = "Paste";
			this.menuItemPaste.Click += new System.EventHandler(this.menuItemPaste_Click);
			// 
			// menuItem9
			// 
			this.menuItem9.Index = 3;
			this.menuItem9.Text = "-";
			// 
			// menuItemNewHierarchy
			// 
			this.menuItemNewHierarchy.Index = 4;
			this.menuItemNewHierarchy.Text = "New category";
			this.menuItemNewHierarchy.Click += new System.EventHandler(this.menuItemNewHierarchy_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 5;
			this.menuItem4.Text = "-";
			// 
			// menuItemNewBook
			// 
			this.menuItemNewBook.Index = 6;
			this.menuItemNewBook.Text = "New bookmark";
			this.menuItemNewBook.Click += new System.EventHandler(this.menuItemNewBook_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 7;
			this.menuItem6.Text = "-";
			// 
			// menuItemProperties
			// 
			this.menuItemProperties.Index = 8;
			this.menuItemProperties.Text = "Properties";
			this.menuItemProperties.Click += new System.EventHandler(this.menuItemProperties_Click);
			// 
			// menuItem11
			// 
			this.menuItem11.Index = 9;
			this.menuItem11.Text = "-";
			// 
			// menuItemRemoveHierarchy
			// 
			this.menuItemRemoveHierarchy.Index = 10;
			this.menuItemRemoveHierarchy.Text = "Remove";
			this.menuItemRemoveHierarchy.Click += new System.EventHandler(this.menuItemRemoveHierarchy_Click);
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// saveFileDialog1
			// 
			this.saveFileDialog1.FileOk += new System.ComponentModel.CancelEventHandler(this.saveFileDialog1_FileOk);
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialog1_FileOk);
			// 
			// AltaVelMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(312, 417);
			this.Controls.Add(this.treeView1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Menu = this.AltaVelMenu;
			this.MinimizeBox = false;
			this.Name = "AltaVelMain";
			this.Text = "GMail Bookmark";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.AltaVelMain_Closing);
			this.Load += new System.EventHandler(this.AltaVelMain_Load);
			this.ResumeLayout(false);

		}

	
		/// <summary>
		/// Adds an empty folder under the selected node, or at the root when nothing is selected.
		/// It is marked Modified so the next save stores it as its own mail, with a hierarchy
		/// ending in its own name. For example, "Tools" under "Work" gets "[Work][Tools]".
		/// </summary>
		private void menuItemNewHierarchy_Click(object sender, System.EventArgs e)
		{
			if (m_user == null || m_password == null)
			{
				MessageBox.Show("You have to connect before.", "GMail Bookmark");
				return;
			}

			// Captured before the dialog and restored after it, so the folder goes under the node
			// that was selected when the command was chosen.
			TreeNode parent = treeView1.SelectedNode;

			HierarchyNameForm form = new HierarchyNameForm();

			if (form.ShowDialog() == DialogResult.Cancel)
				return;

			String name = form.getName();

			treeView1.SelectedNode = parent;

			Bookmark book = new Bookmark();
			book.Modified = true;
			book.IsBookmark = false;
			book.Title = name;
			book.Hierarchy = BuildHierarchy(name, treeView1.SelectedNode);
			TreeNode node = new TreeNode(name, 0, 0);
			node.Tag = book;

			if (treeView1.SelectedNode != null)
			{
				treeView1.SelectedNode.Nodes.Add(node);
				// Sort reorders every level of the tree with the current choice, not only this
				// folder.
				Sort();
				treeView1.SelectedNode.Expand();
			}
			else
			{
				treeView1.Nodes.Add(node);
				Sort();
				treeView1.ExpandAll();
			}
		}

		/// <summary>
		/// Asks for credentials, prefilled with the last ones, then rebuilds the whole tree from
		/// the account. The tray menu is disabled during the fetch so Show, Hide and Exit cannot
		/// run mid-load. Queued deletions are dropped because the tree is reloaded from the stored
		/// mails.
		/// </summary>
		private void menuItemConnect_Click(object sender, System.EventArgs e)
		{
			ConnectForm form = new ConnectForm();

			if (m_user != null)
				form.User = m_user;

			if (m_password != null)
				form.Password = m_password;

			if (form.ShowDialog() == DialogResult.OK)
			{
				RefreshTrayMenu(false);

				WaitForm waitForm = new WaitForm();
				waitForm.setText("Please wait during retrieving...");
				this.AddOwnedForm(waitForm);
				waitForm.Show();
				waitForm.Refresh();

				// Stored before Build because Build reads them. Build sets both back to null if
				// the fetch fails, and RefreshMenu then disables the account commands.
				m_user = form.User;
				m_password = form.Password;

				m_NodeToDelete.Clear();
				Build();
				Sort();
				RefreshMenu();

				waitForm.Close();

				RefreshTrayMenu(true);
			}
		}
		/// <summary>
		/// Fetches every mail under ALTAVEL_LABEL into Bookmark objects and passes them to
		/// Build(ArrayList); on failure the account is forgotten. The tree is cleared before the
		/// fetch, so a failed connect leaves it empty.
		/// </summary>
		private void Build()
		{
			if (m_user == null || m_password == null)
			{
				MessageBox.Show("You have to connect before.", "GMail Bookmark");
				return;
			}

			ArrayList manager = new ArrayList();
			this.treeView1.Nodes.Clear();

			if (GBookmark.GetMails(m_user, m_password, ALTAVEL_LABEL, manager))
				Build(manager);
			else
			{
				m_user = null;
				m_password = null;
				MessageBox.Show("Unable to connect !", "GMail Bookmark");
			} 
		}

		/// <summary>
		/// Merges a list of Bookmarks into the current tree; the account load, text import and
		/// Favorites import all use it. For each book it walks the bracketed segments, reusing a
		/// child with the same text or creating a placeholder folder, then adds a leaf if the book
		/// is a bookmark. A name clash asks through ReplaceForm, unless an earlier answer was
		/// applied to all.
		/// </summary>
		private void Build(ArrayList manager)
		{
			// The choice and the apply-to-all flag last for the whole batch. Once ApplyToAll is
			// set, every later clash in this call reuses the last answer without showing a dialog.
			ReplaceForm.ReplaceButton button = ReplaceForm.ReplaceButton.Duplicate;
			bool apply = false;

			for(int i=0; i<manager.Count; i++)
			{
				// Checked before each book, so a limited program stops part way once the tree
				// holds more than 100 bookmarks; books already added stay in the tree.
				if (!CheckLicense())
					return;

				Bookmark book = (Bookmark)manager[i];
				
				// A hierarchy string is a run of bracketed segments, such as "[Work][Web Dev]",
				// which yields Work and then Web Dev. A segment is anything up to its closing
				// bracket.
				Regex r = new Regex(@"\[(?<s>[^\]]+)\]", RegexOptions.Compiled);

				Match m = r.Match(book.Hierarchy);

				TreeNode parent = null;

				while (m.Success) 
				{
					string name = m.Groups[1].Value;

					// Each segment is matched by text against the children of the node reached so
					// far, starting at the roots, so "[Work][Web]" reuses an existing Work root.
					TreeNode node =  NodeExist(parent, name);

					if (node == null)
					{
						TreeNode newnode;
						// A folder's own stored entry has its title as the last segment. The node
						// for that segment then carries the loaded book instead of a placeholder
						// folder. A bookmark's hierarchy holds only its parents, so it never does.
						if (!book.IsBookmark && name == book.Title)
						{
							newnode = new TreeNode(book.Title, 0, 0);
							newnode.Tag = book;
						}
						else
						{
							// Placeholder for a segment with no stored folder entry so far; its
							// hierarchy is rebuilt from the path walked up to here.
							newnode = new TreeNode(name, 0, 0);
							Bookmark newbook = new Bookmark();
							newbook.Title = name;
							newbook.Hierarchy = BuildHierarchy(name, parent);
							newbook.IsBookmark = false;
							newnode.Tag = newbook;
						}

						if (parent == null)
						{
							TreeNode sameNameNode = NodeExist(null, ((Bookmark)newnode.Tag).Title);
							if (sameNameNode != null)
							{
								if(apply == false)
								{
									ReplaceForm form = new ReplaceForm();
									this.AddOwnedForm(form);
									form.SetText(((Bookmark)newnode.Tag).Title + " already exists !");
									form.ShowDialog();
									button = form.State;
									apply = form.ApplyToAll;
									form.Close();
								}
								switch(button)
								{
									case ReplaceForm.ReplaceButton.Replace:
									{
										treeView1.Nodes.Remove(sameNameNode);
										treeView1.Nodes.Add(newnode);
									}
										break;
									case ReplaceForm.ReplaceButton.Duplicate:
									{
										treeView1.Nodes.Add(newnode);
									}
										break;
								}
							}
							else
							{
								treeView1.Nodes.Add(newnode);
							}
						}
						else
						{
							TreeNode sameNameNode = NodeExist(parent, ((Bookmark)newnode.Tag).Title);
							if (sameNameNode != null)
							{
								if(apply == false)
								{
									ReplaceForm form = new ReplaceForm();
									this.AddOwnedForm(form);
									form.SetText(((Bookmark)newnode.Tag).Title + " already exists !");
									form.ShowDialog();
									button = form.State;
									apply = form.ApplyToAll;
									form.Close();
								}
								switch(button)
								{
									case ReplaceForm.ReplaceButton.Replace:
									{
										parent.Nodes.Remove(sameNameNode);
										parent.Nodes.Add(newnode);
									}
										break;
									case ReplaceForm.ReplaceButton.Duplicate:
									{
										parent.Nodes.Add(newnode);
									}
										break;
								}
							}
							else
							{
								parent.Nodes.Add(newnode);
							}
						}

						parent = newnode;
					}
					else
					{
						// When a bookmark inside a folder loads before that folder's own entry,
						// the folder's node starts as a placeholder. It takes over the stored
						// Bookmark here.
						if (!book.IsBookmark && name == book.Title)
						{
							node.Tag = book;
						}
						parent = node;
					}
					
					m = m.NextMatch();
				}


				// Folders end with the segment loop. Only bookmarks add a leaf, drawn with image 1
				// where folders use image 0, and a bookmark with an empty hierarchy lands at the
				// root.
				if (book.IsBookmark)
				{
					TreeNode newbook = new TreeNode(book.Title, 1, 1);
					newbook.Tag = book;

					if (parent == null)
					{
						TreeNode sameNameNode = NodeExist(null, book.Title);
						if (sameNameNode != null)
						{
							if(apply == false)
							{
								ReplaceForm form = new ReplaceForm();
								this.AddOwnedForm(form);
								form.SetText(((Bookmark)newbook.Tag).Title + " already exists !");
								form.ShowDialog();
								button = form.State;
								apply = form.ApplyToAll;
								form.Close();
							}
							switch(button)
							{
								case ReplaceForm.ReplaceButton.Replace:
								{
									// The displaced bookmark is queued so its stored mail is
									// deleted on the next save. Only the Replace and Duplicate
									// choices add the new node.
									m_NodeToDelete.Add(sameNameNode.Tag);
									treeView1.Nodes.Remove(sameNameNode);
									treeView1.Nodes.Add(newbook);
								}
									break;
								case ReplaceForm.ReplaceButton.Duplicate:
								{
									treeView1.Nodes.Add(newbook);
								}
									break;
							}
						}
						else
						{
							treeView1.Nodes.Add(newbook);
						}
					}
					else
					{
						TreeNode sameNameNode = NodeExist(parent, book.Title);
						if (sameNameNode != null)
						{
							if(apply == false)
							{
								ReplaceForm form = new ReplaceForm();
								this.AddOwnedForm(form);
								form.SetText(((Bookmark)newbook.Tag).Title + " already exists !");
								form.ShowDialog();
								button = form.State;
								apply = form.ApplyToAll;
								form.Close();
							}
							switch(button)
							{
								case ReplaceForm.ReplaceButton.Replace:
								{
									m_NodeToDelete.Add(sameNameNode.Tag);
									parent.Nodes.Remove(sameNameNode);
									parent.Nodes.Add(newbook);
								}
									break;
								case ReplaceForm.ReplaceButton.Duplicate:
								{
									parent.Nodes.Add(newbook);
								}
									break;
							}
						}
						else
						{
							parent.Nodes.Add(newbook);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the first child of parent, or the first root when parent is null, whose text
		/// equals name under the culture-sensitive string comparison. Returns null if there is
		/// none.
		/// </summary>
		private TreeNode NodeExist(TreeNode parent, string name)
		{
			if (parent == null)
			{
				foreach(TreeNode node in treeView1.Nodes)
				{
					if (node.Text.CompareTo(name) == 0)
						return node;
				}
			}
			else
			{
				foreach(TreeNode node in parent.Nodes)
				{
					if (node.Text.CompareTo(name) == 0)
						return node;
				}
			}
			return null;
		}

		private void AltaVelMain_Load(object sender, System.EventArgs e)
		{
			RefreshMenu();
		}

		/// <summary>
		/// Saves with a wait window shown and the tray menu disabled, then reports whether the save
		/// worked.
		/// </summary>
		private void menuItemSave_Click(object sender, System.EventArgs e)
		{
			RefreshTrayMenu(false);

			WaitForm waitForm = new WaitForm();
			waitForm.setText("Please wait during saving...");
			this.AddOwnedForm(waitForm);
			waitForm.Show();
			waitForm.Refresh();

			bool saved = SaveProject();
			waitForm.Close();

			RefreshTrayMenu(true);

			if (!saved)
				MessageBox.Show("Error occurs during save !", "GMail Bookmark");
			else
				MessageBox.Show("Save successfull !", "GMail Bookmark");
		}

		/// <summary>
		/// Visitor used by SaveProject. An unmodified book succeeds at once. A modified book has
		/// its old mail deleted and its XML sent as a new labelled mail, then takes the new message
		/// id and is marked unmodified. A node without a Tag, or a send that returns no id, counts
		/// as a failure.
		/// </summary>
		private bool SaveTreeNode(TreeNode node, object obj)
		{
			Bookmark book = (Bookmark)node.Tag;

			if (book == null) 
				return false;

			GMailAdapterEx mail = (GMailAdapterEx)obj;

			if (mail == null)
				return false;

			if (book.Modified == false)
				return true;

			// An edit replaces the mail rather than updating it. The id is cleared here, so the
			// following test always takes the create path.
			if (book.MessageId.Length > 0)
			{
				GBookmark.DeleteMail(mail, book.MessageId);
				book.MessageId = string.Empty;
			}
			if (book.MessageId.Length == 0)
			{
				String messageId = string.Empty;
				string user = m_user + "@gmail.com";
				// Appending DateTime.Now.Ticks to the label gives each saved mail a distinct text.
				GBookmark.Create(mail, user, user, string.Empty, string.Empty, ALTAVEL_LABEL + System.DateTime.Now.Ticks, false, book.ToXml(), ref messageId);
				if (messageId.Length > 0)
				{
					GBookmark.ApplyLabel(mail, ALTAVEL_LABEL, messageId);
					book.MessageId = messageId;
					book.Modified = false;
					return true;	
				}
			}
			return false;
		}

		/// <summary>
		/// Visits the node first and then its children, depth first, every one of them; false when
		/// fnApply returned false for any.
		/// </summary>
		private bool LookupTreeView(TreeNode node, LookupDelegate fnApply, object obj)
		{
			bool result = fnApply(node, obj);
			foreach (TreeNode n in node.Nodes)
			{
				if (!LookupTreeView(n, fnApply, obj))
					result = false;
			}
			return result;
		}

		/// <summary>
		/// Visits the node and then its children depth first, but returns false at the first false.
		/// IsProjectModified uses this to stop at the first changed book.
		/// </summary>
		private bool LookupTreeViewUntilFalse(TreeNode node, LookupDelegate fnApply, object obj)
		{
			if (!fnApply(node, obj))
				return false;
			foreach (TreeNode n in node.Nodes)
			{
				if (!LookupTreeViewUntilFalse(n, fnApply, obj))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Adds each bookmark to the list, skipping folders. It always returns false, so the walk
		/// reports false; CheckLicense ignores the result and uses only the list.
		/// </summary>
		private bool CountTreeNode(TreeNode node, object obj)
		{
			if (obj == null)
				return false;

			ArrayList bookmarks = (ArrayList)obj;
			
			Bookmark book = (Bookmark)node.Tag;

			if (book == null) 
				return false;

			if (book.IsBookmark)
				bookmarks.Add(book);

			return false;
		}


		/// <summary>
		/// Returns true unless the program is limited and the tree already holds more than 100
		/// bookmarks; in that case it shows the limit message. At exactly 100 the check passes, so
		/// one more can be added and the tree reaches 101.
		/// </summary>
		private bool CheckLicense()
		{
			if (Limited)
			{
				ArrayList bookmarks = new ArrayList();
				foreach (TreeNode node in treeView1.Nodes)
				{
					LookupTreeView(node, new LookupDelegate(this.CountTreeNode), bookmarks);
				}
				if (bookmarks.Count > 100)
				{
					MessageBox.Show("Your version is limited to 100 bookmarks. To get an unlimited version, please donate something and indicate your email. You will receive a new license file.", "GMail Bookmark");
					return false;
				}
			}
			return true;
		}


		/// <summary>
		/// Adds a bookmark leaf under the selected node, or at the root. Its hierarchy lists only
		/// the parents, so a selection "Web" under "Work" gives "[Work][Web]", which is how Build
		/// reads bookmarks. No URL is set here.
		/// </summary>
		private void menuItemNewBook_Click(object sender, System.EventArgs e)
		{
			if (!CheckLicense())
				return;

			if (m_user == null || m_password == null)
			{
				MessageBox.Show("You have to connect before.", "GMail Bookmark");
				return;
			}
			TreeNode parent = treeView1.SelectedNode;

			HierarchyNameForm form = new HierarchyNameForm();

			if (form.ShowDialog() == DialogResult.Cancel)
				return;

			String name = form.getName();

			// Selection restored as in menuItemNewHierarchy_Click.
			treeView1.SelectedNode = parent;

			Bookmark book = new Bookmark();
			book.Modified = true;
			book.IsBookmark = true;
			book.Hierarchy = string.Empty;
			book.Title = name;
			TreeNode node;
			for	(node = treeView1.SelectedNode; node != null; node = node.Parent)
				book.Hierarchy = "[" + node.Text + "]" + book.Hierarchy;
			TreeNode newbook = new TreeNode(book.Title, 1, 1);
			newbook.Tag = book;

			if (treeView1.SelectedNode != null)
			{
				treeView1.SelectedNode.Nodes.Add(newbook);
				Sort();
				treeView1.SelectedNode.Expand();
			}
			else
			{
				treeView1.Nodes.Add(newbook);
				Sort();
				treeView1.ExpandAll();
			}
		}

		/// <summary>
		/// Paste is available only while something is held.
		/// </summary>
		private void HierarchyMenu_Popup(object sender, System.EventArgs e)
		{
			if (treeView1.SelectedNode != null)
			{
				Bookmark book = (Bookmark)treeView1.SelectedNode.Tag;
				// A node without a Tag leaves every item as the previous popup set it.
				if (book != null)
				{
					// A bookmark can be cut, copied and removed but cannot hold children. A folder
					// can hold new items but can be removed only while it is empty.
					if (book.IsBookmark)
					{
						this.menuItemCut.Enabled = true;
						this.menuItemCopy.Enabled = true;
						this.menuItemPaste.Enabled = m_bookHold != null;
						this.menuItemNewHierarchy.Enabled = false;
						this.menuItemNewBook.Enabled = false;
						this.menuItemProperties.Enabled = true;
						this.menuItemRemoveHierarchy.Enabled = true;
					}
					else
					{
						this.menuItemCut.Enabled = false;
						this.menuItemCopy.Enabled = false;
						this.menuItemPaste.Enabled = m_bookHold != null;
						this.menuItemNewHierarchy.Enabled = true;
						this.menuItemNewBook.Enabled = true;
						this.menuItemProperties.Enabled = true;
						if (treeView1.SelectedNode.Nodes.Count > 0)
							this.menuItemRemoveHierarchy.Enabled = false;
						else
							this.menuItemRemoveHierarchy.Enabled = true;
					}
				}
			}
			else
			{
				// With nothing selected, new items go to the root, and Properties and Remove have
				// no target.
				this.menuItemCut.Enabled = false;
				this.menuItemCopy.Enabled = false;
				this.menuItemPaste.Enabled = m_bookHold != null;
				this.menuItemNewHierarchy.Enabled = true;
				this.menuItemNewBook.Enabled = true;
				this.menuItemProperties.Enabled = false;
				this.menuItemRemoveHierarchy.Enabled = false;
			}
		}
		 
		/// <summary>
		/// Selects the node under the pointer for any button, so a right-click menu acts on that
		/// node. Clicking empty space selects nothing, which sends new items to the root.
		/// </summary>
		private void treeView1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			treeView1.SelectedNode = treeView1.GetNodeAt(e.X, e.Y); 
		}

		/// <summary>
		/// Starts a new browser instance through COM, makes it visible and navigates it to sURL.
		/// The optional navigation arguments are given as empty strings. It always returns true.
		/// </summary>
		public static bool IEOpenURL(string sURL)
		{
			InternetExplorer IE;
			IE = new InternetExplorerClass();
			object o1 = string.Empty;
			object o2 = sURL;

			if( (IE != null) )
			{
				IE.Visible = true; 
				IE.Navigate2(ref o2, ref o1, ref o1, ref o1, ref o1);
			}
			return true;
		}

		/// <summary>
		/// Connect and Exit stay enabled at all times; file and sort commands need both
		/// credentials.
		/// </summary>
		private void RefreshMenu()
		{
			this.menuItemConnect.Enabled = true;
			this.menuItemExit.Enabled = true;
			bool b = (m_password != null && m_user != null);
			this.menuItemExport.Enabled = b;
			this.menuItemImport.Enabled = b;
			this.menuItemSave.Enabled = b;
			this.menuItemDisconnect.Enabled = b;
			this.menuItemSortTitle.Enabled = b;
			this.menuItemSortHits.Enabled = b;
			this.menuItemSortDate.Enabled = b;
			this.menuItemSortPreferred.Enabled = b;
		}

		/// <summary>
		/// Wraps name in brackets and puts each ancestor's bracketed text in front of it. Name
		/// "Tools" with node "Web" under "Work" gives "[Work][Web][Tools]"; a null node gives
		/// "[Tools]".
		/// </summary>
		public static string BuildHierarchy(string name, TreeNode node)
		{
			string hierarchy = "[" + name + "]";
			while(node != null)
			{
				hierarchy = "[" + node.Text + "]" + hierarchy;
				node = node.Parent;
			}
			return hierarchy;
		}

		/// <summary>
		/// Writes one XML line for every node with a Tag, folders included. Returns false, which
		/// the export ignores.
		/// </summary>
		private bool ExportTreeNode(TreeNode node, object obj)
		{
			if (obj == null)
				return false;

			StreamWriter sw = (StreamWriter)obj;

			Bookmark book = (Bookmark)node.Tag;

			if (book == null) 
				return false;

			sw.WriteLine(book.ToXml());

			return false;
		}

		private void menuItemExportText_Click(object sender, System.EventArgs e)
		{
			saveFileDialog1.ShowDialog();
		}

		/// <summary>
		/// Runs once the save dialog is confirmed. Writes each node's XML in tree order between
		/// &lt;export&gt; and &lt;/export&gt; lines. Any exception marks the export as failed, and
		/// the writer is closed either way.
		/// </summary>
		private void saveFileDialog1_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{
			RefreshTrayMenu(false);

			WaitForm waitForm = new WaitForm();
			waitForm.setText("Please wait during export...");
			this.AddOwnedForm(waitForm);
			waitForm.Show();
			waitForm.Refresh();

			StreamWriter sw = null;
			bool success = true;
			try
			{				
				sw = File.CreateText(this.saveFileDialog1.FileName);
				sw.WriteLine("<export>");
				foreach (TreeNode node in treeView1.Nodes)
				{
					LookupTreeView(node, new LookupDelegate(this.ExportTreeNode), sw);
				}
				sw.WriteLine("</export>");
			}
			catch(Exception)
			{
				success = false;
			}
			finally
			{
				if (sw != null)
					sw.Close();
			}
			waitForm.Close();

			RefreshTrayMenu(true);

			if (success)
				MessageBox.Show("Export successful", "GMail Bookmark");
			else
				MessageBox.Show("Error occurs during export", "GMail Bookmark");
		}

		private void menuItemImportText_Click(object sender, System.EventArgs e)
		{
			openFileDialog1.ShowDialog();
		}

		/// <summary>
		/// Reads every "bookmark" element at any depth of the chosen file into Bookmark objects
		/// marked Modified, so each is stored as a new mail on the next save. Build runs on
		/// whatever was read, even when parsing failed part way.
		/// </summary>
		private void openFileDialog1_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{
			RefreshTrayMenu(false);

			WaitForm waitForm = new WaitForm();
			waitForm.setText("Please wait during import...");
			this.AddOwnedForm(waitForm);
			waitForm.Show();
			waitForm.Refresh();

			FileStream fs = File.Open(this.openFileDialog1.FileName, FileMode.Open);
			XmlTextReader xml = new XmlTextReader(fs);
			// With no resolver, external references in the file are not fetched.
			xml.XmlResolver = null;

			ArrayList manager = new ArrayList();
			bool success = true;
			try
			{
				while (xml.Read()) 
				{
					switch (xml.NodeType) 
					{
						case XmlNodeType.Element:
							if (xml.Name == "bookmark") 
							{
								// ReadOuterXml returns the element with its content and moves the
								// reader past it.
								string outer = xml.ReadOuterXml();
								Bookmark book = new Bookmark();
								book.Modified = true;
								book.FromXml(outer);
								manager.Add(book);
							}
							break;
					}
				}
			}
			catch(Exception)
			{
				success = false;
			}
			finally
			{
				xml.Close();
				fs.Close();
			}

			Build(manager);
			Sort();

			waitForm.Close();
			RefreshTrayMenu(true);

			if (success)
				MessageBox.Show("Import successful", "GMail Bookmark");
			else
				MessageBox.Show("Error occurs during import", "GMail Bookmark");
		}

		/// <summary>
		/// Imports the Favorites folder. Its top-level .url files become root bookmarks, and a
		/// subfolder path becomes a hierarchy, so Favorites\Work\Web\x.url gets "[Work][Web]".
		/// </summary>
		private void menuItemImportIE_Click(object sender, System.EventArgs e)
		{
			RefreshTrayMenu(false);

			WaitForm waitForm = new WaitForm();
			waitForm.setText("Please wait during import...");
			this.AddOwnedForm(waitForm);
			waitForm.Show();
			waitForm.Refresh();

			String path = Environment.GetFolderPath(Environment.SpecialFolder.Favorites);

			ArrayList manager = new ArrayList();
			_LoadFavoritesFromFolder(new DirectoryInfo(path), manager, string.Empty);
			_LoadFavoritesFromPath(path, manager, string.Empty);

			Build(manager);
			Sort();

			waitForm.Close();
			RefreshTrayMenu(true);

			MessageBox.Show("Import successfull !", "GMail Bookmark");
		}

		/// <summary>
		/// Recurses through every subfolder. For each one it loads that folder's .url files with
		/// the folder name appended to the hierarchy, then descends with the same hierarchy.
		/// </summary>
		private void _LoadFavoritesFromFolder(DirectoryInfo aobjDirInfo, ArrayList manager, string hierarchy)  
		{
			foreach(DirectoryInfo objDir in aobjDirInfo.GetDirectories()) 
			{ 
				_LoadFavoritesFromPath(objDir.FullName, manager, hierarchy + "[" + objDir.Name + "]");
				_LoadFavoritesFromFolder(objDir, manager, hierarchy + "[" + objDir.Name + "]"); 
			}
		}

		/// <summary>
		/// Loads the .url files of this folder only, taking the URL key from the InternetShortcut
		/// section. Each book is marked Modified.
		/// </summary>
		private void _LoadFavoritesFromPath(string astrPath, ArrayList manager, string hierarchy)  
		{
			DirectoryInfo objDirInfo = new DirectoryInfo(astrPath);

			foreach(FileInfo objFile in objDirInfo.GetFiles("*.url"))  
			{
				Bookmark book = new Bookmark();
				book.Modified = true;
				book.IsBookmark = true;
				AltaVel.IniFile ini = new AltaVel.IniFile(objFile.FullName);
				book.Url = ini.IniReadValue("InternetShortcut", "URL");
				// The title is the file name up to the first ".url" in any case. For example,
				// "News.url" gives "News".
				book.Title = objFile.Name.Substring(0, objFile.Name.IndexOf(".url", StringComparison.OrdinalIgnoreCase));
				book.Hierarchy = hierarchy;
				manager.Add(book);
			}
		}


		private void menuItemDonate_Click(object sender, System.EventArgs e)
		{
			AltaVelMain.IEOpenURL("http://www.donate.example/en/contrib.htm");
		}

		private void menuItemAbout_Click(object sender, System.EventArgs e)
		{
			About frm = new About();
			frm.ShowDialog();
		}

		/// <summary>
		/// Removes the selected node after confirmation and queues its Bookmark so its mail is
		/// deleted on the next save. The popup enables this only for bookmarks and empty folders.
		/// </summary>
		private void menuItemRemoveHierarchy_Click(object sender, System.EventArgs e)
		{
			if (treeView1.SelectedNode != null)
			{
				DialogResult result = MessageBox.Show("Are you sure ?", "GMail Bookmark", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				if (result == DialogResult.Yes)
				{
					Bookmark book = (Bookmark)treeView1.SelectedNode.Tag;
					m_NodeToDelete.Add(book);
					treeView1.SelectedNode.Remove();
				}
			}
		}

		/// <summary>
		/// Hiding the owned forms with the main window keeps wait and property windows from staying
		/// on screen alone.
		/// </summary>
		protected void Hide_Click(Object sender, System.EventArgs e) 
		{
			// Hide form and its owned forms
			foreach (Form f in this.OwnedForms)
			{
				f.Hide();
			}
			this.Hide();
		}
		protected void Show_Click(Object sender, System.EventArgs e) 
		{
			// Show form and its owned forms
			this.Show();
			foreach (Form f in this.OwnedForms)
			{
				f.Show();
			}
		}


		/// <summary>
		/// Close goes through AltaVelMain_Closing, which may ask to save or cancel the close.
		/// </summary>
		private void menuItemExit_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Opens one mail connection and saves root by root. At the first root whose walk had a
		/// failure it skips the remaining roots, though that root's own walk has already visited
		/// all its nodes. Queued deletions are then sent and the queue cleared whether the save
		/// worked or not.
		/// </summary>
		private bool SaveProject()
		{
			bool result = true;

			GMailAdapterEx mail = GBookmark.GetMail(m_user, m_password);

			foreach (TreeNode node in treeView1.Nodes)
			{
				if (!LookupTreeView(node, new LookupDelegate(this.SaveTreeNode), mail))
				{
					result = false;
					break;
				}
			}
			foreach (Bookmark book in m_NodeToDelete)
			{
				if (book.MessageId.Length > 0)
					GBookmark.DeleteMail(mail, book.MessageId);
			}
			m_NodeToDelete.Clear();
			return result;
		}
		/// <summary>
		/// Pending deletions count as a change. IsNodeUnmodified returns false for a modified book,
		/// so a stopped walk means something changed. A node without a Tag is treated as unchanged.
		/// </summary>
		private bool IsProjectModified()
		{
			if (m_NodeToDelete.Count > 0)
				return true;
			foreach (TreeNode node in treeView1.Nodes)
			{
				if (!LookupTreeViewUntilFalse(node, new LookupDelegate(this.IsNodeUnmodified), null))
					return true;
			}
			return false;
		}
		private bool IsNodeUnmodified(TreeNode node, object obj)
		{
			Bookmark book = (Bookmark)node.Tag;

			if (book == null) 
				return true;

			return book.Modified == false;
		}

		/// <summary>
		/// Drops the credentials, the tree, the queued deletions and the held book without saving.
		/// </summary>
		private void menuItemDisconnect_Click(object sender, System.EventArgs e)
		{
			DialogResult result = MessageBox.Show("Are you sure ?", "GMail Bookmark", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			if (result == DialogResult.Yes)
			{
				m_user = null;
				m_password = null;
				treeView1.Nodes.Clear();
				m_NodeToDelete.Clear();
				m_bookHold = null;
				RefreshMenu();
			}
		}

		/// <summary>
		/// Opens a non-modal PropertyForm on the selected node. It is owned, so it hides and shows
		/// with the main window.
		/// </summary>
		private void menuItemProperties_Click(object sender, System.EventArgs e)
		{
			if (treeView1.SelectedNode != null)
			{
				Bookmark book = (Bookmark)treeView1.SelectedNode.Tag;
				if (book != null)
				{
					PropertyForm form = new PropertyForm();
					form.Book = book;
					form.Node = treeView1.SelectedNode;
					this.AddOwnedForm(form);
					form.Show();
				}
			}
		}

		/// <summary>
		/// The four sort items behave as exclusive choices and re-sort only when the choice
		/// changes. BeginUpdate and EndUpdate hold off redrawing during the many removes and
		/// inserts.
		/// </summary>
		private void menuItemSortTitle_Click(object sender, System.EventArgs e)
		{
			if (!this.menuItemSortTitle.Checked)
			{
				this.menuItemSortTitle.Checked = true;
				this.menuItemSortDate.Checked = false;
				this.menuItemSortHits.Checked = false;
				this.menuItemSortPreferred.Checked = false;
				this.treeView1.BeginUpdate();
				Sort();
				this.treeView1.EndUpdate();
			}
		}

		/// <summary>
		/// Sorts with the comparer of the checked item, testing Title first. Title is checked at
		/// start; if no item is checked, nothing happens.
		/// </summary>
		private void Sort()
		{
			if (menuItemSortTitle.Checked)
				this.SortTreeView(treeView1.Nodes, new CompareDelegate(this.compareTitle));
			else if (menuItemSortPreferred.Checked)
				this.SortTreeView(treeView1.Nodes, new CompareDelegate(this.comparePreferred));
			else if (menuItemSortDate.Checked)
				this.SortTreeView(treeView1.Nodes, new CompareDelegate(this.compareDate));
			else if (menuItemSortHits.Checked)
				this.SortTreeView(treeView1.Nodes, new CompareDelegate(this.compareHits));
		}

		/// <summary>
		/// Insertion sort in place, then the same sort on each child collection. Titles [C, A, B]:
		/// at i=1, C compares above A, so they swap to [A, C, B]; at i=2, B swaps past C and stops
		/// at A, giving [A, B, C].
		/// </summary>
		private void SortTreeView(TreeNodeCollection nodes, CompareDelegate comparer)
		{
			if (nodes.Count == 0) 
				return;

			TreeNode node;
			
			for (int i=0;i<nodes.Count;i++)
			{
				node = nodes[i];
				
				for (int j=i-1;j>=0 && comparer(nodes[j],node)>0;j--)
				{
					// A swap removes both neighbours and inserts clones, so references taken
					// before a sort, such as a PropertyForm's Node, can point to nodes that are no
					// longer in the tree.
					TreeNode temp = (TreeNode)nodes[j+1].Clone();
					nodes.RemoveAt(j+1);
					nodes.Insert(j+1, (TreeNode)nodes[j].Clone());
					nodes.RemoveAt(j);
					nodes.Insert(j, temp);
				}
			}
			for (int i=0;i<nodes.Count;i++)
			{
				SortTreeView(nodes[i].Nodes, comparer);
			}
		}
		/// <summary>
		/// Culture-sensitive order by node text.
		/// </summary>
		private int compareTitle(TreeNode node1, TreeNode node2)
		{
			return node1.Text.CompareTo(node2.Text);
		}

		private int compareDate(TreeNode node1, TreeNode node2)
		{
			Bookmark book1 = (Bookmark)node1.Tag;
			Bookmark book2 = (Bookmark)node2.Tag;

			// Comparing against a node without a Tag counts as equal, so that node stays in place.
			if (book1 == null || book2 == null) 
				return 0;

			// Arguments are reversed so the most recent Creation comes first.
			return book2.Creation.CompareTo(book1.Creation);
		}

		/// <summary>
		/// More hits first, with equal hits ordered by title. A node without a Tag compares equal.
		/// </summary>
		private int compareHits(TreeNode node1, TreeNode node2)
		{
			Bookmark book1 = (Bookmark)node1.Tag;
			Bookmark book2 = (Bookmark)node2.Tag;

			if (book1 == null || book2 == null) 
				return 0;

			if (book1.Hits > book2.Hits)
				 return -1;
			else if (book1.Hits < book2.Hits)
				return 1;	
			else 
				return node1.Text.CompareTo(node2.Text);
		}
		/// <summary>
		/// Preferred books first, with ties ordered by title.
		/// </summary>
		private int comparePreferred(TreeNode node1, TreeNode node2)
		{
			Bookmark book1 = (Bookmark)node1.Tag;
			Bookmark book2 = (Bookmark)node2.Tag;

			if (book1 == null || book2 == null) 
				return 0;

			if (book1.Preferred == true && book2.Preferred == false)
				return -1;
			else if (book1.Preferred == false && book2.Preferred == true)
				return 1;	
			else 
				return node1.Text.CompareTo(node2.Text);
		}

		private void menuItemSortDate_Click(object sender, System.EventArgs e)
		{
			if (!this.menuItemSortDate.Checked)
			{
				this.menuItemSortTitle.Checked = false;
				this.menuItemSortDate.Checked = true;
				this.menuItemSortHits.Checked = false;
				this.menuItemSortPreferred.Checked = false;
				this.treeView1.BeginUpdate();
				Sort();
				this.treeView1.EndUpdate();
			}
		}

		private void menuItemSortHits_Click(object sender, System.EventArgs e)
		{
			if (!this.menuItemSortHits.Checked)
			{
				this.menuItemSortTitle.Checked = false;
				this.menuItemSortDate.Checked = false;
				this.menuItemSortHits.Checked = true;
				this.menuItemSortPreferred.Checked = false;
				this.treeView1.BeginUpdate();
				Sort();
				this.treeView1.EndUpdate();
			}
		}

		private void menuItemSortPreferred_Click(object sender, System.EventArgs e)
		{
			if (!this.menuItemSortPreferred.Checked)
			{
				this.menuItemSortTitle.Checked = false;
				this.menuItemSortDate.Checked = false;
				this.menuItemSortHits.Checked = false;
				this.menuItemSortPreferred.Checked = true;
				this.treeView1.BeginUpdate();
				Sort();
				this.treeView1.EndUpdate();
			}
		}

		/// <summary>
		/// Removes the selected node, holds its book for Paste and queues it so the old mail is
		/// deleted on save. A paste then creates a new Bookmark, which is stored as a new mail.
		/// </summary>
		private void menuItemCut_Click(object sender, System.EventArgs e)
		{
			if (treeView1.SelectedNode != null)
			{
				m_bookHold = (Bookmark)treeView1.SelectedNode.Tag;
				treeView1.SelectedNode.Remove();
				m_NodeToDelete.Add(m_bookHold);
			}
		}

		/// <summary>
		/// Holds a reference, not a copy, so Paste uses the book's fields as they stand at paste
		/// time.
		/// </summary>
		private void menuItemCopy_Click(object sender, System.EventArgs e)
		{
			if (treeView1.SelectedNode != null)
			{
				m_bookHold = (Bookmark)treeView1.SelectedNode.Tag;
			}
		}

		/// <summary>
		/// Pastes into the selected folder, beside a selected bookmark, or at the root. The new
		/// book copies the held fields but starts as Modified, with a hierarchy built from its new
		/// parents. The node always uses the bookmark image.
		/// </summary>
		private void menuItemPaste_Click(object sender, System.EventArgs e)
		{
			if (m_bookHold != null)
			{
				if (!CheckLicense())
					return;

				TreeNode parent = null;
				if (treeView1.SelectedNode != null)
				{
					Bookmark book = (Bookmark)treeView1.SelectedNode.Tag;
					if (!book.IsBookmark)
						parent = treeView1.SelectedNode;
					else
						parent = treeView1.SelectedNode.Parent;
				}
				else
					parent = null;
				Bookmark newbook = new Bookmark();
				newbook.Modified = true;
				newbook.IsBookmark = m_bookHold.IsBookmark;
				newbook.Title = m_bookHold.Title;
				newbook.Creation = m_bookHold.Creation;
				newbook.Description = m_bookHold.Description;
				newbook.Hits = m_bookHold.Hits;
				newbook.LastAccess = m_bookHold.LastAccess;
				newbook.Preferred = m_bookHold.Preferred;
				newbook.Url = m_bookHold.Url;
				TreeNode node;
				for	(node = parent; node != null; node = node.Parent)
					newbook.Hierarchy = "[" + node.Text + "]" + newbook.Hierarchy;
				TreeNode newnode = new TreeNode(newbook.Title, 1, 1);
				newnode.Tag = newbook;

				if (parent != null)
				{
					parent.Nodes.Add(newnode);
					Sort();
					parent.Expand();
				}
				else
				{
					treeView1.Nodes.Add(newnode);
					Sort();
					treeView1.ExpandAll();
				}
			}
		}

		/// <summary>
		/// With unsaved changes: Yes saves and closes only if the save worked, No closes without
		/// saving, and Cancel or a failed save keeps the window open. Without changes, a plain
		/// confirmation decides.
		/// </summary>
		private void AltaVelMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (IsProjectModified())
			{
				DialogResult result = MessageBox.Show("Save before ?", "GMail Bookmark", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
				if (result == DialogResult.Yes)
				{
					if (!SaveProject())
						MessageBox.Show("Error occurs during save !", "GMail Bookmark");
					else
						return;
				}
				else if (result == DialogResult.No)
					return;
				e.Cancel = true;
			}
			else
			{
				DialogResult result = MessageBox.Show("Are you sure ?", "GMail Bookmark", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				if (result == DialogResult.Yes)
					return;
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Indexes 0, 1 and 3 are the tray's Show, Hide and Exit; index 2 is the separator.
		/// </summary>
		private void RefreshTrayMenu(bool enabled)
		{
			this.m_menu.MenuItems[0].Enabled = enabled;
			this.m_menu.MenuItems[1].Enabled = enabled;
			this.m_menu.MenuItems[3].Enabled = enabled;
		}

		/// <summary>
		/// Opens properties like menuItemProperties_Click, then calls the form's GoTo.
		/// </summary>
		private void treeView1_DoubleClick(object sender, System.EventArgs e)
		{
			if (treeView1.SelectedNode != null)
			{
				Bookmark book = (Bookmark)treeView1.SelectedNode.Tag;
				if (book != null)
				{
					PropertyForm form = new PropertyForm();
					form.Book = book;
					form.Node = treeView1.SelectedNode;
					this.AddOwnedForm(form);
					form.Show();
					form.GoTo();
				}
			}
		}
	}
}
