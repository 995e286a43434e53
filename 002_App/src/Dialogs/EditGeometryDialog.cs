/*
 * Edits a geometry's name (up to 10 characters) and its bend radius. The OK button has no preset
 * DialogResult, so its click handler parses the radius first. The dialog closes with OK only once
 * parsing succeeds, and at that point Radius holds the parsed value.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using BendLibrary.Config;
using BendLibrary.Dialogs;

namespace BendManager.Dialogs
{
	/// <summary>
	/// Eingabe der neuen Bezeichnung (max. 10 Zeichen) und des Radius einer Geometrie.
	/// </summary>
	public class EditGeometryDialog : Form
	{
		public System.Windows.Forms.TextBox textBox1;
		public System.Windows.Forms.TextBox textBox2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;

		private double radius_;

		public string GeometryName
		{
			get
			{
				return textBox1.Text;
			}
		}

		public double Radius
		{
			get
			{
				return radius_;
			}
		}

		public EditGeometryDialog(string name, double radius)
		{
			InitializeComponent();
			textBox1.Text = name;
			textBox2.Text = radius.ToString(Constants.german);
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			// Parses with Constants.german first and falls back to Constants.english, so text that
			// either culture can read is accepted. A failed first parse sets radius_ to 0, and a
			// successful second parse overwrites it.
			if(!double.TryParse(textBox2.Text, NumberStyles.Float, Constants.german, out radius_) &&
				!double.TryParse(textBox2.Text, NumberStyles.Float, Constants.english, out radius_))
			{
				new ErrorDialog("Der Radius \"" + textBox2.Text + "\" ist keine Zahl.").ShowDialog(this);
				return;
			}
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		#region Vom Windows Form-Designer generierter Code
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.textBox2 = new System.Windows.Forms.TextBox();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 12);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(136, 20);
			this.label1.Text = "Bezeichnung (max. 10):";
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(152, 8);
			this.textBox1.MaxLength = 10;
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(120, 20);
			this.textBox1.TabIndex = 0;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 44);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(136, 20);
			this.label2.Text = "Biegeradius:";
			// 
			// textBox2
			// 
			this.textBox2.Location = new System.Drawing.Point(152, 40);
			this.textBox2.Name = "textBox2";
			this.textBox2.Size = new System.Drawing.Size(120, 20);
			this.textBox2.TabIndex = 1;
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(8, 76);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(120, 28);
			this.button1.TabIndex = 2;
			this.button1.Text = "OK";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button2
			// 
			this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button2.Location = new System.Drawing.Point(152, 76);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(120, 28);
			this.button2.TabIndex = 3;
			this.button2.Text = "Abbrechen";
			// 
			// EditGeometryDialog
			// 
			this.AcceptButton = this.button1;
			this.CancelButton = this.button2;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(280, 112);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.textBox2);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EditGeometryDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Geometrie bearbeiten";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
