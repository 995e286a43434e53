using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Collections;

using BendLibrary.Dialogs;
using BendLibrary.Config;
using BendLibrary.Events;
using BendLibrary.Data;

namespace BendLibrary.Controls
{
	/// <summary>
	/// Zusammenfassung für DiagramCanvas.
	/// </summary>
	public class DiagramCanvas : System.Windows.Forms.Control
	{
		#region public members

		#region events

		private IntervalEventHandler m_IntervalChanged;
		public event IntervalEventHandler IntervalChanged
		{
			add
			{
				m_IntervalChanged = (IntervalEventHandler) Delegate.Combine( m_IntervalChanged, value );
			}
			remove
			{
				m_IntervalChanged = (IntervalEventHandler) Delegate.Remove( m_IntervalChanged, value );
			}
		}
		#endregion

		public bool drawNumberScale;
		public bool drawPoints;
		public bool drawGrid;
		public bool drawLegend;
		public bool drawInterval;

		public double gridFactorX;
		public double gridFactorY;
		public int gridModeX;
		public int gridModeY;
		public double gridExponentX;
		public double gridExponentY;

		// bools wich control the behaviour of the diagram
		public bool fixedScaleHorizontal;	// if fixedScaleHorizontal is true then the horizontal pixel density is fixed
		public bool variableScaleHorizontal;	// variable scaling
		public bool fixedScaleVertical;		// if True then the vertical pixel density is fixed
		public bool variableScaleVertical;	// variable scaling

		// double wich hold informations about the range of the curve:
		// beginVertical/beginHorizontal is the lower limit of the displayed range
		// endVertical/endHorizontal is the upper limit of the displayed range
		public double beginVerticalAt;
		public double endVerticalAt;
		public double beginHorizontalAt;
		public double endHorizontalAt;

		// pixels per degree (if fixed is true)
		public int fixedPixelsVertical;
		public int fixedPixelsHorizontal;

		// describes which curve is shown
		public bool showCurve1;
		public bool showCurve2;
		public bool showCurve3;
		public int showCurveNumber; // 2^0 -> show Curve1, 2^1 -> show Curve2, 2^2 -> show Curve3

		#endregion

		#region private members

		private System.ComponentModel.Container components = null;

		private Point relativePosition_; 		// relative offset of the diagram within the canvas

		private CurveParameters[] curveParams;	// stores the curve parameter combinations
		private double[,,] curvePoints;			// stores the measurepoints		
		private string[] curveNames;			// store the names associated with the curves

		private int numberScaleSize;			// size of the scale axes

		private	double scaleFactorX;
		private int scaleModeX;
		private double scaleExponentX;
		private int scaleDigitsX;			
			
		private double scaleFactorY;
		private int scaleModeY;
		private double scaleExponentY;
		private int scaleDigitsY;

		private double leftIntervalBorder;
		private double rightIntervalBorder;
		
		private bool draggingLeftBorder;	// these bools used to allow the used to
		private bool draggingRightBorder;	// drag the borders with the mouse

		private Rectangle leftBorderRect;	// used to select the left border for dragging
		private Rectangle rightBorderRect;	// same as above for the right border

		private Rectangle leftMarkRect;
		private Rectangle rightMarkRect;

		private GraphicsPath leftMarkPath;	// visualisation of the left mark
		private GraphicsPath rightMarkPath;// same for right mark

		private Matrix innerCanvas;
		private Point[] mousePoint;

		#endregion

		#region public functions

		public void setCurveData( CurveParameters[] parameters, double[,,] points, string[] names )
		{
			// The arrays are stored by reference; later changes by the caller appear on the next
			// paint.
			curveParams = parameters;
			curveNames = names;
			curvePoints = points;
			Invalidate();
		}

		public void setIntervalData( double leftIntervalBorder, double rightIntervalBorder )
		{
			this.leftIntervalBorder = leftIntervalBorder;
			this.rightIntervalBorder = rightIntervalBorder;
			Invalidate();
		}

		#endregion

		#region private functions

