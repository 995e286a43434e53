namespace BendManager.Config
{
	/// <summary>
	/// Konfigurationswerte des BendManagers (Fensteraufteilung)
	/// </summary>
	public class BendManagerConfiguration
	{
		/// <summary>
		/// Breite des DataBrowsers beim Anordnen der Fenster in Pixeln
		/// </summary>
		public static int DataBrowserWidth = 260;
	}
}
