/*
 * Shows curves, points and an interval on a DiagramCanvas for one curve type picked in a
 * drop-down. The constructor copies the display settings from ProgramConfiguration onto the
 * canvas, then selects the preferred curve type, which runs the selection handler and asks the
 * owning BendManagerFile to refresh this diagram. Curve and interval data come in through
 * setCurveData and setIntervalData, which pass them straight to the canvas. Interval changes made
 * on the canvas are raised again as this form's IntervalChanged, and closing the form is reported
 * to the file.
 */
namespace BendManager.Forms
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	using BendLibrary.Config;
	using BendLibrary.Controls;
	using BendLibrary.Data;
	using BendLibrary.Events;
	using BendManager.App;

	/// <summary>
	/// Zeigt die Kurven, Punkte und das Intervall der angekreuzten Chargen für den gewählten Kurventyp.
	/// </summary>
	public class DataDiagram : Form
	{
		/// <summary>
		/// Owning file object; it gets this form as sender when the diagram needs new data and when
		/// the form closes.
		/// </summary>
		private BendManagerFile file_;

		public event IntervalEventHandler IntervalChanged;

		public BendLibrary.Controls.DiagramCanvas diagramCanvas;
		public System.Windows.Forms.ComboBox comboBoxCurveType;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label1;

		public DataDiagram(BendManagerFile file)
		{
			file_ = file;
			InitializeComponent();

			diagramCanvas.drawNumberScale = ProgramConfiguration.drawNumberScale;
			diagramCanvas.drawPoints = ProgramConfiguration.drawPoints;
			diagramCanvas.drawGrid = ProgramConfiguration.drawGrid;
			diagramCanvas.drawLegend = ProgramConfiguration.drawLegend;
			diagramCanvas.drawInterval = ProgramConfiguration.drawInterval;
			diagramCanvas.gridFactorX = ProgramConfiguration.gridFactorX;
			diagramCanvas.gridFactorY = ProgramConfiguration.gridFactorY;
			diagramCanvas.gridModeX = ProgramConfiguration.gridModeX;
			diagramCanvas.gridModeY = ProgramConfiguration.gridModeY;
			diagramCanvas.gridExponentX = ProgramConfiguration.gridExponentX;
			diagramCanvas.gridExponentY = ProgramConfiguration.gridExponentY;
			diagramCanvas.fixedScaleHorizontal = ProgramConfiguration.fixedScaleHorizontal;
			diagramCanvas.variableScaleHorizontal = ProgramConfiguration.variableScaleHorizontal;
			diagramCanvas.fixedScaleVertical = ProgramConfiguration.fixedScaleVertical;
			diagramCanvas.variableScaleVertical = ProgramConfiguration.variableScaleVertical;
			diagramCanvas.beginVerticalAt = ProgramConfiguration.beginVerticalAt;
			diagramCanvas.endVerticalAt = ProgramConfiguration.endVerticalAt;
			diagramCanvas.beginHorizontalAt = ProgramConfiguration.beginHorizontalAt;
			diagramCanvas.endHorizontalAt = ProgramConfiguration.endHorizontalAt;
			diagramCanvas.fixedPixelsVertical = ProgramConfiguration.fixedPixelsVertical;
			diagramCanvas.fixedPixelsHorizontal = ProgramConfiguration.fixedPixelsHorizontal;
			diagramCanvas.showCurve1 = ProgramConfiguration.showCurve1;
			diagramCanvas.showCurve2 = ProgramConfiguration.showCurve2;
			diagramCanvas.showCurve3 = ProgramConfiguration.showCurve3;
			diagramCanvas.setNumberScaleSize(30);
			diagramCanvas.scaleChanged();

			// The configured type 1..3 maps to index 0..2 of the three combo box items. It is set
			// last, so the handler this raises finds the canvas already configured and file_
			// already assigned.
			comboBoxCurveType.SelectedIndex = ProgramConfiguration.preferredCurveType - 1;
		}

		/// <summary>
		/// der gewählte Kurventyp 1, 2 oder 3
		/// </summary>
		public int getSelectedCurveType()
		{
			// Maps index 0..2 back to type 1..3, for example index 1 gives type 2.
			return comboBoxCurveType.SelectedIndex + 1;
		}

		public void setCurveData(CurveParameters[] parameters, double[,,] points, string[] names)
		{
			diagramCanvas.setCurveData(parameters, points, names);
		}

		public void setIntervalData(double leftIntervalBorder, double rightIntervalBorder)
		{
			diagramCanvas.setIntervalData(leftIntervalBorder, rightIntervalBorder);
		}

		/// <summary>
		/// With the third item selected, index 2 gives 1 &lt;&lt; 2 = 4, so only that curve's bit
		/// is set.
		/// </summary>
		private void comboBoxCurveType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Bits wie Constants.CURVE_1, CURVE_2, CURVE_3
			diagramCanvas.showCurveNumber = 1 << comboBoxCurveType.SelectedIndex;
			// The refresh request comes after showCurveNumber is set and passes this form as
			// sender.
			file_.updateDataDiagram(this, e);
		}

		private void diagramCanvas_IntervalChanged(object sender, IntervalEventArgs e)
		{
			// Without subscribers the event is skipped. Otherwise the canvas's arguments are
			// passed on unchanged, with this form as sender.
			if(IntervalChanged != null)
			{
				IntervalChanged(this, e);
			}
		}

		private void DataDiagram_Closed(object sender, System.EventArgs e)
		{
			file_.DialogClosing(this, e);
		}

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// The combo box is a DropDownList, so only the three listed types can be chosen. The
		/// canvas and combo box events are wired here.
		/// </summary>
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.comboBoxCurveType = new System.Windows.Forms.ComboBox();
			this.diagramCanvas = new BendLibrary.Controls.DiagramCanvas();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.comboBoxCurveType);
			this.panel1.Controls.Add(this.label1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(560, 28);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(4, 6);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(72, 16);
			this.label1.Text = "Kurventyp:";
			// 
			// comboBoxCurveType
			// 
			this.comboBoxCurveType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxCurveType.Items.AddRange(new object[] {
																   "1: c * phi^n + d",
																   "2: c * phi^n",
																   "3: c * phi + d"});
			this.comboBoxCurveType.Location = new System.Drawing.Point(80, 3);
			this.comboBoxCurveType.Name = "comboBoxCurveType";
			this.comboBoxCurveType.Size = new System.Drawing.Size(160, 21);
			this.comboBoxCurveType.TabIndex = 0;
			this.comboBoxCurveType.SelectedIndexChanged += new System.EventHandler(this.comboBoxCurveType_SelectedIndexChanged);
			// 
			// diagramCanvas
			// 
			this.diagramCanvas.BackColor = System.Drawing.Color.White;
			this.diagramCanvas.Dock = System.Windows.Forms.DockStyle.Fill;
			this.diagramCanvas.Name = "diagramCanvas";
			this.diagramCanvas.TabIndex = 1;
			this.diagramCanvas.IntervalChanged += new BendLibrary.Events.IntervalEventHandler(this.diagramCanvas_IntervalChanged);
			// 
			// DataDiagram
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(560, 420);
			this.Controls.Add(this.diagramCanvas);
			this.Controls.Add(this.panel1);
			this.Name = "DataDiagram";
			this.Text = "DataDiagram";
			this.Closed += new System.EventHandler(this.DataDiagram_Closed);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
