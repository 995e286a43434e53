/*
 * Shows a titled notice as a fixed-size label with one OK button; OK is also the accept button, so
 * Enter closes the dialog with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BendLibrary.Dialogs
{
	/// <summary>
	/// Zeigt dem Benutzer einen Hinweis an, der mit OK bestätigt wird.
	/// </summary>
	public class InfoDialog : Form
	{
		public System.Windows.Forms.Label infoText;
		public System.Windows.Forms.Button button1;

		public InfoDialog(string title, string text)
		{
			InitializeComponent();
			this.Text = title;
			this.infoText.Text = text;
		}

		#region Vom Windows Form-Designer generierter Code
		private void InitializeComponent()
		{
			this.infoText = new System.Windows.Forms.Label();
			this.button1 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// infoText
			// 
			this.infoText.Location = new System.Drawing.Point(8, 8);
			this.infoText.Name = "infoText";
			this.infoText.Size = new System.Drawing.Size(344, 104);
			this.infoText.TabIndex = 0;
			// 
			// button1
			// 
			this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button1.Location = new System.Drawing.Point(132, 120);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(96, 32);
			this.button1.TabIndex = 1;
			this.button1.Text = "OK";
			// 
			// InfoDialog
			// 
			this.AcceptButton = this.button1;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(360, 160);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.infoText);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "InfoDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
		#endregion
	}
}
