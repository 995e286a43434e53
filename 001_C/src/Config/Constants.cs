namespace BendLibrary.Config
{
	using System;
	using System.Globalization;

	/// <summary>
	/// Fixed defaults and names. ProgramConfiguration copies many of them into static fields that
	/// may change at run time, so editing a value here changes only the starting values. english
	/// and german are built with useUserOverride false, so the user's regional settings cannot
	/// alter their separators. DataBase reads and writes every number in its files with english.
	/// </summary>
	public class Constants
	{
		public Constants()
		{

		}

		/// <summary>
		/// Flags NumberStyles
		/// </summary>
		public static NumberStyles ns = NumberStyles.AllowLeadingWhite | NumberStyles.AllowLeadingSign |
			NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent;

		/// <summary>
		/// Der kulturell klare Englische Formater
		/// </summary>
		public static CultureInfo english = new CultureInfo("en-US", false);

		/// <summary>
		/// Der Standard Formater nach Deutscher Norm
		/// </summary>
		public static CultureInfo german = new CultureInfo("de-DE", false);

		/// <summary>
		/// gibt die maximale Winkelabweichung zwischen zwei übereinanderliegenden Winkeln an
		/// In Grad angegeben
		/// </summary>
		public const double AngleEpsilon = 0.01;
		/// <summary>
		/// gibt die maximale Winkelabweichung an, die ein Messwert vom Sollwinkel der zu einem
		/// Messintervall gehört, haben darf bevor dieses neu angelegt wird
		/// In Grad angegeben
		/// </summary>
		public const double MaximumAngleDeviation = 0.2;
		/// <summary>
		/// gibt den minimalen Winkelabstand der Sollwinkel an, der zwischen zwei Messintervallen
		/// beim Einrichten liegen muss damit diese nicht aufeinandergelegt werden
		/// In Grad angegeben
		/// </summary>
		public const double MinimumIntervalDistance = 1.0;

		


		#region File and Folder Constants

		/// <summary>
		/// ProgramConfiguration keeps its own copies of these names as separate static strings, so
		/// changing one here does not change those.
		/// </summary>
		public const string EXTERNAL_PROG_1_NAME = "krise2.exe";
		public const string WORKFILE_NAME = "Arbeitsdatei";
		public const string TEMPCHARGESFILE_NAME = "basis";
		public const string MATERIALSFILE_NAME = "Materialarten";
		public const string LOGFILE_NAME = "BendWorker Logfile";
		public const string CURVEPARAMETERSFILE_NAME = "curve";

		/// <summary>
		/// Database and command files share the extension dat, so the extension alone does not tell
		/// them apart.
		/// </summary>
		public const string DATABASE_FILE_EXT = "dat";
		public const string COMMAND_FILE_EXT = "dat";
		public const string BMFILE_FILE_EXT = "bm1";
		public const string TEMPCHARGESFILE_FILE_EXT = "neu";
		public const string MATERIALSFILE_FILE_EXT = "txt";
		public const string LOGFILE_FILE_EXT = "txt";
		public const string CURVEPARAMETERSFILE_FILE_EXT = "dat";

		#endregion

		#region WindowsType Constants

		/// <summary>
		/// The values are powers of two (1, 2, 4), so they can be combined and tested as bit flags.
		/// </summary>
		public const int DATABROWSER_ID = 1;
		public const int DIAGRAM_ID = 2;
		public const int D3DIAGRAM_ID = 4;

		#endregion

		#region Configuration Constants

		public const int HORIZONTAL_STYLE = 512;

		#endregion

		#region CurveType Constants

		/// <summary>
		/// These are also powers of two. The getCurveParameters methods compare curveType with 1, 2
		/// and 3, so only CURVE_1 and CURVE_2 share their numbering.
		/// </summary>
		public const int CURVE_1 = 1;
		public const int CURVE_2 = 2;
		public const int CURVE_3 = 4;

		#endregion

		#region ProgramConfig Defaults

	
		/// <summary>
		/// Starting values for the diagram settings in ProgramConfiguration. setDefaultValues
		/// resets only three of them.
		/// </summary>
		public const bool STANDARD_drawNumberScale = true;
		public const bool STANDARD_drawPoints = true;
		public const bool STANDARD_drawGrid = true;
		public const bool STANDARD_drawLegend = true;
		public const bool STANDARD_drawInterval = true;
		public const double STANDARD_gridFactorX = 10;
		public const double STANDARD_gridFactorY = 0.1;
		public const int STANDARD_gridModeX = 1;
		public const int STANDARD_gridModeY = 1;
		public const double STANDARD_gridExponentX = 1.0;
		public const double STANDARD_gridExponentY = 0.0;
		public const bool STANDARD_fixedScaleHorizontal = false;
		public const bool STANDARD_variableScaleHorizontal = true;
		public const bool STANDARD_fixedScaleVertical = false;
		public const bool STANDARD_variableScaleVertical = true;
		public const double STANDARD_beginVerticalAt = 0.0;
		public const double STANDARD_endVerticalAt = 3.0;
		public const double STANDARD_beginHorizontalAt = 0.0;
		public const double STANDARD_endHorizontalAt = 180.0;
		public const int STANDARD_fixedPixelsVertical = 300;
		public const int STANDARD_fixedPixelsHorizontal = 5;
		/// <summary>
		/// With these defaults only curve 1 is shown, matching showCurveNumber 1.
		/// </summary>
		public const bool STANDARD_showCurve1 = true;
		public const bool STANDARD_showCurve2 = false;
		public const bool STANDARD_showCurve3 = false;
		public const int STANDARD_showCurveNumber = 1;

		#endregion
	}
}
