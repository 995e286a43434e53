/*
 * A modal form for entering the borders of a curve's interval in degrees. setIntervalBorders fills
 * both boxes and the stored borders. OK parses and checks the text, stores the new borders and
 * closes with DialogResult.OK. Cancel closes through the button's designer-set DialogResult and
 * leaves the stored borders as they were.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using BendLibrary.Config;

namespace BendLibrary.Dialogs
{
	/// <summary>
	/// Eingabe der Intervallgrenzen (in Grad) für den Gültigkeitsbereich einer Kurve.
	/// </summary>
	public class IntervalBordersDialog : Form
	{
		public System.Windows.Forms.Label label1;
		public System.Windows.Forms.Label label2;
		public System.Windows.Forms.TextBox textBox1;
		public System.Windows.Forms.TextBox textBox2;
		public System.Windows.Forms.Button button1;
		public System.Windows.Forms.Button button2;

		private double leftBorder_;
		private double rightBorder_;

		public double LeftBorder
		{
			get
			{
				return leftBorder_;
			}
		}

		public double RightBorder
		{
			get
			{
				return rightBorder_;
			}
		}

		public IntervalBordersDialog()
		{
			InitializeComponent();
		}

		public void setIntervalBorders(double left, double right)
		{
			leftBorder_ = left;
			rightBorder_ = right;
			textBox1.Text = left.ToString(Constants.german);
			textBox2.Text = right.ToString(Constants.german);
		}

		/// <summary>
		/// Tries the Constants.german format first and Constants.english only if that fails; the
		/// second call overwrites angle with its own result.
		/// </summary>
		private static bool parseAngle(string text, out double angle)
		{
			return double.TryParse(text, NumberStyles.Float, Constants.german, out angle) ||
				double.TryParse(text, NumberStyles.Float, Constants.english, out angle);
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			double left, right;
			if(!parseAngle(textBox1.Text, out left) || !parseAngle(textBox2.Text, out right))
			{
				using(ErrorDialog d = new ErrorDialog("Die Intervallgrenzen müssen Zahlen sein."))
					d.ShowDialog(this);
				return;
			}
			// Rejects a left border below 0, a right border above 180, or a gap smaller than
			// ProgramConfiguration.MinimumIntervalDistance. For example, with a distance of 5,
			// borders 10 and 14 fail because 10 > 14 - 5 = 9.
			if(left < 0 || right > 180 || left > right - ProgramConfiguration.MinimumIntervalDistance)
			{
				using(ErrorDialog d = new ErrorDialog("Die Intervallgrenzen müssen zwischen 0° und 180° liegen, die linke mindestens "
					+ ProgramConfiguration.MinimumIntervalDistance + "° unter der rechten."))
					d.ShowDialog(this);
				return;
			}
			// The borders change only here, after both checks pass, so a failed or cancelled entry
			// keeps the values given to setIntervalBorders.
			leftBorder_ = left;
			rightBorder_ = right;
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		#region Vom Windows Form-Designer generierter Code
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.textBox2 = new System.Windows.Forms.TextBox();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 12);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(120, 20);
			this.label1.TabIndex = 0;
			this.label1.Text = "linke Grenze (°):";
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(136, 8);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(96, 20);
			this.textBox1.TabIndex = 1;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 44);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(120, 20);
			this.label2.TabIndex = 2;
			this.label2.Text = "rechte Grenze (°):";
			// 
			// textBox2
			// 
			this.textBox2.Location = new System.Drawing.Point(136, 40);
			this.textBox2.Name = "textBox2";
			this.textBox2.Size = new System.Drawing.Size(96, 20);
			this.textBox2.TabIndex = 3;
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(8, 76);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(104, 28);
			this.button1.TabIndex = 4;
			this.button1.Text = "OK";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button2
			// 
			this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button2.Location = new System.Drawing.Point(128, 76);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(104, 28);
			this.button2.TabIndex = 5;
			this.button2.Text = "Abbrechen";
			// 
			// IntervalBordersDialog
			// 
			this.AcceptButton = this.button1;
			this.CancelButton = this.button2;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(240, 112);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.textBox2);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "IntervalBordersDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Intervallgrenzen";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