		/// <summary>
		/// draws the number-scale (x and y) above and bezide the chart - if showNumberScale = true
		/// NOTE: this function will evetually not work correctly when the scales are not fix!
		/// </summary>
		/// <param name="g">the graphics handled</param>
		private void drawTheNumberScale( Graphics g )
		{
			Color backColor = this.BackColor;
			SolidBrush backBrush = new SolidBrush(backColor);
			
			// draw background
			g.FillRectangle(backBrush,  0, 0, 
													   numberScaleSize-1, 
													   this.ClientSize.Height-1 );
			g.FillRectangle(backBrush, 0, 0, 
													   this.ClientSize.Width-1, 
													   numberScaleSize-1 );
			backBrush.Dispose();
			
			// draw borders
			g.DrawRectangle(Pens.Gray,0, 0, numberScaleSize-1, this.ClientSize.Height-1);
			g.DrawRectangle(Pens.Gray,0, 0, this.ClientSize.Width-1, numberScaleSize-1);
			
			// draw scale
			Font font = new Font(FontFamily.GenericSansSerif,10.0f, GraphicsUnit.Pixel );
			int fontHeight = font.Height;


			// Y is flipped for the chart, so text would appear upside down; flipping again makes
			// it upright. In text coordinates y is negated, so -fontHeight lies below the chart
			// baseline.
			g.ScaleTransform(1.0f, -1.0f, MatrixOrder.Prepend);	// text is to be drawn in the wrong direction
																// so flip it again!

			int i = 0;
			double startPhi = 0;
			double endPhi = 0;

			// draw x-scale
			for(i = 0; i < (this.ClientSize.Width-1-numberScaleSize); i++)
			{
				endPhi = xToPhi(i+1);
				startPhi = xToPhi(i);

				// True when a multiple of the step lies in (startPhi, endPhi], so each multiple
				// gets a label exactly once. Example: step 10, 9.8°→10.1° gives ceilings 1 and 2,
				// and the label is 10°.
				if( Math.Ceiling(endPhi/this.scaleFactorX) > Math.Ceiling(startPhi/this.scaleFactorX) )
				{
					startPhi = this.scaleFactorX * Math.Ceiling( startPhi / this.scaleFactorX );
					g.DrawString( startPhi.ToString() + "°", font, Brushes.Black, i+numberScaleSize, -fontHeight );
					g.DrawLine(Pens.Red, i+numberScaleSize, -numberScaleSize+1, i+numberScaleSize, -numberScaleSize+5);
				}
			}
			
			// After the rotation, the first text coordinate runs upward along the chart's y axis.
			// i+numberScaleSize therefore places a label at chart row i, and the second coordinate
			// lands at the right edge of the left band.
			g.RotateTransform( -90.0f );	// now draw the text of the y-scale

			// draw y-scale
			for(i = 0; i < this.ClientSize.Height-1-numberScaleSize; i++)
			{
				endPhi = yToAlpha(i+1);
				startPhi = yToAlpha(i);

				if( Math.Ceiling(endPhi/this.scaleFactorY) > Math.Ceiling(startPhi/this.scaleFactorY) )
				{
					startPhi = this.scaleFactorY * Math.Ceiling( startPhi / this.scaleFactorY );
					g.DrawString( startPhi.ToString() + "°", font, Brushes.Black, i+numberScaleSize, 0 );
					g.DrawLine(Pens.Red, i+numberScaleSize, numberScaleSize-1, i+numberScaleSize, numberScaleSize-5);
				}
			}

			// Undo the steps in reverse order so the caller's transform is unchanged.
			g.RotateTransform( 90.0f );		// now restore
			g.ScaleTransform(1.0f, -1.0f, MatrixOrder.Prepend);  // the old orientation of the text
			font.Dispose();
		}


		public void drawTheIntervalMarks( Graphics g )
		{
			
			// draw left mark
			int leftPixX = this.phiToX(this.leftIntervalBorder);
			g.TranslateTransform( Convert.ToSingle(leftPixX), 0.0f, MatrixOrder.Append );
			g.FillPath(Brushes.Black, this.leftMarkPath);
			g.DrawPath(Pens.Black, this.leftMarkPath);
			g.TranslateTransform( -Convert.ToSingle(leftPixX), 0.0f, MatrixOrder.Append );
			
			// draw right mark
			int pixX = this.phiToX(this.rightIntervalBorder);
			g.TranslateTransform( Convert.ToSingle(pixX), 0.0f, MatrixOrder.Append );
			g.FillPath(Brushes.Black, this.rightMarkPath);
			g.DrawPath(Pens.Black, this.rightMarkPath);
			g.TranslateTransform( -Convert.ToSingle(pixX), 0.0f, MatrixOrder.Append );

			// The marks lie at negative y, inside the scale band below the chart. The right
			// triangle reaches 6 px to the left, so its rectangle starts at pixX-6.
			this.leftMarkRect.X = leftPixX-1;
			this.leftMarkRect.Y = -this.leftMarkRect.Size.Height;
			this.rightMarkRect.X = pixX-6;
			this.rightMarkRect.Y = -this.leftMarkRect.Size.Height;

		}

