/*
 * Shows a modal error message under a bold heading, in a read-only scrolling text box with one OK
 * button that closes with DialogResult.OK. The single-string constructors default the title and
 * heading, and split the text at '\n' into separate lines.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BendLibrary.Dialogs
{
	/// <summary>
	/// Zeigt dem Benutzer eine Fehlermeldung (eine oder mehrere Zeilen) mit Überschrift an.
	/// </summary>
	public class ErrorDialog : Form
	{
		public System.Windows.Forms.Label headingLabel;
		public System.Windows.Forms.TextBox messageText;
		public System.Windows.Forms.Button button1;

		public ErrorDialog(string message)
			: this(message, "Fehler", "Es trat ein Fehler auf:")
		{
		}

		public ErrorDialog(string message, string title, string heading)
			: this(message.Split('\n'), title, heading)
		{
		}

		public ErrorDialog(string[] lines, string title, string heading)
		{
			InitializeComponent();
			this.Text = title;
			this.headingLabel.Text = heading;
			this.messageText.Lines = lines;
		}

		#region Vom Windows Form-Designer generierter Code
		private void InitializeComponent()
		{
			this.headingLabel = new System.Windows.Forms.Label();
			this.messageText = new System.Windows.Forms.TextBox();
			this.button1 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// headingLabel
			// 
			this.headingLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.headingLabel.Location = new System.Drawing.Point(8, 8);
			this.headingLabel.Name = "headingLabel";
			this.headingLabel.Size = new System.Drawing.Size(384, 24);
			this.headingLabel.TabIndex = 0;
			// 
			// messageText
			// 
			this.messageText.Location = new System.Drawing.Point(8, 40);
			this.messageText.Multiline = true;
			this.messageText.Name = "messageText";
			this.messageText.ReadOnly = true;
			this.messageText.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.messageText.Size = new System.Drawing.Size(384, 152);
			this.messageText.TabIndex = 1;
			this.messageText.TabStop = false;
			// 
			// button1
			// 
			this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button1.Location = new System.Drawing.Point(152, 200);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(96, 32);
			this.button1.TabIndex = 2;
			this.button1.Text = "OK";
			// 
			// ErrorDialog
			// 
			this.AcceptButton = this.button1;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(400, 240);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.messageText);
			this.Controls.Add(this.headingLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ErrorDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
		#endregion
	}
}
