/*
 * Asks a question set through setText. Ja returns DialogResult.Yes and Nein returns
 * DialogResult.No, with Enter mapped to Ja and Escape to Nein. Callers can set Text to replace the
 * default title "Frage".
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BendLibrary.Dialogs
{
	/// <summary>
	/// Stellt dem Benutzer eine Frage, die er mit Ja (Yes) oder Nein (No) beantwortet.
	/// </summary>
	public class YesNoDialog : Form
	{
		public System.Windows.Forms.Label questionText;
		public System.Windows.Forms.Button button1;
		public System.Windows.Forms.Button button2;

		public YesNoDialog()
		{
			InitializeComponent();
		}

		public void setText(string text)
		{
			this.questionText.Text = text;
		}

		#region Vom Windows Form-Designer generierter Code
		private void InitializeComponent()
		{
			this.questionText = new System.Windows.Forms.Label();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// questionText
			// 
			this.questionText.Location = new System.Drawing.Point(8, 8);
			this.questionText.Name = "questionText";
			this.questionText.Size = new System.Drawing.Size(344, 104);
			this.questionText.TabIndex = 0;
			// 
			// button1
			// 
			this.button1.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.button1.Location = new System.Drawing.Point(72, 120);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(96, 32);
			this.button1.TabIndex = 1;
			this.button1.Text = "Ja";
			// 
			// button2
			// 
			this.button2.DialogResult = System.Windows.Forms.DialogResult.No;
			this.button2.Location = new System.Drawing.Point(192, 120);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(96, 32);
			this.button2.TabIndex = 2;
			this.button2.Text = "Nein";
			// 
			// YesNoDialog
			// 
			this.AcceptButton = this.button1;
			this.CancelButton = this.button2;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(360, 160);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.questionText);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "YesNoDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Frage";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