		/// <summary>
		/// draws the grid.
		/// </summary>
		/// <param name="g">Graphics context to paint on.</param>
		private void drawTheGrid( Graphics g )
		{
			Pen normalPen = new Pen(Color.LightGray);
			normalPen.DashStyle = DashStyle.Dash;
			Pen tenthPen = new Pen(Color.LightGray);
			tenthPen.DashStyle = DashStyle.Solid;

			int i = 0;
			double startPhi = 0;
			double endPhi = 0;
			int lineLength = this.ClientSize.Height-(this.numberScaleSize+1);

			// draw vertical lines.
			for(i = 0; i < (this.ClientSize.Width-1-numberScaleSize); i++)
			{
				endPhi = xToPhi(i+1);
				startPhi = xToPhi(i);

				if( Math.Ceiling(endPhi/this.gridFactorX) > Math.Ceiling(startPhi/this.gridFactorX) )
				{
					// The same crossing test with ten times the grid step picks every tenth line
					// for the solid pen.
					if( Math.Ceiling(endPhi/(this.gridFactorX*10.0)) > 
						Math.Ceiling(startPhi/(this.gridFactorX*10.0)))
					{
						g.DrawLine(tenthPen, i, 0, i, lineLength );
					} else {
						g.DrawLine(normalPen, i, 0, i, lineLength );
					}
				}
			}

			lineLength = this.ClientSize.Width-(this.numberScaleSize+1);

			// draw horizontal lines.
			for(i = 0; i < this.ClientSize.Height-1-numberScaleSize; i++)
			{
				endPhi = yToAlpha(i+1);
				startPhi = yToAlpha(i);

				if( Math.Ceiling(endPhi/this.gridFactorY) > Math.Ceiling(startPhi/this.gridFactorY) )
				{
					if( Math.Ceiling(endPhi/(this.gridFactorY*10.0)) > 
						Math.Ceiling(startPhi/(this.gridFactorY*10.0)))
					{
						g.DrawLine(tenthPen, 0, i, lineLength, i);
					} else {
						g.DrawLine(normalPen, 0, i, lineLength, i);
					}
				}
			}
			normalPen.Dispose();
			tenthPen.Dispose();
		}

		/// <summary>
		/// draws the curves.
		/// </summary>
		/// <param name="g">Graphics context to paint on.</param>
		private void drawTheChart( Graphics g )
		{
			int accuracy = 1; // don't draw curves too small

			int numCurves = 0;

			if( curveParams != null )
			{
				numCurves = curveParams.Length;
				
				// Colors are added before drawing so that every curve index has its own entry in
				// colorList.
				int remains = numCurves - ProgramConfiguration.colorList.Count;
				
				if( remains > 0 )
				{
					ProgramConfiguration.needMoreColors( remains );
				}
				
				// Each bit of showCurveNumber enables one curve family independently.
				if( (showCurveNumber & Constants.CURVE_1) == Constants.CURVE_1 )
				{
					drawCurves( g, accuracy, 
								new curve( this.curve1 ), 
								new testfunction( this.testCurve1ForLegality ) );
				}

				if( (showCurveNumber & Constants.CURVE_2) == Constants.CURVE_2 )
				{
					drawCurves( g, accuracy, 
								new curve( this.curve2 ), 
								new testfunction( this.testCurve2ForLegality ) );
				}

				if( (showCurveNumber & Constants.CURVE_3) == Constants.CURVE_3 )
				{
					drawCurves( g, accuracy, 
								new curve( this.curve3 ), 
								new testfunction( this.testCurve3ForLegality ) );
				}
			}
		}

		private void drawCurves( Graphics g, int accuracy, 
									 curve func, testfunction test )
		{
			int x0; int x1;
			int y0; int y1;

			double conv; // used for conversion of phi to alpha
			
			Pen color = null;

			IEnumerator colors = ProgramConfiguration.colorList.GetEnumerator();
				
			for( int i = 0; i < curveParams.Length; i++ )
			{
				// The color enumerator advances once per curve even when the curve is skipped, so
				// curve i keeps color i in the chart, the points and the legend. If colors run
				// out, the last pen is reused.
				if( colors.MoveNext() )
				{
					if( color != null ) color.Dispose();
					color = new Pen( (Color) colors.Current );
				}
				
				if( test( curveParams[i] ) == true )
				{
					x0 = 0;
					func( i, xToPhi(x0), out conv );
					alphaToY( conv, out y0 );
					
					// Runs at least once and steps accuracy pixels from x = 0 to the right edge of
					// the chart. Each curve is drawn as a polyline of straight segments.
					do {
						x1 = x0 + accuracy;
						func( i, xToPhi(x1), out conv );
						alphaToY( conv, out y1 );
						g.DrawLine( color, x0, y0, x1, y1 );
						
						x0 = x1;
						y0 = y1;
						
					} while( x1 < this.ClientSize.Width-1-numberScaleSize );
				}
			}			
			if( color != null ) color.Dispose();
		}

		private bool testCurve1ForLegality( CurveParameters candidate )
		{
			// A parameter equal to -1e+19 excludes this curve for this parameter set.
			if( candidate.curve1c == -1e+19 )
			{
				return false;
			}

			if( candidate.curve1d == -1e+19 )
			{
				return false;
			}

			if( candidate.curve1n == -1e+19 )
			{
				return false;
			}

			return true;
		}
		
		private bool testCurve2ForLegality( CurveParameters candidate )
		{
			if( candidate.curve2c == -1e+19 )
			{
				return false;
			}
			
			if( candidate.curve2d == -1e+19 )
			{
				return false;
			}
			
			if( candidate.curve2n == -1e+19 )
			{
				return false;
			}			
			
			return true;
		}
		
