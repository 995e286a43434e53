/*
 * Collects the X, Y and Z coordinates of n measured points on one pipe in a form that is built at
 * run time and can scroll. For every inner point it shows the bend angle formed with the two
 * neighbouring points, and that angle's difference from a target angle read from the parent
 * dialog. Each coordinate text box carries its position as a number in its Name. Both the
 * Enter-key navigation and the recalculation on TextChanged decode that number to find the row and
 * column. Next validates every angle before handing the form back to the parent dialog, while Back
 * hands it back without checks.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using BendLibrary.Helpers;
using BendLibrary.Config;
using System.Globalization;
using System.Drawing.Drawing2D;

namespace BendLibrary.Dialogs
{
	/// -----------------------------------------------------------------------------
	/// <summary>
	/// Flexible Daten-Eingabe für Punkte auf dem Rohr.
	/// </summary>
	/// -----------------------------------------------------------------------------
	public class NewSampleInput3 : System.Windows.Forms.Form
	{
		#region Variablen und Deklarationen
		/// <summary>
		/// Row arrays of length n, where index i belongs to point i+1. gLabels exists only when n
		/// &gt; 2 and has n-2 entries, where index i belongs to the angle at point i+1.
		/// </summary>
		public System.Windows.Forms.Label[] nLabels, xLabels, yLabels, zLabels, gLabels;
		/// <summary>
		/// xTexts, yTexts and zTexts have one box per point, while wTexts and dTexts have one box
		/// per inner point, indexed like gLabels.
		/// </summary>
		public System.Windows.Forms.TextBox[] xTexts, yTexts, zTexts, wTexts, dTexts;
		public System.Windows.Forms.TextBox textBox1;

		private System.Windows.Forms.Label winkelLabel, diffLabel;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label2;

		private NewSampleInputDialog parent;
		/// <summary>
		/// nSchritt is the displayed step number (pipe index plus 3), nRohr the zero-based pipe
		/// index, nVal the number of points and verticalSize the client height the rows need.
		/// </summary>
		private int nSchritt, nRohr, nVal, verticalSize;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Without AllowThousands, group separators are rejected. So "1.234" fails under German and
		/// is then read by English as 1.234, while "1,234" is read by German as 1.234.
		/// </summary>
		private System.Globalization.NumberStyles ns = NumberStyles.AllowLeadingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent;
		/// <summary>
		/// useUserOverride false keeps the culture's standard separators regardless of the user's
		/// regional settings.
		/// </summary>
		private System.Globalization.CultureInfo english = new System.Globalization.CultureInfo("en-US", false);
		private System.Globalization.CultureInfo german = new System.Globalization.CultureInfo("de-DE", false);
		#endregion

		#region Konstruktor, Dispose
		/// <summary>
		/// k is the zero-based pipe index and n the number of points. parent receives the entered
		/// data and supplies target angles and angle limits.
		/// </summary>
		public NewSampleInput3(int k, int n, NewSampleInputDialog parent)
		{
			this.parent = parent;
			nSchritt = k + 3;
			nRohr = k;
			nVal = n;
			// 230 px of header and buttons plus 24 px per row. For n = 10 this is 470, and for n =
			// 11 it is 494, which gets the window capped below.
			verticalSize = 140 + 90 + 24 * n;
			// und die ganzen Felder müssen erstmal initialisiert werden
			nLabels = new System.Windows.Forms.Label[n];
			xLabels = new System.Windows.Forms.Label[n];
			xTexts = new System.Windows.Forms.TextBox[n];
			yLabels = new System.Windows.Forms.Label[n];
			yTexts = new System.Windows.Forms.TextBox[n];
			zLabels = new System.Windows.Forms.Label[n];
			zTexts = new System.Windows.Forms.TextBox[n];
			// An angle needs a point on each side, so only n-2 points have one. For n <= 2 these
			// arrays stay null and every loop over them is skipped.
			if (n > 2)
			{
				gLabels = new System.Windows.Forms.Label[(n - 2)];
				wTexts = new System.Windows.Forms.TextBox[(n - 2)];
				dTexts = new System.Windows.Forms.TextBox[(n - 2)];
			}
			winkelLabel = new Label();
			diffLabel = new Label();
			for (int i = 0; i < n; i++)
			{
				nLabels[i] = new Label();
				xLabels[i] = new Label();
				xTexts[i] = new TextBox();
				yLabels[i] = new Label();
				yTexts[i] = new TextBox();
				zLabels[i] = new Label();
				zTexts[i] = new TextBox();
			}
			if (n > 2)
			{
				for (int i = 0; i < (n - 2); i++)
				{
					gLabels[i] = new Label();
					wTexts[i] = new TextBox();
					dTexts[i] = new TextBox();
				}
			}
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Manual placement keeps whatever Location is assigned to the form instead of the
			// designer's CenterParent.
			StartPosition = FormStartPosition.Manual;

			ClientSize = new Size(422, verticalSize);
			button2.Location = new Point(72, verticalSize - 45);
			button1.Location = new Point(8, verticalSize - 45);

			// Initialisierung der Labels und der Texte
			int tabIndex = 1;
			this.AutoScroll = true;
			this.AutoScrollMinSize = new Size(300, verticalSize);

			// Taller layouts are cut to a 480 px window and rely on AutoScroll and
			// AutoScrollMinSize to reach the lower rows and the buttons.
			if (verticalSize > 480)
			{
				Size = new Size(442, 480);
			}

			int vObenY = 152, // obere Kante für das erste Datenfeld				
				hObenX = -2;  // linke Kante der Überschriften

			for (int i = 0; i < n; i++)
			{
				// Label für die laufende Nummer
				nLabels[i].Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((System.Byte)(0)));
				nLabels[i].Location = new Point(hObenX + 6, vObenY + i * 24);
				nLabels[i].Size = new Size(20, 16);
				nLabels[i].Text = (Convert.ToString(i + 1));
				nLabels[i].TextAlign = ContentAlignment.TopRight;
				// Text und Label des ersten Rohrpunktes xi
				xLabels[i].Location = new Point(hObenX + 36, vObenY + i * 24);
				xLabels[i].Size = new Size(16, 16);
				xLabels[i].Text = "X:";
				xLabels[i].TextAlign = ContentAlignment.MiddleCenter;
				xTexts[i].Location = new Point(hObenX + 52, vObenY + i * 24);
				xTexts[i].Size = new Size(72, 20);
				xTexts[i].Text = "";
				// Names encode position: x of row i is 3i+1, y is 3i+2, z is 3i+3 and the name box
				// is 0, equal to the tab indices. OnKeyDown and leftField decode the row as
				// (t-1)/3 and the column as t % 3.
				xTexts[i].Name = (1 + 3 * i).ToString();
				xTexts[i].KeyDown += new KeyEventHandler(this.OnKeyDown);
				xTexts[i].TextChanged += new EventHandler(leftField);
				xTexts[i].TabIndex = tabIndex++;
				// Text und Label des ersten Rohrpunktes yi
				yLabels[i].Location = new Point(hObenX + 124 + 4, vObenY + 24 * i);
				yLabels[i].Size = new Size(16, 16);
				yLabels[i].Text = "Y:";
				yLabels[i].TextAlign = ContentAlignment.MiddleCenter;
				yTexts[i].Location = new Point(hObenX + 144, vObenY + i * 24);
				yTexts[i].Size = new Size(72, 20);
				yTexts[i].Text = "";
				yTexts[i].Name = (3 * i + 2).ToString();
				yTexts[i].KeyDown += new KeyEventHandler(this.OnKeyDown);
				yTexts[i].TextChanged += new EventHandler(leftField);
				yTexts[i].TabIndex = tabIndex++;
				// Text und Label des ersten Rohrpunktes zi
				zLabels[i].Location = new Point(hObenX + 212 + 8, vObenY + 24 * i);
				zLabels[i].Size = new Size(16, 16);
				zLabels[i].Text = "Z:";
				zLabels[i].TextAlign = ContentAlignment.MiddleCenter;
				zTexts[i].Location = new Point(hObenX + 236, vObenY + 24 * i);
				zTexts[i].Size = new Size(72, 20);
				zTexts[i].Text = "";
				zTexts[i].Name = (3 * i + 3).ToString();
				zTexts[i].KeyDown += new KeyEventHandler(this.OnKeyDown);
				zTexts[i].TextChanged += new EventHandler(leftField);
				zTexts[i].TabIndex = tabIndex++;
			}// Ende Init erster Punkt

			foreach (Label l in nLabels) Controls.Add(l);
			foreach (Label l in xLabels) Controls.Add(l);
			foreach (TextBox t in xTexts) Controls.Add(t);
			foreach (Label l in yLabels) Controls.Add(l);
			foreach (TextBox t in yTexts) Controls.Add(t);
			foreach (Label l in zLabels) Controls.Add(l);
			foreach (TextBox t in zTexts) Controls.Add(t);

			if (n > 2)
			{
				for (int i = 0; i < (n - 2); i++)
				{ // Label und Text für Winkel und Rückform
					// Angle fields are placed 12 px lower than the row of point i+1, so entry i
					// sits half a row below the point whose angle it shows.
					gLabels[i].Location = new Point(hObenX + 308, vObenY + 36 + i * 24);
					gLabels[i].Size = new Size(12, 16);
					gLabels[i].Text = "|\\";
					gLabels[i].TextAlign = ContentAlignment.MiddleCenter;
					wTexts[i].Location = new Point(hObenX + 320, vObenY + 36 + i * 24);
					wTexts[i].BorderStyle = BorderStyle.FixedSingle;
					wTexts[i].BackColor = SystemColors.HighlightText;
					// Read-only outputs, disabled and skipped by Tab. computeNewAngle writes them,
					// and "-" marks an angle that could not be computed.
					wTexts[i].Enabled = false;
					wTexts[i].TabStop = false;
					wTexts[i].TextAlign = HorizontalAlignment.Center;
					wTexts[i].Size = new Size(48, 20);
					wTexts[i].Text = "-";
					wTexts[i].KeyDown += new KeyEventHandler(this.OnKeyDown);
					dTexts[i].Location = new Point(hObenX + 376, vObenY + 36 + i * 24); ;
					dTexts[i].BorderStyle = BorderStyle.FixedSingle;
					dTexts[i].BackColor = SystemColors.HighlightText;
					dTexts[i].Enabled = false;
					dTexts[i].TabStop = false;
					dTexts[i].TextAlign = HorizontalAlignment.Center;
					dTexts[i].Size = new Size(48, 20);
					dTexts[i].Text = "-";
					dTexts[i].KeyDown += new KeyEventHandler(this.OnKeyDown);
				}
				winkelLabel.Location = new Point(hObenX + 320, vObenY + 18);
				winkelLabel.Size = new Size(48, 16);
				winkelLabel.Text = "Winkel:";
				winkelLabel.TextAlign = ContentAlignment.BottomLeft;
				diffLabel.Location = new Point(hObenX + 358, vObenY - 6);
				diffLabel.Size = new Size(78, 40);
				diffLabel.Text = "Rück-\nverformung:";
				diffLabel.TextAlign = ContentAlignment.BottomCenter;
				foreach (Label l in gLabels) Controls.Add(l);
				foreach (TextBox t in wTexts) Controls.Add(t);
				foreach (TextBox t in dTexts) Controls.Add(t);
				Controls.Add(diffLabel);
				Controls.Add(winkelLabel);
			}
			// Springt zum Namen des Datensatzes
			textBox1.KeyDown += new KeyEventHandler(this.OnKeyDown);
			textBox1.Name = "0";
			textBox1.TabIndex = 0;
			textBox1.Focus();
			// Überschrift
			label6.Text = "Schritt " + nSchritt + ": Daten für Rohr Nummer " + (nRohr + 1) + " eingeben.";
			// Buttons
			button2.TabIndex = tabIndex++;
			button1.TabIndex = tabIndex++;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(NewSampleInput3));
			this.label6 = new System.Windows.Forms.Label();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.label1 = new System.Windows.Forms.Label();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.label11 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label6
			// 
			this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label6.Location = new System.Drawing.Point(8, 8);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(320, 24);
			this.label6.TabIndex = 12;
			// 
			// button1
			// 
			this.button1.Image = ((System.Drawing.Image)(resources.GetObject("button1.Image")));
			this.button1.Location = new System.Drawing.Point(8, 256);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(56, 40);
			this.button1.TabIndex = 13;
			this.toolTip1.SetToolTip(this.button1, "Zurück (vorheriger Schritt)");
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button2
			// 
			this.button2.Image = ((System.Drawing.Image)(resources.GetObject("button2.Image")));
			this.button2.Location = new System.Drawing.Point(72, 256);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(56, 40);
			this.button2.TabIndex = 14;
			this.toolTip1.SetToolTip(this.button2, "Weiter (nächster Schritt)");
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 40);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(256, 24);
			this.label1.TabIndex = 16;
			this.label1.Text = "Geben Sie eine Bezeichnung für die Messung ein:";
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(16, 64);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(224, 20);
			this.textBox1.TabIndex = 0;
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
			this.label2.Text = "Geben Sie nun die Messwerte an. Die Genauigkeit darf maximal 8 Stellen betragen, davo" +
				"n 3 Nachkommastellen. ( Beispiel:      X: 12345,678  /  Y: -12345.678  /  Z: -10,0" +
				"03 )";
			// 
			// NewSampleInput3
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(352, 301);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.label2,
																		  this.label11,
																		  this.textBox1,
																		  this.label1,
																		  this.button2,
																		  this.button1,
																		  this.label6});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NewSampleInput3";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Neuer Eintrag in die Datenbank";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Enter moves down the same column and Shift+Enter moves up. From the name box Enter goes
		/// to the first X, and Shift+Enter from the first row returns to the name box. For example,
		/// the y box of row 1 (name 5) moves to yTexts[(5+2)/3] = yTexts[2].
		/// </summary>
		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				int t = System.Convert.ToInt32(((TextBox)sender).Name);
				if (!e.Shift)	// vorwärts
				{
					if (t == 0)
					{ // Name
						xTexts[0].Focus();
						return;
					}
					// The last row's x box is named 3n-2, so Enter in any field of the last row
					// lands on the Next button.
					if (t < 3 * nVal - 2)
					{
						if (t % 3 == 1) xTexts[(t + 2) / 3].Focus();
						if (t % 3 == 2) yTexts[((t + 2) / 3)].Focus();
						if (t % 3 == 0)
						{
							zTexts[((t + 2) / 3)].Focus();
							return;
						}
					}
					else
					{
						button2.Focus();
						return;
					}
				}
				else
				{		// rückwärts
					// t - 3 > 0 excludes the first row (names 1 to 3). (t-4)/3 then gives the
					// previous row for each column, for example t = 9 gives (9-4)/3 = 1.
					if (t - 3 > 0)
					{
						if (t % 3 == 1) xTexts[(t - 4) / 3].Focus();
						if (t % 3 == 2) yTexts[(t - 4) / 3].Focus();
						if (t % 3 == 0)
						{
							zTexts[(t - 4) / 3].Focus();
							return;
						}
					}
					else textBox1.Focus();
				}
			}
		}	// OnKeyDown

		/// <summary>
		/// Each coordinate is tried as German first and English second. Text neither culture
		/// accepts, including an empty box, yields -999999 for that coordinate.
		/// </summary>
		public xyz getPoint(int wich)
		{
			double x, y, z;
			xyz result = new xyz();
			if (!(double.TryParse(this.xTexts[wich].Text, ns, german, out x) || double.TryParse(this.xTexts[wich].Text, ns, english, out x)))
			{
				x = -999999;
			}
			if (!(double.TryParse(this.yTexts[wich].Text, ns, german, out y) || double.TryParse(this.yTexts[wich].Text, ns, english, out y)))
			{
				y = -999999;
			}
			if (!(double.TryParse(this.zTexts[wich].Text, ns, german, out z) || double.TryParse(this.zTexts[wich].Text, ns, english, out z)))
			{
				z = -999999;
			}
			result.x = x;
			result.y = y;
			result.z = z;
			return result;
		}	// getPoint

		/// <summary>
		/// Firing leftField for every row's x box recomputes every inner angle, since each inner
		/// point is a neighbour of some row.
		/// </summary>
		public void computeAngles()
		{
			for (int i = 0; i < nVal; i++)
			{
				leftField(xTexts[i], new System.EventArgs());
			}
		}	// computeAngles

		/// <summary>
		/// The angle at point j depends on rows j-1, j and j+1, so an edit in row i recomputes the
		/// angles at i-1, i and i+1, and each guard keeps the middle row between 1 and n-2. For n =
		/// 5 and the z box of row 3 (t = 12): t &gt; 6 computes row 2, 12+2 &lt; 15 computes row 3,
		/// and 12+5 &lt; 15 fails because row 4 is the last point.
		/// </summary>
		private void leftField(object sender, System.EventArgs e)
		{
			int t = System.Convert.ToInt32(((TextBox)sender).Name);
			if (t > 6)
			{
				computeNewAngle((t - 4) / 3);
			}
			if (t > 3 && (t + 2) < 3 * nVal)
			{
				computeNewAngle((t - 1) / 3);
			}
			if ((t + 5) < 3 * nVal)
			{
				computeNewAngle((t + 2) / 3);
			}
		}	// leftField

		/// <summary>
		/// Empty or unparsable coordinates count as 0 here. The results go to index row-1 of wTexts
		/// and dTexts.
		/// </summary>
		private	void computeNewAngle(int row)
		{
			// row ist der "Träger" des Winkels also der Punkt der Mittelpunkt beider
			// Schenkel ist
			double x0, x1, x2, y0, y1, y2, z0, z1, z2, abstand, abstand2, skalar, angle;
			// rows for newAngle
			if (!(double.TryParse(this.xTexts[row - 1].Text, ns, german, out x0) || double.TryParse(this.xTexts[row - 1].Text, ns, english, out x0)))
			{
				x0 = 0;
			}
			if (!(double.TryParse(this.yTexts[row - 1].Text, ns, german, out y0) || double.TryParse(this.yTexts[row - 1].Text, ns, english, out y0)))
			{
				y0 = 0;
			}
			if (!(double.TryParse(this.zTexts[row - 1].Text, ns, german, out z0) || double.TryParse(this.zTexts[row - 1].Text, ns, english, out z0)))
			{
				z0 = 0;
			}
			if (!(double.TryParse(this.xTexts[row].Text, ns, german, out x1) || double.TryParse(this.xTexts[row].Text, ns, english, out x1)))
			{
				x1 = 0;
			}
			if (!(double.TryParse(this.yTexts[row].Text, ns, german, out y1) || double.TryParse(this.yTexts[row].Text, ns, english, out y1)))
			{
				y1 = 0;
			}
			if (!(double.TryParse(this.zTexts[row].Text, ns, german, out z1) || double.TryParse(this.zTexts[row].Text, ns, english, out z1)))
			{
				z1 = 0;
			}
			if (!(double.TryParse(this.xTexts[row + 1].Text, ns, german, out x2) || double.TryParse(this.xTexts[row + 1].Text, ns, english, out x2)))
			{
				x2 = 0;
			}
			if (!(double.TryParse(this.yTexts[row + 1].Text, ns, german, out y2) || double.TryParse(this.yTexts[row + 1].Text, ns, english, out y2)))
			{
				y2 = 0;
			}
			if (!(double.TryParse(this.zTexts[row + 1].Text, ns, german, out z2) || double.TryParse(this.zTexts[row + 1].Text, ns, english, out z2)))
			{
				z2 = 0;
			}
			// Shifting both neighbours turns them into vectors pointing from the middle point.
			x0 = x0 - x1;
			y0 = y0 - y1;
			z0 = z0 - z1;
			x2 = x2 - x1;
			y2 = y2 - y1;
			z2 = z2 - z1;
			abstand = System.Math.Sqrt(x0 * x0 + y0 * y0 + z0 * z0);
			// A neighbour that coincides with the middle point has no direction, so both outputs
			// show "-" instead of dividing by zero.
			if (abstand == 0)
			{
				this.wTexts[row - 1].Text = "-";
				this.dTexts[row - 1].Text = "-";
				return;
			}
			abstand2 = System.Math.Sqrt(x2 * x2 + y2 * y2 + z2 * z2);
			if (abstand2 == 0)
			{
				this.wTexts[row - 1].Text = "-";
				this.dTexts[row - 1].Text = "-";
				return;
			}
			skalar = (x0 * x2 + y0 * y2 + z0 * z2) / (abstand * abstand2);
			// Rounding can push the cosine slightly past ±1, where Math.Acos returns NaN.
			if (skalar < -1.0)
			{
				skalar = -1.0;
			}
			else if (skalar > 1)
			{
				skalar = 1;
			}
			// The bend angle is 180° minus the angle between the legs, so a straight line gives
			// 0°. Points (0,0,0), (1,0,0) and (1,1,0) give legs (-1,0,0) and (0,1,0), cosine 0,
			// acos 90° and a bend of 90°.
			angle = 180 - (180 * System.Math.Acos((skalar)) / (System.Math.PI));
			// Formatted with the current culture's decimal separator; getAngle later parses this
			// text back.
			this.wTexts[row - 1].Text = string.Format("{0:##0.00}", angle) + "°";
			abstand = parent.data.getTargetAngle(row - 1);
			// The difference is target minus measured, and zero or positive values get an explicit
			// "+".
			x0 = abstand - angle;
			if (x0 >= 0)
			{
				this.dTexts[row - 1].Text = "+" + string.Format("{0:##0.00}", x0) + "°";
			}
			else
			{
				this.dTexts[row - 1].Text = string.Format("{0:##0.00}", x0) + "°";
			}
		}	// computeNewAngle

		private bool existsAngle(int index)
		{
			if (dTexts[index].Text != "-") return true;
			else return false;	// Winkel negativ oder nicht definiert
		}	// existAngle

		/// <summary>
		/// Strips the degree sign and parses the difference back, German first and then English.
		/// "-" or text neither culture accepts gives -1, so the result is the signed difference and
		/// not the bend angle.
		/// </summary>
		public double getAngle(int index)
		{
			if (dTexts[index].Text != "-")
			{
				string s = string.Copy(dTexts[index].Text);
				s = s.Replace('°', ' ');
				double result;
				// TextFeldInhalt in Gleitkommazahl umwandeln ... und kann es sein, dass da im Land was schief lief? ;-)
				if (!(double.TryParse(s, NumberStyles.Float,
					Constants.german, out result) || double.TryParse(s, NumberStyles.Float,
					Constants.english, out result)))
				{
					result = -1;
				}
				return result;	// Winkel korrekt
			}
			else return -1;		// Winkel negativ oder nicht definiert
		}	// getAngle

		/// <summary>
		/// Checks each of the n-2 differences in order and stops at the first problem. A missing
		/// angle is an error, a negative one needs confirmation in a warning, and the parent's
		/// testAngle must accept the value. With n &lt;= 2 it returns true at once.
		/// </summary>
		private bool testAngles()
		{
			for (int i = 0; i < (nVal - 2); i++)
			{
				if (!existsAngle(i))
				{
					new ErrorDialog("Rückform-Winkel Nummer " + (1 + i) + " konnte nicht berechnet werden.").ShowDialog(this);
					return false;
				}
				else
				{
					double ds = getAngle(i);
					if (ds < 0)
					{
						if (new WarningDialog("negative Rückverformung", "Rückform-Winkel Nummer " + (1 + i) + " ist negativ! " +
							@"Negative Rückform-Winkel werden vom Programm intern auf den Wert Null gesetzt! ").ShowDialog(this) != DialogResult.OK)
						{
							return false;
						}
					}
					if (!parent.testAngle(ds, i))
					{
						new ErrorDialog("Rückform-Winkel Nummer " + (1 + i) + " liegt zu weit außerhalb des Bereiches, in dem Rückform-Winkel erwartet werden.").ShowDialog(this);
						return false;
					}
				}
			}
			return true;
		}	// testAngles

		/// <summary>
		/// Only a passing check hands this form and the pipe index to the parent and moves on. The
		/// parent takes this form's Location so the next step appears in the same place.
		/// </summary>
		private void button2_Click(object sender, System.EventArgs e)
		{	// geht zur nächsten Eingabemaske oder in die Datenbank
			if (testAngles())
			{
				parent.Location = this.Location;
				parent.lastWindow = this;
				parent.receiveInput3(nRohr, this);
				parent.nextNewSampleInput();
			}
		}	// button2_Click

		/// <summary>
		/// Going back skips testAngles, so incomplete or out-of-range entries still reach
		/// receiveInput3.
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
		{
			parent.Location = this.Location;
			parent.lastWindow = this;
			parent.receiveInput3(nRohr, this);
			parent.prevNewSampleInput();
		}	// button1_Click

	}
}
