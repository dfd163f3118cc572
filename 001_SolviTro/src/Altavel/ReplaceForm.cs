/*
 * Asks how to handle a name clash. The three buttons close the dialog with Yes, No or Cancel,
 * which State maps to Replace, Duplicate or Skip, and ApplyToAll tells the caller to reuse that
 * choice.
 */
namespace Altavel
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// Asks what to do with an entry whose name is already in its folder.
	/// </summary>
	public class ReplaceForm : System.Windows.Forms.Form
	{
		public enum ReplaceButton
		{
			Replace,
			Duplicate,
			Skip
		}

		private System.Windows.Forms.Label labelText;
		private System.Windows.Forms.Button buttonReplace;
		private System.Windows.Forms.Button buttonDuplicate;
		private System.Windows.Forms.Button buttonSkip;
		private System.Windows.Forms.CheckBox checkBoxApplyToAll;

		public ReplaceForm()
		{
			InitializeComponent();
		}

		public void SetText(string text)
		{
			labelText.Text = text;
		}

		/// <summary>
		/// The button that closed the form; closing it any other way adds nothing.
		/// </summary>
		public ReplaceButton State
		{
			get
			{
				// Any result other than Yes or No counts as Skip. This includes pressing Escape,
				// which goes through CancelButton, and closing from the title bar.
				if (this.DialogResult == DialogResult.Yes)
					return ReplaceButton.Replace;
				if (this.DialogResult == DialogResult.No)
					return ReplaceButton.Duplicate;
				return ReplaceButton.Skip;
			}
		}

		public bool ApplyToAll
		{
			get{return checkBoxApplyToAll.Checked;}
		}

		private void InitializeComponent()
		{
			this.labelText = new System.Windows.Forms.Label();
			this.buttonReplace = new System.Windows.Forms.Button();
			this.buttonDuplicate = new System.Windows.Forms.Button();
			this.buttonSkip = new System.Windows.Forms.Button();
			this.checkBoxApplyToAll = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// labelText
			// 
			this.labelText.Location = new System.Drawing.Point(8, 8);
			this.labelText.Name = "labelText";
			this.labelText.Size = new System.Drawing.Size(272, 32);
			this.labelText.TabIndex = 0;
			// 
			// buttonReplace
			// 
			this.buttonReplace.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.buttonReplace.Location = new System.Drawing.Point(8, 72);
			this.buttonReplace.Name = "buttonReplace";
			this.buttonReplace.TabIndex = 2;
			this.buttonReplace.Text = "Replace";
			// 
			// buttonDuplicate
			// 
			this.buttonDuplicate.DialogResult = System.Windows.Forms.DialogResult.No;
			this.buttonDuplicate.Location = new System.Drawing.Point(106, 72);
			this.buttonDuplicate.Name = "buttonDuplicate";
			this.buttonDuplicate.TabIndex = 3;
			this.buttonDuplicate.Text = "Duplicate";
			// 
			// buttonSkip
			// 
			this.buttonSkip.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonSkip.Location = new System.Drawing.Point(204, 72);
			this.buttonSkip.Name = "buttonSkip";
			this.buttonSkip.TabIndex = 4;
			this.buttonSkip.Text = "Skip";
			// 
			// checkBoxApplyToAll
			// 
			this.checkBoxApplyToAll.Location = new System.Drawing.Point(8, 44);
			this.checkBoxApplyToAll.Name = "checkBoxApplyToAll";
			this.checkBoxApplyToAll.Size = new System.Drawing.Size(272, 20);
			this.checkBoxApplyToAll.TabIndex = 1;
			this.checkBoxApplyToAll.Text = "Apply to all";
			// 
			// ReplaceForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonSkip;
			this.ClientSize = new System.Drawing.Size(288, 104);
			this.Controls.Add(this.labelText);
			this.Controls.Add(this.checkBoxApplyToAll);
			this.Controls.Add(this.buttonReplace);
			this.Controls.Add(this.buttonDuplicate);
			this.Controls.Add(this.buttonSkip);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ReplaceForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "GMail Bookmark";
			this.ResumeLayout(false);
		}
	}
}