		private bool testCurve3ForLegality( CurveParameters candidate )
		{
			if( candidate.curve3c == -1e+19 )
			{
				return false;
			}
			
			if( candidate.curve3d == -1e+19 )
			{
				return false;
			}
			
			if( candidate.curve3n == -1e+19 )
			{
				return false;
			}			
			
			return true;
		}
		
		private void curve1( int wich, double phi, out double alpha )
		{
			// Math.Pow returns NaN for a negative phi with a non-integer exponent.
			alpha = curveParams[wich].curve1c * Math.Pow(phi, curveParams[wich].curve1n) + curveParams[wich].curve1d;
		}

		private void curve2( int wich, double phi, out double alpha )
		{
			alpha = curveParams[wich].curve2c * Math.Pow( phi, curveParams[wich].curve2n );
		}

		private void curve3( int wich, double phi, out double alpha )
		{
			alpha = curveParams[wich].curve3c * phi + curveParams[wich].curve3d;
		}

		private void drawThePoints( Graphics g )
		{
			if( curvePoints != null )
			{
				IEnumerator colors = ProgramConfiguration.colorList.GetEnumerator();
				Pen color = null;

				for( int i = 0; i < curvePoints.GetLength(0); i++ ) // new curve
				{
					if( colors.MoveNext() )
					{
						if( color != null ) color.Dispose();
						color = new Pen( (Color) colors.Current );
					}
					
					// draw upper and lower lines
					for( int j = 0; j < curvePoints.GetLength(1); j++ ) // points in curve
					{
						// Layout of the third index: 0 phi, 1 value, 2 and 3 the ends of the
						// vertical bar, 4 the validity flag.
						if( curvePoints[i, j, 4] != -1 ) // if valid -1 is invalid
						{
							int pixX = 0;
							this.phiToX( curvePoints[i, j, 0], out pixX );
							int pixY0 = 0;
							this.alphaToY( curvePoints[i, j, 1], out pixY0 );
							int pixY1 = 0;
							this.alphaToY( curvePoints[i, j, 2], out pixY1 );
							
							// The whiskers are solid and the connecting bars dotted. The pen is
							// reset to Solid before the crosses, which are drawn in a second pass
							// so they lie on top.
							color.DashStyle = DashStyle.Solid;
							g.DrawLine( color, pixX-2, pixY1, pixX+2, pixY1 );
							color.DashStyle = DashStyle.Dot;
							g.DrawLine( color, pixX, pixY0, pixX, pixY1 );
							
							this.alphaToY( curvePoints[i, j, 3], out pixY1 );
							color.DashStyle = DashStyle.Solid;
							g.DrawLine( color, pixX-2, pixY1, pixX+2, pixY1 );
							color.DashStyle = DashStyle.Dot;
							g.DrawLine( color, pixX, pixY1, pixX, pixY0 );
							
							color.DashStyle = DashStyle.Solid;
						}
					}

					// draw the points
					for( int j = 0; j < curvePoints.GetLength(1); j++ ) // points in curve
					{
						if( curvePoints[i, j, 4] != -1 ) // if valid -1 is invalid
						{

							int pixX = 0;
							this.phiToX( curvePoints[i, j, 0], out pixX );
							int pixY = 0;
							this.alphaToY( curvePoints[i, j, 1], out pixY );
							
							g.DrawLine( color, pixX-2, pixY-2, pixX+2, pixY+2 );
							g.DrawLine( color, pixX-2, pixY+2, pixX+2, pixY-2 );

						}
					}
					
				}
				if( color != null ) color.Dispose();
			}
		}

		private void drawTheLegend( Graphics g )
		{
			if( curveNames != null )
			{
				Font font = new Font(FontFamily.GenericSansSerif, 9.0f, GraphicsUnit.Pixel );
				Font hfont = new Font(FontFamily.GenericSansSerif, 9.0f, 
										FontStyle.Underline, GraphicsUnit.Pixel );// heading-font

				int fontHeight = font.Height;
				
				IEnumerator colors = ProgramConfiguration.colorList.GetEnumerator();
				Brush brush = null;

				// Moves the origin to the top of the chart area and flips y, so the text is
				// upright and rows grow downward from the top.
				g.TranslateTransform( 0.0f, this.ClientSize.Height-this.numberScaleSize, MatrixOrder.Prepend );
				g.ScaleTransform(1.0f, -1.0f, MatrixOrder.Append);
				g.DrawString( "Legende:", hfont, Brushes.Black, 2, 0 );

				for(int i = 0; i < curveNames.Length; i++)
				{
					if( colors.MoveNext() )
					{
						if( brush != null ) brush.Dispose();
						brush = new SolidBrush( (Color) colors.Current );
					}

					g.DrawString( curveNames[i], font, brush, 5, (i+1)*fontHeight );
				}
				
				// Inverse steps in the same prepend/append order. With M the previous transform,
				// T·M·S becomes M·S and then M·S·S = M, because the flip undoes itself.
				g.TranslateTransform( 0.0f, -(this.ClientSize.Height-this.numberScaleSize), MatrixOrder.Prepend );
				g.ScaleTransform(1.0f, -1.0f, MatrixOrder.Append);
				if( brush != null ) brush.Dispose();
				font.Dispose();
				hfont.Dispose();
			}
		}

