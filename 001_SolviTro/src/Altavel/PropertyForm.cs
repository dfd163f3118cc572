/*
 * Edits one Bookmark in a dialog and mirrors its title onto a tree node. The caller must set Book
 * and Node before showing the form, because Load copies Book's fields into the controls and OK
 * writes them back and renames Node. Cancel or closing the window discards the edits, while GoTo
 * opens the URL and refreshes the counters at once.
 */
namespace Altavel
{
	using System;
	using System.Windows.Forms;
	using GMailAgentEx;

	/// <summary>
	/// Shows a bookmark or category and edits its title, URL, description and preferred flag.
	/// OK writes them to Book and the title to Node.
	/// </summary>
	public class PropertyForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.TextBox textBoxTitle;
		private System.Windows.Forms.Label labelUrl;
		private System.Windows.Forms.TextBox textBoxUrl;
		private System.Windows.Forms.Label labelDescription;
		private System.Windows.Forms.TextBox textBoxDescription;
		private System.Windows.Forms.Label labelPreferred;
		private System.Windows.Forms.CheckBox checkBoxPreferred;
		private System.Windows.Forms.Label labelHits;
		private System.Windows.Forms.Label labelHitsValue;
		private System.Windows.Forms.Label labelCreation;
		private System.Windows.Forms.Label labelCreationValue;
		private System.Windows.Forms.Label labelLastaccess;
		private System.Windows.Forms.Label labelLastAccessValue;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		/// <summary>
		/// Both must be set before the form loads: Load, ShowCounts and OK read m_book, and OK
		/// writes m_node.Text.
		/// </summary>
		private Bookmark m_book = null;
		private TreeNode m_node = null;

		public PropertyForm()
		{
			InitializeComponent();
		}

		public Bookmark Book
		{
			get{return m_book;}
			set{m_book = value;}
		}

		public TreeNode Node
		{
			get{return m_node;}
			set{m_node = value;}
		}

		/// <summary>
		/// Opens the bookmark's URL and counts the visit.
		/// </summary>
		public void GoTo()
		{
			// Entries that are not bookmarks have no URL to open, so nothing is opened or counted
			// for them.
			if (!m_book.IsBookmark)
				return;
			AltaVelMain.IEOpenURL(m_book.Url);
			// Hits and LastAccess change on Book at once and stay changed even if the dialog is
			// later cancelled, because OK writes only the editable fields.
			m_book.Hits = m_book.Hits + 1;
			m_book.LastAccess = DateTime.Now;
			ShowCounts();
		}

		private void ShowCounts()
		{
			this.labelHitsValue.Text = m_book.Hits.ToString();
			this.labelCreationValue.Text = m_book.Creation.ToString();
			this.labelLastAccessValue.Text = m_book.LastAccess.ToString();
		}

