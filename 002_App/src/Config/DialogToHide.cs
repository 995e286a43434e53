namespace BendManager.Config
{
	/// <summary>
	/// Bits der Fenster einer BendManager-Datei (initDialog, hideDialog, dialogClosed)
	/// </summary>
	public enum DialogToHide
	{
		DIA_HIDE_DATABROWSER = 1,
		DIA_HIDE_DATADIAGRAM = 2,
	}
}
