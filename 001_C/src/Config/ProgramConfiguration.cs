/*
 * Holds the program-wide settings as mutable static fields: measurement tolerances, diagram
 * display options, a drawing color list and file and folder names. Most fields start from the
 * matching values in Constants, so a change made at runtime affects every reader of the field. The
 * color methods grow or reset the shared colorList: setDefaultColors restores the fixed palette,
 * while assureNumberOfColors and needMoreColors append random colors. The folder paths are built
 * once, when the type is first used, from the current directory at that moment.
 */
namespace BendLibrary.Config
{
	using System;
	using System.IO;
	using System.Drawing;
	using System.Collections;
	using System.Windows.Forms;

	/// <summary>
	/// ACHTUNG!!! Konfigurationswerte können auch bei Klassen außerhalb der BendLibraryKonfig 
	/// festgelegt sein. Siehe ProgramConfiguration.preferredCurveType im Projekt Klasse BendWorker
	/// </summary>
	public class ProgramConfiguration
	{
		/// <summary>
		/// Always throws, so the class is only used through its static members.
		/// </summary>
		public ProgramConfiguration() 
		{
			throw new Exception("BendLibrary.ProgramConfiguration: Programmierfehler!!!");
		}

		public static void loadConfiguration(StreamReader sr)
		{

		}

		public static void saveConfiguration(StreamWriter sw)
		{

		}

		/// <summary>
		/// Overwrites the first entries with defaultColors and appends any that are missing;
		/// entries beyond the palette length are kept. With 12 colors, the first 10 are replaced
		/// and the last 2 stay; with 3 colors, 3 are replaced and 7 are appended.
		/// </summary>
		public static void setDefaultColors()
		{
			if (colorList.Count > 0)
			{
				for(int i=0; i<defaultColors.Length; i++)
				{
					if (i < colorList.Count)
					{
						colorList[i] = defaultColors[i];
					}
					else
					{
						colorList.Add(defaultColors[i]);
					}
				}
			}
			else
			{
				for(int i=0; i<defaultColors.Length; i++)
				{
					colorList.Add(defaultColors[i]);
				}
			}
		}

		/// <summary>
		/// stellt sicher, dass mindestens overallNumber viele Farben (also overallNumber)
		/// im ColorList vorhanden sind
		/// </summary>
		/// <param name="overallNumber">int: Anzahl der zu zeichnenden Elemente der Subklasse 
		/// SubCurve</param>
		public static void assureNumberOfColors(int overallNumber)
		{
			// A count at or below the current list size adds nothing; for example, 12 wanted with
			// 10 present adds 2 random colors.
			int difference = overallNumber-colorList.Count;
			if (difference > 0)
			{
				Random zufall = new Random((int)DateTime.Now.Ticks);
				for (int j=0; j<difference; j++)
				{
					// The three-argument FromArgb gives an opaque color, and each channel is drawn
					// from 0 to 255.
					Color klr = Color.FromArgb(zufall.Next(256), zufall.Next(256), zufall.Next(256));
					colorList.Add(klr);
				}
			}
		}

		/// <summary>
		/// Appends howMany random colors regardless of the current list size; zero or a negative
		/// count adds none.
		/// </summary>
		public static void needMoreColors(int howMany)
		{
			Random zufall = new Random((int)DateTime.Now.Ticks);
			for (int j=0; j<howMany; j++)
			{
				Color klr = Color.FromArgb(zufall.Next(256), zufall.Next(256), zufall.Next(256));
				colorList.Add(klr);
			}
		}

		/// <summary>
		/// Resets only these three flags and leaves every other field as it is; drawPoints is set
		/// to false here, while its field initializer takes Constants.STANDARD_drawPoints.
		/// </summary>
		public static void setDefaultValues()
		{
			drawPoints = false;
			drawGrid = Constants.STANDARD_drawGrid;
			drawLegend = Constants.STANDARD_drawLegend;
		}


		#region Bestimmende Konfigurationsparameter für die Messlogik

		/// <summary>
		/// Runtime copies of the tolerances in Constants, in degrees, so they can be changed
		/// without touching the constants.
		/// </summary>
		public static double AngleEpsilon = Constants.AngleEpsilon;
		public static double MaximumAngleDeviation = Constants.MaximumAngleDeviation;
		public static double MinimumIntervalDistance = Constants.MinimumIntervalDistance;
		/// <summary>
		/// Takes one of the curve values 1, 2 or 4 from Constants.
		/// </summary>
		public static int preferredCurveType = Constants.CURVE_1; 
		#endregion

