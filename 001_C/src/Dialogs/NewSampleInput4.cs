/*
 * Last step of the new-sample input: it summarises parent.data and offers two choices. Zurück
 * returns to the previous step through prevNewSampleInput, and Eintragen commits the measurements
 * through commitDataBaseChange. Before calling the parent, both buttons give it this window's
 * position and the window itself.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BendLibrary.Dialogs
{
	/// <summary>
	/// Letzter Schritt des Eingabedialogs für neue Proben: Übersicht und Eintragen in die Datenbank.
	/// </summary>
	public class NewSampleInput4 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;

		private NewSampleInputDialog parent;

		public NewSampleInput4(NewSampleInputDialog parent)
		{
			this.parent = parent;
			InitializeComponent();
			StartPosition = FormStartPosition.Manual;
			// The step number is numberOfMeasures + 3, so with 2 measurements the heading reads
			// "Schritt 5: Eintrag in die Datenbank."
			label6.Text = "Schritt " + (parent.data.numberOfMeasures + 3) + ": Eintrag in die Datenbank.";
			label1.Text = "Rohr: " + parent.data.shortName + "\n"
				+ "Radius: " + parent.data.radius + "\n"
				+ "Charge: " + parent.data.chargeName + "\n"
				+ "Bögen je Rohr: " + parent.data.numberOfBends + "\n"
				+ "Messungen: " + parent.data.numberOfMeasures + "\n\n"
				+ "Mit \"Eintragen\" werden die Messungen in die Datenbank übernommen.";
		}

		private void button2_Click(object sender, System.EventArgs e)
		{	// trägt die Messungen in die Datenbank ein
			parent.Location = this.Location;
			parent.lastWindow = this;
			parent.commitDataBaseChange("Use PeMoe");
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			parent.Location = this.Location;
			parent.lastWindow = this;
			parent.prevNewSampleInput();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.label6 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label6
			// 
			this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label6.Location = new System.Drawing.Point(8, 8);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(320, 24);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 40);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(320, 112);
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(8, 160);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(96, 32);
			this.button1.TabIndex = 1;
			this.button1.Text = "< Zurück";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(112, 160);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(96, 32);
			this.button2.TabIndex = 0;
			this.button2.Text = "Eintragen";
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// NewSampleInput4
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(352, 200);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.button2,
																		  this.button1,
																		  this.label1,
																		  this.label6});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NewSampleInput4";
			this.Text = "Neuer Eintrag in die Datenbank";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
