/*
 * Shows a centred message set through setText. With no buttons or control box, the code that shows
 * the form has to close it.
 */
namespace Altavel
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// Shows a message while a long operation runs.
	/// </summary>
	public class WaitForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelText;

		public WaitForm()
		{
			InitializeComponent();
		}

		public void setText(string text)
		{
			labelText.Text = text;
		}

		private void InitializeComponent()
		{
			this.labelText = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// labelText
			// 
			this.labelText.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelText.Name = "labelText";
			this.labelText.TabIndex = 0;
			this.labelText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// WaitForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(240, 56);
			this.ControlBox = false;
			this.Controls.Add(this.labelText);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "WaitForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "GMail Bookmark";
			this.ResumeLayout(false);
		}
	}
}