		public void drawTheInterval( Graphics g )
		{
			Pen dottedPen = new Pen(Color.Black);
			dottedPen.DashStyle = DashStyle.Dot;
			Pen solidPen = new Pen(Color.Black);
			solidPen.DashStyle = DashStyle.Solid;

			int leftX;
			this.phiToX(this.leftIntervalBorder, out leftX);
			int rightX;
			this.phiToX(this.rightIntervalBorder, out rightX);
			int height = this.ClientSize.Height-(this.numberScaleSize+1);

			g.DrawLine(solidPen, leftX, 0, leftX, height);
			g.DrawLine(dottedPen, leftX+1, 0, leftX+1, height);

			g.DrawLine(solidPen, rightX, 0, rightX, height);
			g.DrawLine(dottedPen, rightX-1, 0, rightX-1, height);
			solidPen.Dispose();
			dottedPen.Dispose();

			// Hit rectangles are 5 px wide, centered on the line (x-2 to x+2). They are refreshed
			// only on paint, so hit tests use the last drawn position.
			this.leftBorderRect.X = leftX-2;
			this.leftBorderRect.Y = 0;
			this.leftBorderRect.Size = new Size(5, this.ClientSize.Height-(this.numberScaleSize+1) );

			this.rightBorderRect.X = rightX-2;
			this.rightBorderRect.Y = 0;
			this.rightBorderRect.Size = new Size(5, this.ClientSize.Height-(this.numberScaleSize+1) );
		}

		/// <summary>
		/// This function calculates the scaleFactor which determines the number of degrees which are represented by one pixel.
		/// </summary>
		/// <param name="minPixDist">the minimum distance of two measurepoints that should be displayed.</param>
		private void calculateScaleParametersX( double minPixDist )
		{
			double alog;
			double blog;
			
			double range = xToPhi(this.ClientSize.Width-numberScaleSize-1) - xToPhi(0);
			double ppd = this.ClientSize.Width - numberScaleSize;

			// range/ppd is degrees per pixel, so minPixDist*range/ppd is the degree span of
			// minPixDist pixels. alog is the exponent of the smallest 10^k step that covers it,
			// and blog is the exponent of the smallest 5*10^k step. Example: ppd 500, range 180,
			// minPixDist 35 gives 12.6°. log10 is 1.1, so alog = 2; 0.2*12.6 = 2.52 gives blog =
			// 1. The result is mode 2 with a factor of 50.
			alog = Math.Ceiling( Math.Log10( (minPixDist * range) / ppd ) );
			blog = Math.Ceiling( Math.Log10( (minPixDist * 0.2 * range ) / ppd) );

			// take the smaller number of grid lines
			this.scaleExponentX = (blog < alog )? blog : alog;
			this.scaleModeX = (blog < alog)? 2:1;
			this.scaleFactorX = (this.scaleModeX==1)? Math.Pow(10.0, scaleExponentX): 5 * Math.Pow(10.0, this.scaleExponentX);

			this.scaleDigitsX = (scaleExponentX>0)? 0: (int) -this.scaleExponentX;

			// This widens the spacing when labels need decimal digits. The condition holds while
			// minPixDist < 31.25 + 6.25*digits, and the retry uses exactly that value. Example:
			// digits 1 and 35 px gives a retry at 37.5 px.
			if( minPixDist*0.16-5-scaleDigitsX < 0 )
			{
				this.calculateScaleParametersX( 6.25 * (-(minPixDist*0.16-5-scaleDigitsX)) + minPixDist );
			}
		}
		
		private void calculateScaleParametersY( double minPixDist )
		{
			double alog;
			double blog;
			
			// scaleExponent determines wich factor is used wich is the smaller one

			double range = yToAlpha(this.ClientSize.Height-numberScaleSize-1) - yToAlpha(0);
			double ppd = this.ClientSize.Height - numberScaleSize;

			alog = Math.Ceiling( Math.Log10( (minPixDist * range) / ppd ) );
			blog = Math.Ceiling( Math.Log10( (minPixDist * 0.2 * range) / ppd ) );

			// take the smaller number of grid lines
			this.scaleExponentY = (blog < alog )? blog : alog;
			this.scaleModeY = (blog < alog)? 2:1;
			this.scaleFactorY = (this.scaleModeY==1)? Math.Pow(10.0, scaleExponentY): 5 * Math.Pow(10.0, this.scaleExponentY);
			this.scaleDigitsY = (scaleExponentY>0)? 0: (int) -this.scaleExponentY;
			if( minPixDist*0.16-5-scaleDigitsY < 0 )
			{
				this.calculateScaleParametersY( 6.25 * (-(minPixDist*0.16-5-scaleDigitsY)) + minPixDist );
			}
		}

