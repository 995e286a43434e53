/*
 * Lets the user edit a charge name in a text box limited to 20 characters and prefilled from the
 * constructor. OK or Enter closes with DialogResult.OK, Escape cancels, and callers read
 * ChargeName afterwards.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BendManager.Dialogs
{
	/// <summary>
	/// Eingabe der neuen Bezeichnung (max. 20 Zeichen) einer Charge.
	/// </summary>
	public class EditChargeDialog : Form
	{
		public System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;

		public string ChargeName
		{
			get
			{
				return textBox1.Text;
			}
		}

		public EditChargeDialog(string name)
		{
			InitializeComponent();
			textBox1.Text = name;
		}

		#region Vom Windows Form-Designer generierter Code
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 12);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(136, 20);
			this.label1.Text = "Bezeichnung (max. 20):";
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(152, 8);
			this.textBox1.MaxLength = 20;
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(160, 20);
			this.textBox1.TabIndex = 0;
			// 
			// button1
			// 
			this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button1.Location = new System.Drawing.Point(8, 44);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(136, 28);
			this.button1.TabIndex = 1;
			this.button1.Text = "OK";
			// 
			// button2
			// 
			this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button2.Location = new System.Drawing.Point(176, 44);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(136, 28);
			this.button2.TabIndex = 2;
			this.button2.Text = "Abbrechen";
			// 
			// EditChargeDialog
			// 
			this.AcceptButton = this.button1;
			this.CancelButton = this.button2;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(320, 80);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EditChargeDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Charge bearbeiten";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
