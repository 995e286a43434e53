namespace BendManager.Config
{
	/// <summary>
	/// Arten, die Fenster einer BendManager-Datei anzuordnen (arrangeDialoges)
	/// </summary>
	public enum WindowArrange
	{
		ARRANGE = 1,
	}
}