		public void scaleChanged()
		{
			this.calculateScaleParametersX( 35.0 );
			this.calculateScaleParametersY( 35.0 );
		}

		private double xToPhi( int x )
		{
			double conv;
			xToPhi( x, out conv );

			return conv;
		}

		private void xToPhi( int x, out double phi )
		{
			if( this.fixedScaleHorizontal )
			{
				// Fixed mode: degrees = pixel / pixels-per-degree. Example: 4 px per degree, x =
				// 100, offset 0 gives 25°.
				phi = ( (double) (x + this.relativePosition_.X) / ((double) this.fixedPixelsHorizontal) );
			} else {
				phi = ( (double) (x + this.relativePosition_.X ) * (this.endHorizontalAt-this.beginHorizontalAt) / (this.ClientSize.Width-numberScaleSize) ) + this.beginHorizontalAt;
			}
		}

		private double yToAlpha( int y )
		{
			double conv;
			yToAlpha( y, out conv );

			return conv;
		}

		private void yToAlpha( int y, out double alpha )
		{
			if( this.fixedScaleVertical )
			{
				alpha = ( (double) (y + this.relativePosition_.Y) / ((double) this.fixedPixelsVertical) );
			} else {
				alpha = ( (double) (y + relativePosition_.Y ) * (this.endVerticalAt-this.beginVerticalAt) / (this.ClientSize.Height-numberScaleSize) ) + this.beginVerticalAt;
			}
		}

		private int alphaToY( double alpha )
		{
			int conv;
			alphaToY( alpha, out conv );

			return conv;
		}

		private void alphaToY( double alpha, out int y )
		{
			if( this.fixedScaleVertical )
			{
				y = (int) ( alpha * this.fixedPixelsVertical ) - this.relativePosition_.Y;
			} else {
				y = (int) ( (alpha - beginVerticalAt) * (this.ClientSize.Height-numberScaleSize) / ( this.endVerticalAt - this.beginVerticalAt ) ) + this.relativePosition_.Y;
			}
		}

		private int phiToX( double phi )
		{
			int conv;
			phiToX( phi, out conv );

			return conv;
		}

		private void phiToX( double phi, out int x )
		{
			if( this.fixedScaleHorizontal )
			{
				x = (int) ( phi * this.fixedPixelsHorizontal ) - relativePosition_.X;
			} else {
				// The cast truncates toward zero, so fractional pixels round toward the origin.
				x = (int) ( (phi - this.beginHorizontalAt)  * (this.ClientSize.Width-numberScaleSize) / ( this.endHorizontalAt - this.beginHorizontalAt ) ) + this.relativePosition_.X;
			}
		}

		#endregion

		#region events

		private void DiagramCanvas_Click(object sender, System.EventArgs e)
		{
			this.Focus();
		}

		
		private void DiagramCanvas_DoubleClick(object sender, System.EventArgs e)
		{
			DiagramCanvas_Click(sender, e);
		}

		private void DiagramCanvas_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Mouse coordinates are turned into chart coordinates (origin bottom-left, y up) so
			// they can be compared with the border and mark rectangles. Until the first paint,
			// innerCanvas is the identity matrix.
			this.mousePoint[0].X = e.X;
			this.mousePoint[0].Y = e.Y;
			this.innerCanvas.TransformPoints( this.mousePoint );

			if( e.Button == MouseButtons.Left )
			{
				// When both borders are hit (borders close together), the right border wins.
				if( hitsRightIntervalBorderRect( this.mousePoint[0].X, this.mousePoint[0].Y) ||
					hitsRightMark( this.mousePoint[0].X, this.mousePoint[0].Y ) )
				{
					draggingRightBorder = true;
				} else if( hitsLeftIntervalBorderRect( this.mousePoint[0].X, this.mousePoint[0].Y) ||
						   hitsLeftMark( this.mousePoint[0].X, this.mousePoint[0].Y) )
				{
					draggingLeftBorder = true;
				}
			}

			if( e.Button == MouseButtons.Right )
			{
				// A right click on any border or mark opens the dialog instead of dragging.
				if( this.hitsRightMark( this.mousePoint[0].X, this.mousePoint[0].Y ) ||
					this.hitsLeftMark( this.mousePoint[0].X, this.mousePoint[0].Y ) || 
					this.hitsRightIntervalBorderRect( this.mousePoint[0].X, this.mousePoint[0].Y) ||
					this.hitsLeftIntervalBorderRect( this.mousePoint[0].X, this.mousePoint[0].Y) )
				{
					this.enterIntervalBorders();
				}
			}
		}