		private void PropertyForm_Load(object sender, System.EventArgs e)
		{
			this.textBoxTitle.Text = m_book.Title;
			this.textBoxUrl.Text = m_book.Url;
			this.textBoxDescription.Text = m_book.Description;
			this.checkBoxPreferred.Checked = m_book.Preferred;
			ShowCounts();
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// Copies every editable field back before closing, and Cancel skips this step, so
			// nothing typed reaches Book unless OK is pressed.
			m_book.Title = this.textBoxTitle.Text;
			m_book.Url = this.textBoxUrl.Text;
			m_book.Description = this.textBoxDescription.Text;
			m_book.Preferred = this.checkBoxPreferred.Checked;
			m_node.Text = m_book.Title;
			Close();
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void InitializeComponent()
		{
			this.labelTitle = new System.Windows.Forms.Label();
			this.textBoxTitle = new System.Windows.Forms.TextBox();
			this.labelUrl = new System.Windows.Forms.Label();
			this.textBoxUrl = new System.Windows.Forms.TextBox();
			this.labelDescription = new System.Windows.Forms.Label();
			this.textBoxDescription = new System.Windows.Forms.TextBox();
			this.labelPreferred = new System.Windows.Forms.Label();
			this.checkBoxPreferred = new System.Windows.Forms.CheckBox();
			this.labelHits = new System.Windows.Forms.Label();
			this.labelHitsValue = new System.Windows.Forms.Label();
			this.labelCreation = new System.Windows.Forms.Label();
			this.labelCreationValue = new System.Windows.Forms.Label();
			this.labelLastaccess = new System.Windows.Forms.Label();
			this.labelLastAccessValue = new System.Windows.Forms.Label();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelTitle
			// 
			this.labelTitle.Location = new System.Drawing.Point(8, 12);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(72, 16);
			this.labelTitle.TabIndex = 0;
			this.labelTitle.Text = "Title";
			// 
			// textBoxTitle
			// 
			this.textBoxTitle.Location = new System.Drawing.Point(88, 8);
			this.textBoxTitle.Name = "textBoxTitle";
			this.textBoxTitle.Size = new System.Drawing.Size(296, 20);
			this.textBoxTitle.TabIndex = 1;
			// 
			// labelUrl
			// 
			this.labelUrl.Location = new System.Drawing.Point(8, 40);
			this.labelUrl.Name = "labelUrl";
			this.labelUrl.Size = new System.Drawing.Size(72, 16);
			this.labelUrl.TabIndex = 2;
			this.labelUrl.Text = "Url";
			// 
			// textBoxUrl
			// 
			this.textBoxUrl.Location = new System.Drawing.Point(88, 36);
			this.textBoxUrl.Name = "textBoxUrl";
			this.textBoxUrl.Size = new System.Drawing.Size(296, 20);
			this.textBoxUrl.TabIndex = 3;
			// 
			// labelDescription
			// 
			this.labelDescription.Location = new System.Drawing.Point(8, 68);
			this.labelDescription.Name = "labelDescription";
			this.labelDescription.Size = new System.Drawing.Size(72, 16);
			this.labelDescription.TabIndex = 4;
			this.labelDescription.Text = "Description";
			// 
			// textBoxDescription
			// 
			this.textBoxDescription.Location = new System.Drawing.Point(88, 64);
			this.textBoxDescription.Name = "textBoxDescription";
			this.textBoxDescription.Size = new System.Drawing.Size(296, 20);
			this.textBoxDescription.TabIndex = 5;
			// 
			// labelPreferred
			// 
			this.labelPreferred.Location = new System.Drawing.Point(8, 96);
			this.labelPreferred.Name = "labelPreferred";
			this.labelPreferred.Size = new System.Drawing.Size(72, 16);
			this.labelPreferred.TabIndex = 6;
			this.labelPreferred.Text = "Preferred";
			// 
			// checkBoxPreferred
			// 
			this.checkBoxPreferred.Location = new System.Drawing.Point(88, 92);
			this.checkBoxPreferred.Name = "checkBoxPreferred";
			this.checkBoxPreferred.Size = new System.Drawing.Size(296, 20);
			this.checkBoxPreferred.TabIndex = 7;
			// 
			// labelHits
			// 
			this.labelHits.Location = new System.Drawing.Point(8, 124);
			this.labelHits.Name = "labelHits";
			this.labelHits.Size = new System.Drawing.Size(72, 16);
			this.labelHits.TabIndex = 8;
			this.labelHits.Text = "Hits";
			// 
			// labelHitsValue
			// 
			this.labelHitsValue.Location = new System.Drawing.Point(88, 120);
			this.labelHitsValue.Name = "labelHitsValue";
			this.labelHitsValue.Size = new System.Drawing.Size(296, 20);
			this.labelHitsValue.TabIndex = 9;
			// 
			// labelCreation
			// 
			this.labelCreation.Location = new System.Drawing.Point(8, 152);
			this.labelCreation.Name = "labelCreation";
			this.labelCreation.Size = new System.Drawing.Size(72, 16);
			this.labelCreation.TabIndex = 10;
			this.labelCreation.Text = "Creation";
			// 
			// labelCreationValue
			// 
			this.labelCreationValue.Location = new System.Drawing.Point(88, 148);
			this.labelCreationValue.Name = "labelCreationValue";
			this.labelCreationValue.Size = new System.Drawing.Size(296, 20);
			this.labelCreationValue.TabIndex = 11;
			// 
			// labelLastaccess
			// 
			this.labelLastaccess.Location = new System.Drawing.Point(8, 180);
			this.labelLastaccess.Name = "labelLastaccess";
			this.labelLastaccess.Size = new System.Drawing.Size(72, 16);
			this.labelLastaccess.TabIndex = 12;
			this.labelLastaccess.Text = "Last access";
			// 
			// labelLastAccessValue
			// 
			this.labelLastAccessValue.Location = new System.Drawing.Point(88, 176);
			this.labelLastAccessValue.Name = "labelLastAccessValue";
			this.labelLastAccessValue.Size = new System.Drawing.Size(296, 20);
			this.labelLastAccessValue.TabIndex = 13;
			// 
			// buttonOK
			// 
			this.buttonOK.Location = new System.Drawing.Point(224, 204);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.TabIndex = 14;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Location = new System.Drawing.Point(308, 204);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabIndex = 15;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// PropertyForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(392, 236);
			this.Controls.Add(this.labelTitle);
			this.Controls.Add(this.textBoxTitle);
			this.Controls.Add(this.labelUrl);
			this.Controls.Add(this.textBoxUrl);
			this.Controls.Add(this.labelDescription);
			this.Controls.Add(this.textBoxDescription);
			this.Controls.Add(this.labelPreferred);
			this.Controls.Add(this.checkBoxPreferred);
			this.Controls.Add(this.labelHits);
			this.Controls.Add(this.labelHitsValue);
			this.Controls.Add(this.labelCreation);
			this.Controls.Add(this.labelCreationValue);
			this.Controls.Add(this.labelLastaccess);
			this.Controls.Add(this.labelLastAccessValue);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PropertyForm";
			this.Text = "Properties";
			this.Load += new System.EventHandler(this.PropertyForm_Load);
			this.ResumeLayout(false);
		}
	}
}
