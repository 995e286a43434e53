/*
 * This is one page of a multi-page entry for new samples, driven by the NewSampleInputDialog
 * passed in. It builds one label and one text box per bend, and the parent reads the typed angles
 * through getAngle. Both Back and Next copy this page's position to the parent and register the
 * page as lastWindow before calling receiveInput2. The parent therefore gets the current input
 * before it switches to another page.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using BendLibrary.Config;

namespace BendLibrary.Dialogs
{
	/// <summary>
	/// Schritt 2 des Eingabedialogs für neue Proben: die Sollbiegewinkel der Bögen.
	/// </summary>
	public class NewSampleInput2 : System.Windows.Forms.Form
	{
		public System.Windows.Forms.Label[] labels;
		public System.Windows.Forms.TextBox[] texts;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;

		private NewSampleInputDialog parent;
		private int nBends;

		public NewSampleInput2(int bends, NewSampleInputDialog parent)
		{
			this.parent = parent;
			nBends = bends;
			InitializeComponent();
			StartPosition = FormStartPosition.Manual;
			labels = new System.Windows.Forms.Label[bends];
			texts = new System.Windows.Forms.TextBox[bends];
			for (int i = 0; i < bends; i++)
			{
				labels[i] = new Label();
				labels[i].Location = new Point(8, 44 + i * 24);
				labels[i].Size = new Size(160, 20);
				labels[i].Text = "Sollwinkel Bogen " + (i + 1) + " (°):";
				texts[i] = new TextBox();
				texts[i].Location = new Point(176, 40 + i * 24);
				texts[i].Size = new Size(96, 20);
				texts[i].TabIndex = i;
				Controls.Add(labels[i]);
				Controls.Add(texts[i]);
			}
			// Rows start near y=40 and are 24 pixels apart. With 3 bends the client area is 100 +
			// 72 = 172 pixels high and the buttons sit at y=127. From 16 bends on, 100 + 24 *
			// bends exceeds 480, so the window is capped at 480 and AutoScroll lets the rows
			// scroll.
			int verticalSize = 100 + 24 * bends;
			button1.Location = new Point(8, verticalSize - 45);
			button2.Location = new Point(112, verticalSize - 45);
			ClientSize = new Size(352, verticalSize);
			this.AutoScroll = true;
			if (verticalSize > 480)
			{
				Size = new Size(372, 480);
			}
		}

		private bool parseAngle(int index, out double angle)
		{
			return double.TryParse(texts[index].Text, NumberStyles.Float, Constants.german, out angle) ||
				double.TryParse(texts[index].Text, NumberStyles.Float, Constants.english, out angle);
		}

		/// <summary>
		/// der eingegebene Sollwinkel des Bogens index (0, wenn keine Zahl eingegeben ist)
		/// </summary>
		public double getAngle(int index)
		{
			double angle;
			if (!parseAngle(index, out angle))
				angle = 0.0;
			return angle;
		}

		private void button2_Click(object sender, System.EventArgs e)
		{	// geht zur nächsten Eingabemaske
			for (int i = 0; i < nBends; i++)
			{
				double angle;
				if (!parseAngle(i, out angle))
				{
					using (ErrorDialog d = new ErrorDialog("Der Sollwinkel von Bogen " + (i + 1) + " ist keine Zahl."))
						d.ShowDialog(this);
					return;
				}
				// The first bend that is not a number or fails the parent's checkForAngle stops
				// the loop with a message. The page moves on only when every box passes both
				// checks.
				if (!parent.checkForAngle(angle))
				{
					using (ErrorDialog d = new ErrorDialog("Der Sollwinkel von Bogen " + (i + 1) + " liegt zu nahe an einem Sollwinkel, den die Geometrie schon hat."))
						d.ShowDialog(this);
					return;
				}
			}
			parent.Location = this.Location;
			parent.lastWindow = this;
			parent.receiveInput2(this);
			parent.nextNewSampleInput();
		}

		/// <summary>
		/// Back does no number check, so half-filled or unreadable input is still handed to the
		/// parent through receiveInput2.
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
		{
			parent.Location = this.Location;
			parent.lastWindow = this;
			parent.receiveInput2(this);
			parent.prevNewSampleInput();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.label6 = new System.Windows.Forms.Label();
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
			this.label6.Text = "Schritt 2: Sollwinkel der Bögen eingeben.";
			// 
			// button1
			// 
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(96, 32);
			this.button1.TabIndex = 101;
			this.button1.Text = "< Zurück";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button2
			// 
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(96, 32);
			this.button2.TabIndex = 100;
			this.button2.Text = "Weiter >";
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// NewSampleInput2
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.button2,
																		  this.button1,
																		  this.label6});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NewSampleInput2";
			this.Text = "Neuer Eintrag in die Datenbank";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
