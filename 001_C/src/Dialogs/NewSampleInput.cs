/*
 * First step of the new-sample input, where the user enters a tube name, bend radius, charge, and
 * the numbers of bends and measurements. The known geometry names, supplied by the parent
 * NewSampleInputDialog, fill the tube combo box. Choosing a tube fills in its radius and its list
 * of charges. The Weiter button has the parent validate each field. It then passes this window's
 * position, the window itself and its input to the parent, and asks the parent for the next step.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using BendLibrary.Config;

namespace BendLibrary.Dialogs
{
	/// <summary>
	/// Schritt 1 des Eingabedialogs für neue Proben: Rohr, Radius, Charge, Anzahl Bögen und Messungen.
	/// </summary>
	public class NewSampleInput : System.Windows.Forms.Form
	{
		public System.Windows.Forms.ComboBox comboBox1;
		public System.Windows.Forms.ComboBox comboBox2;
		public System.Windows.Forms.NumericUpDown numericUpDown1;
		public System.Windows.Forms.NumericUpDown numericUpDown2;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Button button2;

		private NewSampleInputDialog parent;

		public NewSampleInput(NewSampleInputDialog parent)
		{
			this.parent = parent;
			InitializeComponent();
			StartPosition = FormStartPosition.Manual;
			// die bekannten Rohrbezeichnungen anbieten
			object[] geometryNames = parent.getGeometryNames();
			if(geometryNames != null)
			{
				foreach(string geometryName in geometryNames)
				{
					// The tube name is taken as the first 10 characters of a geometry name, with
					// padding trimmed, and each name is added only once because several geometries
					// can share a tube name. Substring(0, 10) throws if a name is shorter than 10
					// characters.
					string shortName = geometryName.Substring(0, 10).TrimEnd();
					if(!comboBox1.Items.Contains(shortName))
						comboBox1.Items.Add(shortName);
				}
			}
		}

		public void setRadius(double radius)
		{
			textBox1.Text = radius.ToString(Constants.german);
		}

		public string getRadiusString()
		{
			return textBox1.Text;
		}

		private void comboBox1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Radius und Chargen der ersten Geometrie mit dieser Rohrbezeichnung anbieten
			object[] geometryNames = parent.getGeometryNames();
			comboBox2.Items.Clear();
			// Only the first geometry whose trimmed tube name matches is used. Its radius is
			// parsed from character 10 onward using Constants.english and shown using
			// Constants.german, and its charge names replace the items in comboBox2.
			foreach(string geometryName in geometryNames)
			{
				if(geometryName.Substring(0, 10).TrimEnd() == (string)comboBox1.SelectedItem)
				{
					setRadius(double.Parse(geometryName.Substring(10), NumberStyles.Float, Constants.english));
					object[] chargeNames = parent.getChargeNames(geometryName);
					if(chargeNames != null)
					{
						foreach(string chargeName in chargeNames)
							comboBox2.Items.Add(chargeName.TrimEnd());
					}
					return;
				}
			}
		}

		private void button2_Click(object sender, System.EventArgs e)
		{	// geht zur nächsten Eingabemaske
			// The checks run in order and stop at the first failure, so the user sees one error at
			// a time, and nothing reaches the parent until every check passes.
			if(!parent.checkValidGeometryName(comboBox1.Text))
			{
				new ErrorDialog("Die Rohrbezeichnung muss 1 bis 10 Zeichen lang sein.").ShowDialog(this);
				return;
			}
			if(!parent.checkValidRadius(getRadiusString()))
			{
				new ErrorDialog("Der Radius \"" + getRadiusString() + "\" ist keine Zahl.").ShowDialog(this);
				return;
			}
			if(!parent.checkValidChargeName(comboBox2.Text))
			{
				new ErrorDialog("Die Chargenbezeichnung muss 1 bis 20 Zeichen lang sein.").ShowDialog(this);
				return;
			}
			if(numericUpDown1.Value < 1 || numericUpDown2.Value < 1)
			{
				new ErrorDialog("Es muss mindestens ein Bogen und eine Messung angegeben werden.").ShowDialog(this);
				return;
			}
			parent.Location = this.Location;
			parent.lastWindow = this;
			parent.receiveInput1(this);
			parent.nextNewSampleInput();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.label6 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.comboBox1 = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.comboBox2 = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
			this.label5 = new System.Windows.Forms.Label();
			this.numericUpDown2 = new System.Windows.Forms.NumericUpDown();
			this.button2 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label6
			// 
			this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label6.Location = new System.Drawing.Point(8, 8);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(320, 24);
			this.label6.Text = "Schritt 1: Rohr und Charge angeben.";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 44);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(160, 20);
			this.label1.Text = "Rohrbezeichnung (max. 10):";
			// 
			// comboBox1
			// 
			this.comboBox1.Location = new System.Drawing.Point(176, 40);
			this.comboBox1.MaxLength = 10;
			this.comboBox1.Name = "comboBox1";
			this.comboBox1.Size = new System.Drawing.Size(160, 21);
			this.comboBox1.TabIndex = 0;
			this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 76);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(160, 20);
			this.label2.Text = "Biegeradius:";
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(176, 72);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(160, 20);
			this.textBox1.TabIndex = 1;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 108);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(160, 20);
			this.label3.Text = "Charge (max. 20):";
			// 
			// comboBox2
			// 
			this.comboBox2.Location = new System.Drawing.Point(176, 104);
			this.comboBox2.MaxLength = 20;
			this.comboBox2.Name = "comboBox2";
			this.comboBox2.Size = new System.Drawing.Size(160, 21);
			this.comboBox2.TabIndex = 2;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 140);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(160, 20);
			this.label4.Text = "Anzahl Bögen je Rohr:";
			// 
			// numericUpDown1
			// 
			this.numericUpDown1.Location = new System.Drawing.Point(176, 136);
			this.numericUpDown1.Maximum = new decimal(new int[] {50, 0, 0, 0});
			this.numericUpDown1.Name = "numericUpDown1";
			this.numericUpDown1.Size = new System.Drawing.Size(64, 20);
			this.numericUpDown1.TabIndex = 3;
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(8, 172);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(160, 20);
			this.label5.Text = "Anzahl Messungen (Rohre):";
			// 
			// numericUpDown2
			// 
			this.numericUpDown2.Location = new System.Drawing.Point(176, 168);
			this.numericUpDown2.Maximum = new decimal(new int[] {99, 0, 0, 0});
			this.numericUpDown2.Name = "numericUpDown2";
			this.numericUpDown2.Size = new System.Drawing.Size(64, 20);
			this.numericUpDown2.TabIndex = 4;
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(8, 208);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(96, 32);
			this.button2.TabIndex = 5;
			this.button2.Text = "Weiter >";
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// NewSampleInput
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(352, 248);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.button2,
																		  this.numericUpDown2,
																		  this.label5,
																		  this.numericUpDown1,
																		  this.label4,
																		  this.comboBox2,
																		  this.label3,
																		  this.textBox1,
																		  this.label2,
																		  this.comboBox1,
																		  this.label1,
																		  this.label6});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NewSampleInput";
			this.Text = "Neuer Eintrag in die Datenbank";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
