/*
 * Lets the user edit one pipe sample's name and its measured coordinate triples, and shows for
 * each interior point the bend angle formed with its two neighbours and the gap to the sample's
 * target angle. The constructor adds one row of X/Y/Z boxes per triple to the designer controls
 * and then fills them. Every text change re-runs the angle calculation for each triple that
 * touches the edited row. The save button checks the name, each angle difference (with a range
 * test handed to the BMFile) and each coordinate, and only then copies the values back into the
 * sample it was given and closes with OK. Each text box's Name holds a running field number that
 * both key navigation and angle updates parse back.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization ;
using BendLibrary.Data ;  

using BendLibrary.Helpers;
using BendLibrary.Config;
using BendLibrary.App;

namespace BendLibrary.Dialogs
{
	/// <summary>
	/// Form that writes its edits into the PipeSample it receives; the caller reads the result
	/// through ModifiedSample after an OK result.
	/// </summary>
	public class EditSampleDialog : System.Windows.Forms.Form 
	{
		// Layout stuff
		private int nVal;
		/// <summary>
		/// Client height in pixels needed to show every row: 230 plus 24 per triple.
		/// </summary>
		private int verticalSize;
		public Label[] nLabels;	// triple counter
		public Label[] xLabels;	// labels for x
		public TextBox[] xTexts; // text
		public Label[] yLabels; // labels for y
		public TextBox[] yTexts; // text
		public Label[] zLabels; // labels for z
		public TextBox[] zTexts; // text
		/// <summary>
		/// gLabels, wTexts and dTexts hold nVal-2 entries, one per interior point, and stay null
		/// when there are two triples or fewer.
		/// </summary>
		public Label[] gLabels; // labels for angle 
		public TextBox[] wTexts; // measurements for angle
		public TextBox[] dTexts; // difference
		public System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label2;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label winkelLabel;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Label diffLabel;

		/// <summary>
		/// Float|Integer allows a sign, a decimal point and an exponent but no group separators.
		/// Every number in the form is tried with the german culture first and then the english
		/// one, so text that either culture can read is accepted, and the german reading is used
		/// when both succeed.
		/// </summary>
		NumberStyles ns = NumberStyles.Float | NumberStyles.Integer;
		CultureInfo english = Constants.english;
		CultureInfo german = Constants.german;

		// program variables
		private PipeSample sampleReference;
		/// <summary>
		/// Reading the property first copies the form values into the sample again through
		/// modifyPipeSample. Its result is ignored, so if any value is invalid the sample comes
		/// back unchanged.
		/// </summary>
		public PipeSample ModifiedSample {
			get {
				this.modifyPipeSample();
				return sampleReference;
			}
		}
		/// <summary>
		/// The BMFile and the geometry and charge indexes are used only to ask bmfile_ whether an
		/// angle difference is within range.
		/// </summary>
		private BMFile bmfile_;
		private int chaIndex_;
		private int geoIndex_;

		/// <summary>
		/// Order matters here. sampleReference must be set before InitializeMyOwnComponent reads
		/// its triple count. fillTheControls must run after the boxes exist and their TextChanged
		/// handlers are attached, so filling them already computes the first angles.
		/// </summary>
		public EditSampleDialog(int geometryIndex, int chargeIndex, PipeSample pipeSample, BMFile bmfile)
		{
			sampleReference = pipeSample;
			bmfile_ = bmfile;
			geoIndex_ = geometryIndex;
			chaIndex_ = chargeIndex;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			InitializeMyOwnComponent();
			this.fillTheControls();
		}

		// cleanup
		protected override void Dispose( bool disposing )
		{
			// Only the designer components in the container are released here; child controls in
			// Controls are disposed by the base Form.
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Vom Designer generiert
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(EditSampleDialog));
			this.label6 = new System.Windows.Forms.Label();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.label1 = new System.Windows.Forms.Label();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.label11 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.button1 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label6
			// 
			this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label6.Location = new System.Drawing.Point(8, 8);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(320, 24);
			this.label6.TabIndex = 12;
			this.label6.Text = "Änderung einer Probebiegung:";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 40);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(256, 24);
			this.label1.TabIndex = 16;
			this.label1.Text = "Bezeichnung für die Messung eingeben:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(16, 64);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(224, 20);
			this.textBox1.TabIndex = 20;
			this.textBox1.Text = "";
			// 
			// label11
			// 
			this.label11.Location = new System.Drawing.Point(248, 64);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(96, 16);
			this.label11.TabIndex = 18;
			this.label11.Text = "(max. 80 Zeichen)";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 96);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(312, 40);
			this.label2.TabIndex = 19;
			this.label2.Text = "Änderung der Messwerte. Die Genauigkeit darf maximal 8 Stellen betragen, davon ma" +
				"ximal 3 Nachkommastellen. ( Beispiel:      X: 12345,678  /  Y: -12345.678  /  " +
				"Z: -10,003 )";
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(8, 264);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(120, 32);
			this.button1.TabIndex = 21;
			this.button1.Text = "Änderung speichern";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// EditSampleDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(352, 301);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label11);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label6);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EditSampleDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Neuer Eintrag in die Datenbank";
			this.ResumeLayout(false);
		}
		#endregion

		// is called after InitializeComponent()
		private void InitializeMyOwnComponent() 
		{
			nVal = sampleReference.AKO.GetLength(0);
			// For example, 5 triples give 230 + 5*24 = 350 pixels.
			verticalSize = 230+24*nVal;

			nLabels = new Label[nVal];		// triple counter
			xLabels = new Label[nVal];		// labels for x
			xTexts = new TextBox[nVal];		// text
			yLabels = new Label[nVal];		// labels for y
			yTexts = new TextBox[nVal];		// text
			zLabels = new Label[nVal];		// labels for z
			zTexts = new TextBox[nVal];		// text

			// The angle column exists only with at least three triples, because an angle needs a
			// point with a neighbour on each side.
			if(nVal > 2) 
			{
				gLabels = new Label[nVal-2];
				wTexts = new TextBox[nVal-2];
				dTexts = new TextBox[nVal-2];
			}

			winkelLabel = new Label();
			diffLabel = new Label();

			// Instantiate Controls
			for(int i=0; i<nVal; i++) 
			{
				nLabels[i] = new Label();
				xLabels[i] = new Label();
				xTexts [i] = new TextBox(); 
				yLabels[i] = new Label();
				yTexts [i] = new TextBox(); 
				zLabels[i] = new Label();
				zTexts [i] = new TextBox(); 
			}
			if(nVal > 2) 
			{
				for(int j=0; j<nVal-2; j++) 
				{
					gLabels[j] = new Label();
					wTexts [j] = new TextBox(); 
					dTexts [j] = new TextBox(); 
				}
			}

			// Customize Dialog
			this.StartPosition = FormStartPosition.Manual;
			// The width grows to 442 to fit the angle and difference columns, and the button is
			// kept 45 pixels above the bottom edge.
			this.ClientSize = new System.Drawing.Size(442, verticalSize);
			this.button1.Location = new System.Drawing.Point(8, verticalSize-45);
			this.AutoScroll = true;
			this.AutoScrollMinSize = new System.Drawing.Size(422,verticalSize);

			// Beyond 480 pixels (11 or more triples, since 230 + 24*11 = 494) the window is capped
			// at that height, and AutoScrollMinSize lets the user scroll to the rest.
			if(verticalSize > 480) 
			{
				this.Size = new System.Drawing.Size(442, 480);
			}

			// position labels and text fields
			for(int i=0; i<nVal; i++) 
			{
				nLabels[i].Font = new Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
				// Rows start at y=152, below the designer text, and are 24 pixels apart.
				nLabels[i].Location = new System.Drawing.Point(4, 152 + i*24);
				nLabels[i].Size = new System.Drawing.Size(20,16);
				nLabels[i].Text = ""+(i+1);
				nLabels[i].TextAlign = System.Drawing.ContentAlignment.TopRight;

				xLabels[i].Location = new System.Drawing.Point(34, 152 + i*24);
				xLabels[i].Size = new System.Drawing.Size(16,16);
				xLabels[i].Text = "X:";
				xLabels[i].TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
				xTexts[i].Location = new System.Drawing.Point(50,152 + i*24);
				xTexts[i].Size = new System.Drawing.Size(72,20);
				xTexts[i].Text = "";
				// Field numbers work like this: textBox1 is 0, and triple i gets 3i+1, 3i+2 and
				// 3i+3 for X, Y and Z, so row 2 is 7, 8 and 9. OnKeyDown and leftField parse these
				// back with Convert.ToInt32.
				xTexts[i].Name = (3*i+1) + "";
				xTexts[i].KeyDown += new KeyEventHandler(this.OnKeyDown);
				// TextChanged fires on every edit and also on the first fill, not only when focus
				// leaves the field.
				xTexts[i].TextChanged += new EventHandler(leftField);

				yLabels[i].Location = new System.Drawing.Point(126, 152 + 24*i);
				yLabels[i].Size = new System.Drawing.Size(16,16);
				yLabels[i].Text = "Y:";
				yLabels[i].TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
				yTexts[i].Location = new System.Drawing.Point(142, 152 + i*24);
				yTexts[i].Size = new System.Drawing.Size(72,20);
				yTexts[i].Text = "";
				yTexts[i].Name = (3*i+2) + "";
				yTexts[i].KeyDown += new KeyEventHandler(this.OnKeyDown);
				yTexts[i].TextChanged += new EventHandler(leftField);

				zLabels[i].Location = new System.Drawing.Point(218, 152 + 24*i);
				zLabels[i].Size = new System.Drawing.Size(16,16);
				zLabels[i].Text = "Z:";
				zLabels[i].TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
				zTexts[i].Location = new System.Drawing.Point(234, 152 + 24*i);
				zTexts[i].Size = new System.Drawing.Size(72,20);
				zTexts[i].Text = "";
				zTexts[i].Name = (3*i+3) + "";
				zTexts[i].KeyDown += new KeyEventHandler(this.OnKeyDown);
				zTexts[i].TextChanged += new EventHandler(leftField);
			}

			// add Control to Form
			foreach(Label lab in nLabels) 
			{
				this.Controls.Add(lab);
			}

			foreach(Label lab in xLabels) 
			{
				this.Controls.Add(lab);
			}

			foreach(TextBox box in xTexts) 
			{
				this.Controls.Add(box);
			}

			foreach(Label lab in yLabels) 
			{
				this.Controls.Add(lab);
			}

			foreach(TextBox box in yTexts) 
			{
				this.Controls.Add(box);
			}

			foreach(Label lab in zLabels) 
			{
				this.Controls.Add(lab);
			}

			foreach(TextBox box in zTexts) 
			{
				this.Controls.Add(box);
			}

			// position and text of difference, labels, etc.
			if(nVal > 2) 
			{
				for(int i=0; i<nVal-2; i++) 
				{
					// Angle j belongs to triple j+1, the middle of triples j..j+2. The extra 36
					// pixels place it half a row below that triple's row (188+24j against
					// 176+24j).
					gLabels[i].Location = new System.Drawing.Point(306, 152+36 + i*24);
					gLabels[i].Size = new System.Drawing.Size(12,16);
					gLabels[i].Text = "|\\";
					gLabels[i].TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

					wTexts[i].Location = new System.Drawing.Point(318, 152+36 + i*24);
					wTexts[i].BorderStyle = BorderStyle.FixedSingle;
					wTexts[i].BackColor = SystemColors.HighlightText;
					// These result boxes are disabled and have no tab stop, so only
					// computeNewAngle writes them and keyboard navigation skips them.
					wTexts[i].Enabled = false;
					wTexts[i].TabStop = false;
					wTexts[i].TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
					wTexts[i].Size = new System.Drawing.Size(48,20);
					wTexts[i].Text = "-";
					wTexts[i].KeyDown += new KeyEventHandler(OnKeyDown);

					dTexts[i].Location = new System.Drawing.Point(374, 152+36 + i*24);
					dTexts[i].BorderStyle = BorderStyle.FixedSingle;
					dTexts[i].BackColor = SystemColors.HighlightText;
					dTexts[i].Enabled = false;
					dTexts[i].TabStop = false;
					dTexts[i].TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
					dTexts[i].Size = new System.Drawing.Size(48,20);
					dTexts[i].Text = "-";
					dTexts[i].KeyDown += new KeyEventHandler(OnKeyDown);
				}

				winkelLabel.Location = new System.Drawing.Point(318, 152+18);
				winkelLabel.Size = new System.Drawing.Size(48,16);
				winkelLabel.Text = "Winkel:";
				winkelLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;

				diffLabel.Location = new System.Drawing.Point(356, 152-6);
				diffLabel.Size = new System.Drawing.Size(78,40);
				diffLabel.Text = "Rück-\nverformung:";
				diffLabel.TextAlign = System.Drawing.ContentAlignment.BottomCenter;

				// add Control to Form
				foreach(Label lab in gLabels) 
				{
					this.Controls.Add(lab);
				}

				foreach(TextBox box in wTexts) 
				{
					this.Controls.Add(box);
				}

				foreach(TextBox box in dTexts) 
				{
					this.Controls.Add(box);
				}

				this.Controls.Add(diffLabel);
				this.Controls.Add(winkelLabel);
			}
			this.textBox1.KeyDown += new KeyEventHandler(OnKeyDown);
			// Name "0" marks the name box for OnKeyDown, which sends Enter from it to the first X
			// box.
			this.textBox1.Name = "0";
			this.textBox1.TabIndex = 1;
			this.textBox1.Focus();
		}

		// fill the controls with data from sampleReference object
		private void fillTheControls() 
		{
			// Coordinates are written with ToString in the current culture, and each assignment
			// fires leftField.
			textBox1.Text = string.Copy(sampleReference.PROBSPEZ);

			for(int i=0; i<sampleReference.AKO.GetLength(0); i++) 
			{
				this.xTexts[i].Text = sampleReference.AKO[i][0].ToString();
				this.yTexts[i].Text = sampleReference.AKO[i][1].ToString();
				this.zTexts[i].Text = sampleReference.AKO[i][2].ToString();
			}
			// Select(0,0) places the caret at the start with no text selected.
			this.textBox1.Select(0,0);
		}

		/// <summary>
		/// Enter moves to the next field in reading order. X goes to Y and Y goes to Z of the same
		/// triple, because field/3 is that triple. Z goes to X of the next triple, since (3i+3)/3
		/// is i+1. The last Z box is numbered 3*nVal, fails the bound and sends focus to the save
		/// button.
		/// </summary>
		private void OnKeyDown(object sender, KeyEventArgs e) 
		{
			if(e.KeyCode == Keys.Enter) 
			{
				int wich = System.Convert.ToInt32( ((TextBox) sender).Name );
				if(wich == 0) { this.xTexts[0].Focus(); return; }
				if(wich < 3*nVal) 
				{
					if((wich%3) == 1) 
					{
						yTexts[wich/3].Focus(); 
						return;
					} 
					if((wich%3) == 2) 
					{
						zTexts[wich/3].Focus(); 
						return;
					} 
					if((wich%3) == 0) 
					{
						xTexts[wich/3].Focus(); 
						return;
					} 
				} 
				else 
				{
					this.button1.Focus();
				}
			}
		}

		/// <summary>
		/// Reads triple wich as a point, using either culture. Any coordinate neither culture can
		/// parse becomes -999999.
		/// </summary>
		public xyz getPoint(int wich) 
		{
			double x, y, z;
			xyz point = new xyz();
			if(
				(!Double.TryParse(this.xTexts[wich].Text, ns, german, out x)) && (!Double.TryParse(this.xTexts[wich].Text, ns, english, out x))
			  ) 
			{
				x = -999999;
			}
			if(
				(!Double.TryParse(this.yTexts[wich].Text, ns, german, out y)) && (!Double.TryParse(this.yTexts[wich].Text, ns, english, out y))
			  ) 
			{
				y = -999999;
			}
			if(
				(!Double.TryParse(this.zTexts[wich].Text, ns, german, out z)) && (!Double.TryParse(this.zTexts[wich].Text, ns, english, out z))
			  ) 
			{
				z = -999999;
			}
			point.x = x;
			point.y = y;
			point.z = z;
			return point;
		}

		/// <summary>
		/// Fires leftField for every X box, so every angle is recomputed, most of them more than
		/// once.
		/// </summary>
		public void computeAngles() 
		{
			for(int i=0; i<nVal; i++) 
			{
				leftField(this.xTexts[i], new System.EventArgs());
			}
		}

		/// <summary>
		/// For edited field 3i+k, the values (wich-4)/3, (wich-1)/3 and (wich+2)/3 reduce to i-1, i
		/// and i+1 for each k from 1 to 3. The guards keep each row between 1 and nVal-2. For
		/// example, with 4 triples, editing Y of triple 2 (field 8) updates rows 1 and 2. With two
		/// triples or fewer no guard passes, so the null angle arrays are never touched.
		/// </summary>
		private void leftField(object sender, EventArgs e) 
		{
			int wich = System.Convert.ToInt32( ((TextBox) sender).Name );
			if(wich>6) {	this.computeNewAngle( (wich-4)/3 ); }
			if(wich>3 && (wich+2) < (3*nVal)) {this.computeNewAngle( (wich-1)/3 ); }
			if((wich+5) < 3*nVal) {this.computeNewAngle( (wich+2)/3 ); }
		}

		/// <summary>
		/// Requires 1 &lt;= row &lt;= nVal-2 and writes to slot row-1. Empty or unparseable fields
		/// count as 0, so a half-filled triple still gives a number.
		/// </summary>
		private void computeNewAngle(int row) 
		{
			double x0, x1, x2, y0, y1, y2, z0, z1, z2;
			double dist1, dist2, angphi;

			if( (!Double.TryParse(this.xTexts[row-1].Text, ns, german, out x0)) && 
				(!Double.TryParse(this.xTexts[row-1].Text, ns, english, out x0))) 
			{ 
				x0 = 0; 
			}
			if( (!Double.TryParse(this.yTexts[row-1].Text, ns, german, out y0)) && 
				(!Double.TryParse(this.yTexts[row-1].Text, ns, english, out y0))) 
			{ 
				y0 = 0; 
			}
			if( (!Double.TryParse(this.zTexts[row-1].Text, ns, german, out z0)) && 
				(!Double.TryParse(this.zTexts[row-1].Text, ns, english, out z0))) 
			{ 
				z0 = 0; 
			}
			if( (!Double.TryParse(this.xTexts[row].Text, ns, german, out x1)) && 
				(!Double.TryParse(this.xTexts[row].Text, ns, english, out x1))) 
			{ 
				x1 = 0; 
			}
			if( (!Double.TryParse(this.yTexts[row].Text, ns, german, out y1)) && 
				(!Double.TryParse(this.yTexts[row].Text, ns, english, out y1))) 
			{ 
				y1 = 0; 
			}
			if( (!Double.TryParse(this.zTexts[row].Text, ns, german, out z1)) && 
				(!Double.TryParse(this.zTexts[row].Text, ns, english, out z1))) 
			{ 
				z1 = 0; 
			}
			if( (!Double.TryParse(this.xTexts[row+1].Text, ns, german, out x2)) && 
				(!Double.TryParse(this.xTexts[row+1].Text, ns, english, out x2))) 
			{ 
				x2 = 0; 
			}
			if( (!Double.TryParse(this.yTexts[row+1].Text, ns, german, out y2)) && 
				(!Double.TryParse(this.yTexts[row+1].Text, ns, english, out y2))) 
			{ 
				y2 = 0; 
			}
			if( (!Double.TryParse(this.zTexts[row+1].Text, ns, german, out z2)) && 
				(!Double.TryParse(this.zTexts[row+1].Text, ns, english, out z2))) 
			{ 
				z2 = 0; 
			}

			// v0 = P(row-1) - P(row) and v1 = P(row+1) - P(row), so both vectors point away from
			// the middle point. x1..z1 are reused to hold the second vector.
			x0 -= x1;
			y0 -= y1;
			z0 -= z1;
			x1 = x2-x1;
			y1 = y2-y1;
			z1 = z2-z1;
			dist1 = Math.Sqrt(x0*x0 + y0*y0 + z0*z0);
			// A zero-length leg (two equal points) has no direction, so "-" marks the angle as
			// missing, and existsAngle and getAngle read "-" as no value.
			if(dist1 == 0) {
				this.wTexts[row-1].Text = "-";
				this.dTexts[row-1].Text = "-";
				return;
			}

			dist2 = Math.Sqrt(x1*x1 + y1*y1 + z1*z1);
			if(dist2 == 0) {
				this.wTexts[row-1].Text = "-";
				this.dTexts[row-1].Text = "-";
				return;
			}
			angphi = (x0*x1 + y0*y1 + z0*z1)/(dist1*dist2);

			// Rounding can push the cosine slightly outside [-1,1], where Math.Acos returns NaN.
			if(angphi < -1) {angphi = -1;}
			if(angphi > 1) {angphi = 1;}
			// The result is the bend away from a straight line. Collinear points give cos -1 and
			// acos 180°, so the angle is 0, while a right angle stays 90.
			angphi = 180-180*Math.Acos(angphi)/Math.PI;
			this.wTexts[row-1].Text = String.Format("{0:##0.00}", angphi) + "°" ;
			// The difference is target minus measured. For example, PHIH 90 and measured 88.5 give
			// "+1.50°", and a non-negative value gets an explicit plus sign. Numbers are formatted
			// in the current culture.
			dist2 = sampleReference.PHIH[row-1]-angphi;
			this.dTexts[row-1].Text = (dist2 < 0) ? String.Format("{0:##0.00}", dist2) + "°" : "+" + String.Format("{0:##0.00}", dist2) + "°" ;
		}

		/// <summary>
		/// returns true if the angle in the dialog does not contain '-'
		/// </summary>
		/// <param name="index">index of the text field</param>
		/// <returns></returns>
		private bool existsAngle(int index)
		{
			if(dTexts[index].Text != "-")
			{ return true; }
			return false;
		}

		/// <summary>
		/// returns true, if the angle in the angle #index could be retrieved 
		/// </summary>
		/// <param name="index">index of the angle in this dialog</param>
		/// <param name="angle">out parameter: angle</param>
		/// <returns></returns>
		private bool getAngle(int index, out double angle)
		{
			if(dTexts[index].Text != "-")
			{
				// The value read back is the difference from dTexts, not the measured angle. The
				// degree sign becomes a space, which the trailing-white allowance in Float
				// accepts.
				String angText = string.Copy(dTexts[index].Text);
				angText = angText.Replace('°', ' ');
				double angDouble = -1;
				if( (!Double.TryParse(angText, NumberStyles.Float|NumberStyles.Integer, Constants.german, out angDouble)) 
					&& 
					(!Double.TryParse(angText, NumberStyles.Float|NumberStyles.Integer, Constants.english, out angDouble)) 
					)
				{
					// Double.MinValue is returned on every failure, so callers must test the bool
					// result rather than the number.
					angle = Double.MinValue;
					return false; 
				}
				else
				{
					angle = angDouble;
					return true;
				}     
			}
			angle = Double.MinValue;
			return false;
		}

		// speichert die geänderten Koordinaten und die Bezeichnung in das Datenbank-Objekt; false, wenn ein Wert ungültig ist
		private bool modifyPipeSample() 
		{
			double angle;
			// All checks run before any write, so the sample is either updated in full or left
			// untouched. Every angle slot up to PHIH.Length must hold a readable difference.
			bool flag = true;
			for(int i=0; i<sampleReference.PHIH.Length; i++) 
			{
				if(!getAngle(i, out angle))
				{
					flag = false;
				}
			}
			double myVal;
			foreach(TextBox box in this.xTexts) 
			{
				if(
					(!Double.TryParse(box.Text, ns, german, out myVal)) && (!Double.TryParse(box.Text, ns, english, out myVal))
				  ) 
				{ 
					flag = false; 
				}
			}
			foreach(TextBox box in this.yTexts) 
			{
				if(
					(!Double.TryParse(box.Text, ns, german, out myVal)) && (!Double.TryParse(box.Text, ns, english, out myVal))
				  ) 
				{ 
					flag = false; 
				}
			}
			foreach(TextBox box in this.zTexts) 
			{
				if(
					(!Double.TryParse(box.Text, ns, german, out myVal)) && (!Double.TryParse(box.Text, ns, english, out myVal))
				  ) 
				{ 
					flag = false; 
				}
			} 
			if(!testName()) { flag = false; }
			if(flag) 
			{
				// Each value is parsed again in the same culture order, so the stored number
				// matches the one that passed the check.
				for(int i=0; i<sampleReference.AKO.GetLength(0); i++) 
				{
					TextBox box;
					box = this.xTexts[i];
					if(!Double.TryParse(box.Text, ns, german, out myVal)) 
					{ 
						Double.TryParse(box.Text, ns, english, out myVal); 
					}
					sampleReference.AKO[i][0] = myVal;
					box = this.yTexts[i];
					if(!Double.TryParse(box.Text, ns, german, out myVal)) 
					{ 
						Double.TryParse(box.Text, ns, english, out myVal); 
					}
					sampleReference.AKO[i][1] = myVal;
					box = this.zTexts[i];
					if(!Double.TryParse(box.Text, ns, german, out myVal)) 
					{ 
						Double.TryParse(box.Text, ns, english, out myVal); 
					}
					sampleReference.AKO[i][2] = myVal;
				}
				// The name is stored exactly as typed, with leading and trailing spaces kept.
				sampleReference.PROBSPEZ = string.Copy( this.textBox1.Text );
			}
			return flag;
		}

		/// <summary>
		/// Spaces are removed only for the emptiness test, so a name made only of spaces is
		/// rejected. The 80-character limit counts the text with trailing whitespace trimmed but
		/// leading and inner spaces kept.
		/// </summary>
		private bool testName() 
		{
			string myName = string.Copy(this.textBox1.Text);
			myName = myName.Replace(" ", null);
			// name is empty
			if(myName.Length < 1) 
			{
				return false;
			}
			// name is too long
			if(this.textBox1.Text.TrimEnd().Length > 80) 
			{
				return false; 
			}
			return true;
		}

		/// <summary>
		/// Walks the interior angle differences in order and stops at the first problem after
		/// showing its dialog. A missing or unreadable value is an error, a negative one needs the
		/// user to confirm the warning with OK, and each value must also pass the BMFile range
		/// test.
		/// </summary>
		private bool testAngles() 
		{
			for(int i=0;i<nVal-2; i++) 
			{
				double lOfCurrentAngle;
				if(!this.existsAngle(i) || !this.getAngle(i, out lOfCurrentAngle)) 
				{
					ErrorDialog d = new ErrorDialog("Rückform-Winkel Nummer " + (1+i) + " konnte nicht berechnet werden.");
					d.ShowDialog(this);
					d.Dispose();
					return false; // no angle; that is bad
				}

				// check if angle is negative
				if(lOfCurrentAngle < 0) 
				{
					WarningDialog w = new WarningDialog(
						"negative Rückverformung", 
						"Rückform-Winkel Nummer " + (1+i) + " ist negativ! Negative Rückform-Winkel werden vom Programm intern auf den Wert Null gesetzt! " 
						);
					System.Windows.Forms.DialogResult answer = w.ShowDialog(this);
					w.Dispose();
					if (answer != System.Windows.Forms.DialogResult.OK)
					{
						return false;
					}
				}

				if(!this.testAngle(lOfCurrentAngle, i))
				{
					ErrorDialog d = new ErrorDialog("Rückform-Winkel Nummer " + (1+i) + " liegt zu weit außerhalb des Bereiches, in dem Rückform-Winkel erwartet werden. Winkel: " +lOfCurrentAngle + "° Sollwinkel:" + this.sampleReference.PHIH[i] + "°");
					d.ShowDialog(this);
					d.Dispose();
					return false; // angle out of range
				}
			}
			return true;
		}

		// check, if angle(index) is in allowed area
		private bool testAngle(double angle, int index) 
		{
			// Passes the sample's target angle and the computed difference to BMFile.testAngle,
			// together with the geometry and charge indexes given to the constructor.
			double sollAngle = sampleReference.PHIH[index];

			return bmfile_.testAngle(geoIndex_, chaIndex_, sollAngle, angle);
		}

		// Button - finish method
		private void button1_Click(object sender, System.EventArgs e)
		{
			// The name is checked first so it gets its own message. testAngles shows its own
			// dialogs, so when it fails the form simply stays open.
			if(!testName())
			{
				ErrorDialog d = new ErrorDialog("Der eingegebene Name / die Bezeichnung für die Probebiegung ist ungültig. Gültige Namen sind nicht leer und haben maximal 80 Zeichen.");
				d.ShowDialog(this);
				d.Dispose();
				return;
			}
			// testName repeats the check above and cannot change the outcome. OK is set only after
			// modifyPipeSample succeeds, by which point the sample has already been updated.
			if(testAngles() && testName()) 
			{
				if(!modifyPipeSample())
				{
					ErrorDialog d = new ErrorDialog("Die Änderung konnte nicht gespeichert werden. Mindestens eine Koordinate ist keine gültige Zahl.");
					d.ShowDialog(this);
					d.Dispose();
					return;
				}
				this.DialogResult = System.Windows.Forms.DialogResult.OK;
				this.Close();
			}
		}
	}
}