		private void DiagramCanvas_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.mousePoint[0].X = e.X;
			this.mousePoint[0].Y = e.Y;
			this.innerCanvas.TransformPoints( this.mousePoint );

			if( draggingLeftBorder )
			{
				draggingLeftBorder = false;
				
				// prevent the left border from crossing the right one

				double curX = this.xToPhi( this.mousePoint[0].X );
				// A candidate too close to the other border, or outside 0 to 180 degrees, is
				// rejected and the border keeps its last value.
				if( curX > this.rightIntervalBorder-ProgramConfiguration.MinimumIntervalDistance ||
					curX < 0 ||
					curX > 180 )
				{
					curX = this.leftIntervalBorder;
				} else {
					this.leftIntervalBorder = curX;
				}

				// notify listeners
				if(m_IntervalChanged != null)
				{
					// Listeners are told on release even when the border did not move. During the
					// drag only a repaint happens.
					m_IntervalChanged( this, new IntervalEventArgs( this.leftIntervalBorder, this.rightIntervalBorder ));
				}
				
			}

			if( draggingRightBorder )
			{
				draggingRightBorder = false;

				// prevent the right border from crossing the left one
				double curX = this.xToPhi( this.mousePoint[0].X );
				if( curX < this.leftIntervalBorder+ProgramConfiguration.MinimumIntervalDistance ||
					curX < 0 ||
					curX > 180 )
				{
					curX = this.rightIntervalBorder;
				} else {
					this.rightIntervalBorder = curX;
				}
				
				// notify listeners
				if(m_IntervalChanged != null)
				{
					m_IntervalChanged( this, new IntervalEventArgs( this.leftIntervalBorder, this.rightIntervalBorder ));
				}
			}
		}

		private void DiagramCanvas_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.mousePoint[0].X = e.X;
			this.mousePoint[0].Y = e.Y;
			this.innerCanvas.TransformPoints( this.mousePoint );
			
			// While dragging, the border follows the mouse on every move. Listeners are notified
			// only on MouseUp.
			if( draggingLeftBorder )
			{
				// prevent the left border from crossing the right one

				double curX = this.xToPhi( this.mousePoint[0].X );
				if( curX > this.rightIntervalBorder-ProgramConfiguration.MinimumIntervalDistance ||
					curX < 0 ||
					curX > 180 )
				{
					curX = this.leftIntervalBorder;
				} else {
					this.leftIntervalBorder = curX;
				}

				// redraw
				this.Invalidate();
			}

			if( draggingRightBorder )
			{
				// prevent the right border from crossing the left one
				double curX = this.xToPhi( this.mousePoint[0].X );
				if( curX < this.leftIntervalBorder+ProgramConfiguration.MinimumIntervalDistance ||
					curX < 0 ||
					curX > 180 )
				{
					curX = this.rightIntervalBorder;
				} else {
					this.rightIntervalBorder = curX;
				}
				
				// redraw
				this.Invalidate();
			}
		}

		private delegate void curve( int which, double phi, out double alpha );
		private delegate bool testfunction( CurveParameters candidate );

		#endregion

		#region member stuff

		public DiagramCanvas()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			this.mousePoint = new Point[1];
			this.innerCanvas = new Matrix();

			// the marks: small filled triangles below the chart (in the number scale) at each border
			this.leftMarkRect.Size = new Size(8, 10);
			this.rightMarkRect.Size = new Size(8, 10);
			this.leftMarkPath = new GraphicsPath();
			// Triangles are 6 px wide and 10 px tall, hanging below y = 0. The right one mirrors
			// the left.
			this.leftMarkPath.AddPolygon(new Point[] { new Point(0, 0), new Point(0, -10), new Point(6, -10) });
			this.rightMarkPath = new GraphicsPath();
			this.rightMarkPath.AddPolygon(new Point[] { new Point(0, 0), new Point(0, -10), new Point(-6, -10) });
		}
		
		/// <summary>
		/// Fixes the value of the number scale size
		/// </summary>
		/// <param name="val">the value to fix</param>
		public void setNumberScaleSize( int val )
		{
			// The scale parameters are only recomputed in scaleChanged, so they keep the old size
			// until then.
			this.numberScaleSize = val;
		}

		
		public void enterIntervalBorders()
		{
			IntervalBordersDialog ibd = new IntervalBordersDialog();
			ibd.setIntervalBorders(this.leftIntervalBorder, this.rightIntervalBorder);
			if( ibd.ShowDialog(this) == System.Windows.Forms.DialogResult.OK )
			{
				// Dialog values are taken as they are; the 0 to 180 and minimum-distance checks
				// used while dragging do not apply.
				this.leftIntervalBorder = ibd.LeftBorder;
				this.rightIntervalBorder = ibd.RightBorder;

				if(m_IntervalChanged != null)
				{
					m_IntervalChanged( this, new IntervalEventArgs( ibd.LeftBorder, ibd.RightBorder ));
				}

				Invalidate();
			}
			ibd.Dispose();
		}

		
		/// <summary>
		/// checks if the mousepointer is within the entire right border rectangle
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns>true if so</returns>
		private bool hitsRightIntervalBorderRect( int x, int y )
		{
			// With the interval hidden, no hit test succeeds, so neither dragging nor the dialog
			// can start.
			if( !this.drawInterval )
			{
				return false;
			}
			if( this.rightBorderRect.Contains( x, y ) )
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// checks if the mousepointer is within the right mark
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns>true if so</returns>
		private bool hitsRightMark( int x, int y )
		{
			if( !this.drawInterval )
			{
				return false;
			}

			if( this.rightMarkRect.Contains(x, y) )
			{
				return true;
			}

			return false;			
		}

		/// <summary>
		/// checks if the mousepointer is within the left border rectangle
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns>true if so</returns>
		private bool hitsLeftIntervalBorderRect( int x, int y )
		{
			if( !this.drawInterval )
			{
				return false;
			}

			if( this.leftBorderRect.Contains( x, y ) )
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// checks if the mousepointer is within the left mark
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns>true if so</returns>
		private bool hitsLeftMark( int x, int y )
		{
			if( !this.drawInterval )
			{
				return false;
			}

			if( this.leftMarkRect.Contains(x, y) )
			{
				return true;
			}

			return false;			
		}

		/// <summary>
		/// Cleans up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.Click += new System.EventHandler(this.DiagramCanvas_Click);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.DiagramCanvas_MouseUp);
			this.DoubleClick += new System.EventHandler(this.DiagramCanvas_DoubleClick);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.DiagramCanvas_MouseMove);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DiagramCanvas_MouseDown);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.DiagramCanvas_Paint);

		}

		#endregion

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
		{
			base.OnPaint(pe);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);

			// The scale parameters depend on the client size, so they are recomputed before the
			// repaint.
			this.scaleChanged();
			
			this.Invalidate();
		}

		public void DiagramCanvas_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Graphics g = e.Graphics;

			// reset the Transformation matrix
			g.ResetTransform();

			// this stuff changes the origin to be left-bottom 
			g.ScaleTransform(1.0f, -1.0f, MatrixOrder.Append);
			// Y is flipped and shifted so pixel row H-1 becomes y = 0, which puts the origin at
			// the bottom-left.
			g.TranslateTransform( 0.0f, this.ClientSize.Height-1, MatrixOrder.Append);
			
			g.TranslateTransform( numberScaleSize, -numberScaleSize, MatrixOrder.Append );	// add some space to write the numberscale


			// draw grid
			if( this.drawGrid )
			{
				// Drawing order sets the stacking: grid, curves, points, legend, then interval
				// lines on top.
				drawTheGrid( g );
			}

			// draw the relax-curves
			drawTheChart(g);

			// draw the measurepoints
			if( this.drawPoints )
			{
				drawThePoints(g);
			}

			// mark the legend
			if( this.drawLegend )
			{
				drawTheLegend( g );
			}

			// draw restriction
			if( this.drawInterval )
			{
				this.drawTheInterval( g );
			}

			// The number scale is drawn relative to the control's bottom-left corner, not the
			// chart area.
			g.TranslateTransform( -numberScaleSize, +numberScaleSize, MatrixOrder.Append ); // revert the above translation

			// draw the number scale
			if( this.drawNumberScale )
			{
				drawTheNumberScale( g );
				if( this.drawInterval )
				{
					// Reapply the chart offset so the marks share the chart's x coordinates while
					// drawing into the scale band.
					g.TranslateTransform( +numberScaleSize, -numberScaleSize, MatrixOrder.Append );
					this.drawTheIntervalMarks( g );
					g.TranslateTransform( -numberScaleSize, +numberScaleSize, MatrixOrder.Append );
				}
			}
			g.TranslateTransform( numberScaleSize, -numberScaleSize, MatrixOrder.Append );

			// to allow those slip-dragging of the borders even if the mouse left the left mark rect
			g.TranslateTransform( -2*numberScaleSize, 0, MatrixOrder.Append );
			// This matrix is applied to raw mouse coordinates, so it must be the inverse of the
			// drawing transform. With the extra -2*numberScaleSize shift it is: drawing maps chart
			// (x, y) to (x+nss, H-1-nss-y). The stored matrix maps device (x', y') to (x'-nss,
			// H-1-nss-y'), which is the same mapping run backwards, because the y flip undoes
			// itself. It must be captured here, before the final reset steps change g.Transform.
			this.innerCanvas.Dispose();
			this.innerCanvas = g.Transform;
			g.TranslateTransform( 2*numberScaleSize, 0, MatrixOrder.Append );

			// reset the transform matrix
			g.TranslateTransform( 0.0f, -this.ClientSize.Height+1, MatrixOrder.Append );
			g.ScaleTransform(1.0f, -1.0f, MatrixOrder.Append);
		}

		#endregion
		
	}
}
