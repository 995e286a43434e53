/*
 * Shows a titled warning with OK and Abbrechen buttons. Enter returns DialogResult.OK and Escape
 * returns DialogResult.Cancel, so callers decide from ShowDialog's result whether to continue.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BendLibrary.Dialogs
{
	/// <summary>
	/// Warnt den Benutzer; er kann mit OK fortfahren oder abbrechen (Cancel).
	/// </summary>
	public class WarningDialog : Form
	{
		public System.Windows.Forms.Label warningText;
		public System.Windows.Forms.Button button1;
		public System.Windows.Forms.Button button2;

		public WarningDialog(string title, string text)
		{
			InitializeComponent();
			this.Text = title;
			this.warningText.Text = text;
		}

		#region Vom Windows Form-Designer generierter Code
		private void InitializeComponent()
		{
			this.warningText = new System.Windows.Forms.Label();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// warningText
			// 
			this.warningText.Location = new System.Drawing.Point(8, 8);
			this.warningText.Name = "warningText";
			this.warningText.Size = new System.Drawing.Size(344, 104);
			this.warningText.TabIndex = 0;
			// 
			// button1
			// 
			this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button1.Location = new System.Drawing.Point(72, 120);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(96, 32);
			this.button1.TabIndex = 1;
			this.button1.Text = "OK";
			// 
			// button2
			// 
			this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button2.Location = new System.Drawing.Point(192, 120);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(96, 32);
			this.button2.TabIndex = 2;
			this.button2.Text = "Abbrechen";
			// 
			// WarningDialog
			// 
			this.AcceptButton = this.button1;
			this.CancelButton = this.button2;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(360, 160);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.warningText);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "WarningDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
		#endregion
	}
}