		#region DiagramParameters

		public static bool drawNumberScale = Constants.STANDARD_drawNumberScale; 
		public static bool drawPoints = Constants.STANDARD_drawPoints;
		public static bool drawGrid = Constants.STANDARD_drawGrid;
		public static bool drawLegend = Constants.STANDARD_drawLegend ;
		public static bool drawInterval = Constants.STANDARD_drawInterval;

		public static double gridFactorX = Constants.STANDARD_gridFactorX;
		public static double gridFactorY = Constants.STANDARD_gridFactorY;
		public static int gridModeX = Constants.STANDARD_gridModeX;
		public static int gridModeY = Constants.STANDARD_gridModeY;
		public static double gridExponentX = Constants.STANDARD_gridExponentX;
		public static double gridExponentY = Constants.STANDARD_gridExponentY;

		public static bool fixedScaleHorizontal = Constants.STANDARD_fixedScaleHorizontal;
		public static bool variableScaleHorizontal = Constants.STANDARD_variableScaleHorizontal;
		public static bool fixedScaleVertical = Constants.STANDARD_fixedScaleVertical;
		public static bool variableScaleVertical = Constants.STANDARD_variableScaleVertical;
		public static double beginVerticalAt = Constants.STANDARD_beginVerticalAt;
		public static double endVerticalAt = Constants.STANDARD_endVerticalAt;

		public static double beginHorizontalAt = Constants.STANDARD_beginHorizontalAt;
		public static double endHorizontalAt = Constants.STANDARD_endHorizontalAt;

		public static int fixedPixelsVertical = Constants.STANDARD_fixedPixelsVertical;
		public static int fixedPixelsHorizontal = Constants.STANDARD_fixedPixelsHorizontal;

		public static bool showCurve1 = Constants.STANDARD_showCurve1;
		public static bool showCurve2 = Constants.STANDARD_showCurve2;
		public static bool showCurve3 = Constants.STANDARD_showCurve3;
		public static int showCurveNumber = Constants.STANDARD_showCurveNumber;

		#endregion

		/// <summary>
		/// Starts empty, and entries are stored as objects, so readers must cast them back to
		/// Color.
		/// </summary>
		public static ArrayList colorList = new ArrayList(0);

		/// <summary>
		/// Ten fixed colors, each forced to full alpha, used by setDefaultColors in this order.
		/// </summary>
		public static Color[] defaultColors = new Color[] {
															  Color.FromArgb(255, Color.Red),
															  Color.FromArgb(255, Color.DarkBlue),
															  Color.FromArgb(255, Color.YellowGreen),
															  Color.FromArgb(255, Color.DarkOrange),
															  Color.FromArgb(255, Color.CadetBlue),
															  Color.FromArgb(255, Color.Green),
															  Color.FromArgb(255, Color.Magenta),
															  Color.FromArgb(255, Color.DarkRed),
															  Color.FromArgb(255, Color.DarkTurquoise),
															  Color.FromArgb(255, Color.Black)
														  };

		#region files and folders

		#region paths

		/// <summary>
		/// Each path ends with a separator, so file names can be appended directly; it does not
		/// follow later changes of the current directory.
		/// </summary>
		public static string WORKFILES_PATH = Directory.GetCurrentDirectory() + 
			Path.DirectorySeparatorChar + "workfiles" + Path.DirectorySeparatorChar;


		#endregion

		#region names

		/// <summary>
		/// Mutable copies of the names in Constants; changing them here does not change those
		/// constants.
		/// </summary>
		public static string WORKFILE_NAME = "Arbeitsdatei";
		public static string TEMPCHARGESFILE_NAME = "basis";
		public static string MATERIALSFILE_NAME = "Materialarten";
		public static string EXTERNAL_PROG_1_PATH = Directory.GetCurrentDirectory() +
			Path.DirectorySeparatorChar + "fortran" + Path.DirectorySeparatorChar;
		public static string EXTERNAL_PROG_1_NAME = "krise2.exe";
		public static string LOGFILE_NAME = "BendWorker Logfile";
		public static string CURVEPARAMETERSFILE = "curve";
		public static string DOCUMENTATION_PATH = Directory.GetCurrentDirectory() +
			Path.DirectorySeparatorChar + "doku" + Path.DirectorySeparatorChar;
		#endregion


		#endregion

	}
}
