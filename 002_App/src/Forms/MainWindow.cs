/*
 * The MDI main window and the program's entry point. It holds one BendManagerFile at a time and
 * turns menu clicks into calls on it. setFile makes a file current: it closes the old file's
 * windows, subscribes to dialogClosed, opens and arranges both child windows and ticks both View
 * items. The View check marks track which child windows are open; the menu handlers toggle them,
 * and file_dialogClosed clears them when the file reports a closed window. Open and import show a
 * ParseFileException in an ErrorDialog. Save shows an IOException there, and export shows a false
 * result from the file.
 */
namespace BendManager.Forms
{
	using System;
	using System.Drawing;
	using System.IO;
	using System.Windows.Forms;

	using BendLibrary.App;
	using BendLibrary.Config;
	using BendLibrary.Dialogs;
	using BendLibrary.Enums;
	using BendLibrary.Events;
	using BendLibrary.Exceptions;
	using BendManager.App;
	using BendManager.Config;

	/// <summary>
	/// Das MDI-Hauptfenster des BendManagers: Menüs für Datei, Datenbank, Ansicht und Hilfe;
	/// die geöffnete BendManager-Datei zeigt sich im DataBrowser und im DataDiagram.
	/// </summary>
	public class MainWindow : AbstractMainWindow
	{
		/// <summary>
		/// The file currently shown. In this class it is assigned only in setFile, which closes the
		/// previous one first.
		/// </summary>
		public BendManagerFile file;

		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuFile;
		private System.Windows.Forms.MenuItem menuFileNew;
		private System.Windows.Forms.MenuItem menuFileOpen;
		private System.Windows.Forms.MenuItem menuFileSave;
		private System.Windows.Forms.MenuItem menuFileSaveAs;
		private System.Windows.Forms.MenuItem menuFileSeparator1;
		private System.Windows.Forms.MenuItem menuFileImport;
		private System.Windows.Forms.MenuItem menuFileExport;
		private System.Windows.Forms.MenuItem menuFileSeparator2;
		private System.Windows.Forms.MenuItem menuFileExit;
		private System.Windows.Forms.MenuItem menuDataBase;
		private System.Windows.Forms.MenuItem menuDataBaseNewSample;
		private System.Windows.Forms.MenuItem menuDataBaseSeparator1;
		private System.Windows.Forms.MenuItem menuDataBaseEditGeometry;
		private System.Windows.Forms.MenuItem menuDataBaseEditCharge;
		private System.Windows.Forms.MenuItem menuDataBaseEditSample;
		private System.Windows.Forms.MenuItem menuDataBaseSeparator2;
		private System.Windows.Forms.MenuItem menuDataBaseDeleteGeometry;
		private System.Windows.Forms.MenuItem menuDataBaseDeleteCharge;
		private System.Windows.Forms.MenuItem menuDataBaseDeleteSample;
		private System.Windows.Forms.MenuItem menuDataBaseSeparator3;
		private System.Windows.Forms.MenuItem menuDataBaseCheck;
		private System.Windows.Forms.MenuItem menuDataBaseRecalculate;
		private System.Windows.Forms.MenuItem menuView;
		public System.Windows.Forms.MenuItem menuViewDataBrowser;
		public System.Windows.Forms.MenuItem menuViewDataDiagram;
		private System.Windows.Forms.MenuItem menuViewArrange;
		private System.Windows.Forms.MenuItem menuHelp;
		private System.Windows.Forms.MenuItem menuHelpAbout;

		/// <summary>
		/// Windows Forms needs a single-threaded apartment for its common dialogs, such as the open
		/// and save dialogs used below.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.Run(new MainWindow());
		}

		public MainWindow()
		{
			InitializeComponent();
			ProgramConfiguration.setDefaultColors();
			setFile(new BendManagerFile(this, "Unbenannt"));
		}

		/// <summary>
		/// schließt die Fenster der bisherigen Datei und zeigt die neue Datei im DataBrowser und DataDiagram
		/// </summary>
		public void setFile(BendManagerFile newFile)
		{
			// The null check covers the first call from the constructor, when no file exists yet.
			if(file != null)
			{
				file.closeAll();
			}
			file = newFile;
			// file_dialogClosed compares the sender with the current file, so events raised by an
			// earlier file leave the check marks alone.
			file.dialogClosed += new DialogClosedEventHandler(this.file_dialogClosed);
			// The two bits are combined into one mask (1 | 2 = 3), so one call opens both the
			// DataBrowser and the DataDiagram.
			file.initDialog((int)DialogToHide.DIA_HIDE_DATABROWSER | (int)DialogToHide.DIA_HIDE_DATADIAGRAM);
			file.arrangeDialoges((int)WindowArrange.ARRANGE);
			menuViewDataBrowser.Checked = true;
			menuViewDataDiagram.Checked = true;
		}

		/// <summary>
		/// the area the MDI windows are arranged in: the client area of the MDI client
		/// </summary>
		public override Size trueClientSize
		{
			get
			{
				// The child windows live inside the MdiClient control that IsMdiContainer adds, so
				// its client area is the space to arrange in. The base value is used only if no
				// such control is among the form's controls.
				foreach(Control control in Controls)
				{
					if(control is MdiClient)
						return control.ClientSize;
				}
				return base.trueClientSize;
			}
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			// The windows are arranged again once the form first appears, because the setFile call
			// in the constructor arranged them before the form was shown.
			file.arrangeDialoges((int)WindowArrange.ARRANGE);
		}

		private void file_dialogClosed(object sender, DialogClosedEventArgs e)
		{
			if(sender != file)
				return;
			// e.dialog is a bit mask, so one event may clear both marks. For example, 3 clears
			// both and 2 clears only DataDiagram.
			if((e.dialog & (int)DialogToHide.DIA_HIDE_DATABROWSER) != 0)
				menuViewDataBrowser.Checked = false;
			if((e.dialog & (int)DialogToHide.DIA_HIDE_DATADIAGRAM) != 0)
				menuViewDataDiagram.Checked = false;
		}

		#region Datei

		private void menuFileNew_Click(object sender, System.EventArgs e)
		{
			setFile(new BendManagerFile(this, "Unbenannt"));
		}

		/// <summary>
		/// öffnet eine BendManager-Datei (.bm1); ist sie fehlerhaft, wird die Zeile gemeldet
		/// </summary>
		public bool openFile(string path)
		{
			// The new object becomes current only after reading succeeds, so a failed open returns
			// false and leaves the current file and its windows untouched.
			BendManagerFile newFile = new BendManagerFile(this, Path.GetFileName(path));
			StreamReader sr = new StreamReader(path);
			try
			{
				newFile.readFromStream(sr);
			}
			catch(ParseFileException pe)
			{
				// The exception's line and hint are passed back in together with a new message and
				// the path, before its message is shown.
				pe.setNewParameters("Die Datei konnte nicht gelesen werden.", path, pe.errorLine, pe.hint);
				new ErrorDialog(pe.getMessage(), "Fehler", "Fehler beim Öffnen der Datei").ShowDialog(this);
				return false;
			}
			finally
			{
				// The reader is closed on success and on a parse error alike; any other exception
				// from readFromStream passes to the caller after closing.
				sr.Close();
			}
			newFile.filePath = Path.GetDirectoryName(Path.GetFullPath(path));
			newFile.hasBeenSaved = true;
			setFile(newFile);
			return true;
		}

		/// <summary>
		/// speichert die Datei unter dem angegebenen Pfad
		/// </summary>
		public void saveFile(string path)
		{
			StreamWriter sw = new StreamWriter(path);
			try
			{
				file.writeToStream(sw);
			}
			catch(IOException)
			{
				// The return inside catch still runs finally. Name, folder and the saved flag keep
				// their old values, so the next plain Save targets the previous path.
				new ErrorDialog("Die Datei konnte nicht nach \"" + path + "\" gespeichert werden.").ShowDialog(this);
				return;
			}
			finally
			{
				sw.Close();
			}
			// Name and folder are stored separately. menuFileSave joins them again with
			// Path.Combine to save without asking.
			file.fileName = Path.GetFileName(path);
			file.filePath = Path.GetDirectoryName(Path.GetFullPath(path));
			file.hasBeenSaved = true;
		}

		private void menuFileOpen_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog ofd = new OpenFileDialog();
			ofd.Filter = "BendManager-Dateien (*." + Constants.BMFILE_FILE_EXT + ")|*." + Constants.BMFILE_FILE_EXT + "|Alle Dateien (*.*)|*.*";
			if(ofd.ShowDialog(this) == DialogResult.OK)
			{
				openFile(ofd.FileName);
			}
		}

		private void menuFileSave_Click(object sender, System.EventArgs e)
		{
			// A file never opened from or saved to disk has no path yet, so Save falls back to
			// Save As.
			if(file.hasBeenSaved)
				saveFile(Path.Combine(file.filePath, file.fileName));
			else
				menuFileSaveAs_Click(sender, e);
		}

		private void menuFileSaveAs_Click(object sender, System.EventArgs e)
		{
			SaveFileDialog sfd = new SaveFileDialog();
			// Unlike the open dialog, there is no all-files entry. DefaultExt adds the extension
			// when the typed name has none.
			sfd.Filter = "BendManager-Dateien (*." + Constants.BMFILE_FILE_EXT + ")|*." + Constants.BMFILE_FILE_EXT;
			sfd.DefaultExt = Constants.BMFILE_FILE_EXT;
			if(sfd.ShowDialog(this) == DialogResult.OK)
			{
				saveFile(sfd.FileName);
			}
		}

		/// <summary>
		/// importiert eine Datenbank-Datei (BASIS.DAT-Format) in die geöffnete Datei
		/// </summary>
		public bool importDataBase(string path)
		{
			StreamReader sr = new StreamReader(path);
			try
			{
				file.importDataBase(sr);
			}
			catch(ParseFileException pe)
			{
				pe.setNewParameters("Die Datenbank konnte nicht importiert werden.", path, pe.errorLine, pe.hint);
				new ErrorDialog(pe.getMessage(), "Fehler", "Fehler beim Importieren der Datenbank").ShowDialog(this);
				return false;
			}
			finally
			{
				sr.Close();
			}
			// The DataBrowser is refreshed only after a successful import; a parse error returns
			// false before this point.
			file.updateDataBrowser(this, EventArgs.Empty);
			return true;
		}

		/// <summary>
		/// exportiert die Datenbank der geöffneten Datei (BASIS.DAT-Format)
		/// </summary>
		public bool exportDataBase(string path)
		{
			StreamWriter sw = new StreamWriter(path);
			// The file's exportDataBase signals failure by its return value. The writer is closed
			// before that value is checked and the message is shown.
			bool done = file.exportDataBase(sw);
			sw.Close();
			if(!done)
				new ErrorDialog("Die Datenbank konnte nicht nach \"" + path + "\" exportiert werden.").ShowDialog(this);
			return done;
		}

		private void menuFileImport_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog ofd = new OpenFileDialog();
			ofd.Filter = "Datenbank (*." + Constants.DATABASE_FILE_EXT + ")|*." + Constants.DATABASE_FILE_EXT + "|Alle Dateien (*.*)|*.*";
			if(ofd.ShowDialog(this) == DialogResult.OK)
			{
				importDataBase(ofd.FileName);
			}
		}

		private void menuFileExport_Click(object sender, System.EventArgs e)
		{
			SaveFileDialog sfd = new SaveFileDialog();
			sfd.Filter = "Datenbank (*." + Constants.DATABASE_FILE_EXT + ")|*." + Constants.DATABASE_FILE_EXT;
			sfd.DefaultExt = Constants.DATABASE_FILE_EXT;
			if(sfd.ShowDialog(this) == DialogResult.OK)
			{
				exportDataBase(sfd.FileName);
			}
		}

		private void menuFileExit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		#endregion

		#region Datenbank

		private void menuDataBase_Click(object sender, System.EventArgs e)
		{
			// Every database item except Recalculate shares this handler, and the sender picks the
			// action. New Sample is the only item not matched below, so it keeps NewEntry.
			DBAction action = DBAction.NewEntry;
			if(sender == menuDataBaseEditGeometry)
				action = DBAction.EditGeometry;
			else if(sender == menuDataBaseEditCharge)
				action = DBAction.EditCharge;
			else if(sender == menuDataBaseEditSample)
				action = DBAction.EditSample;
			else if(sender == menuDataBaseDeleteGeometry)
				action = DBAction.DeleteGeometry;
			else if(sender == menuDataBaseDeleteCharge)
				action = DBAction.DeleteCharge;
			else if(sender == menuDataBaseDeleteSample)
				action = DBAction.DeleteSample;
			else if(sender == menuDataBaseCheck)
				action = DBAction.CheckDataBase;
			file.DBActionSelected(this, action);
		}

		private void menuDataBaseRecalculate_Click(object sender, System.EventArgs e)
		{
			file.recalculateCurveParameters();
		}

		#endregion

		#region Ansicht und Hilfe

		private void menuViewDataBrowser_Click(object sender, System.EventArgs e)
		{
			// The check mark decides the direction: a checked item hides the window, an unchecked
			// one opens it again. The mark is flipped afterwards to match.
			if(menuViewDataBrowser.Checked)
				file.hideDialog((int)DialogToHide.DIA_HIDE_DATABROWSER);
			else
				file.initDialog((int)DialogToHide.DIA_HIDE_DATABROWSER);
			menuViewDataBrowser.Checked = !menuViewDataBrowser.Checked;
		}

		private void menuViewDataDiagram_Click(object sender, System.EventArgs e)
		{
			if(menuViewDataDiagram.Checked)
				file.hideDialog((int)DialogToHide.DIA_HIDE_DATADIAGRAM);
			else
				file.initDialog((int)DialogToHide.DIA_HIDE_DATADIAGRAM);
			menuViewDataDiagram.Checked = !menuViewDataDiagram.Checked;
		}

		private void menuViewArrange_Click(object sender, System.EventArgs e)
		{
			file.arrangeDialoges((int)WindowArrange.ARRANGE);
		}

		private void menuHelpAbout_Click(object sender, System.EventArgs e)
		{
			AboutDialog about = new AboutDialog();
			about.projectTitle.Text = "BendManager v1.0";
			about.projectInfoText.Text = "Verwaltet die Datenbank der Biegeversuche an Rohren und passt ihr die Rückfederungskurven an.";
			about.ShowDialog(this);
		}

		#endregion

		#region Vom Windows Form-Designer generierter Code
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuFile = new System.Windows.Forms.MenuItem();
			this.menuFileNew = new System.Windows.Forms.MenuItem();
			this.menuFileOpen = new System.Windows.Forms.MenuItem();
			this.menuFileSave = new System.Windows.Forms.MenuItem();
			this.menuFileSaveAs = new System.Windows.Forms.MenuItem();
			this.menuFileSeparator1 = new System.Windows.Forms.MenuItem();
			this.menuFileImport = new System.Windows.Forms.MenuItem();
			this.menuFileExport = new System.Windows.Forms.MenuItem();
			this.menuFileSeparator2 = new System.Windows.Forms.MenuItem();
			this.menuFileExit = new System.Windows.Forms.MenuItem();
			this.menuDataBase = new System.Windows.Forms.MenuItem();
			this.menuDataBaseNewSample = new System.Windows.Forms.MenuItem();
			this.menuDataBaseSeparator1 = new System.Windows.Forms.MenuItem();
			this.menuDataBaseEditGeometry = new System.Windows.Forms.MenuItem();
			this.menuDataBaseEditCharge = new System.Windows.Forms.MenuItem();
			this.menuDataBaseEditSample = new System.Windows.Forms.MenuItem();
			this.menuDataBaseSeparator2 = new System.Windows.Forms.MenuItem();
			this.menuDataBaseDeleteGeometry = new System.Windows.Forms.MenuItem();
			this.menuDataBaseDeleteCharge = new System.Windows.Forms.MenuItem();
			this.menuDataBaseDeleteSample = new System.Windows.Forms.MenuItem();
			this.menuDataBaseSeparator3 = new System.Windows.Forms.MenuItem();
			this.menuDataBaseCheck = new System.Windows.Forms.MenuItem();
			this.menuDataBaseRecalculate = new System.Windows.Forms.MenuItem();
			this.menuView = new System.Windows.Forms.MenuItem();
			this.menuViewDataBrowser = new System.Windows.Forms.MenuItem();
			this.menuViewDataDiagram = new System.Windows.Forms.MenuItem();
			this.menuViewArrange = new System.Windows.Forms.MenuItem();
			this.menuHelp = new System.Windows.Forms.MenuItem();
			this.menuHelpAbout = new System.Windows.Forms.MenuItem();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuFile,
																					  this.menuDataBase,
																					  this.menuView,
																					  this.menuHelp});
			// 
			// menuFile
			// 
			this.menuFile.Index = 0;
			this.menuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuFileNew,
																					 this.menuFileOpen,
																					 this.menuFileSave,
																					 this.menuFileSaveAs,
																					 this.menuFileSeparator1,
																					 this.menuFileImport,
																					 this.menuFileExport,
																					 this.menuFileSeparator2,
																					 this.menuFileExit});
			this.menuFile.Text = "&Datei";
			this.menuFileNew.Index = 0;
			this.menuFileNew.Text = "&Neu";
			this.menuFileNew.Click += new System.EventHandler(this.menuFileNew_Click);
			this.menuFileOpen.Index = 1;
			this.menuFileOpen.Text = "Ö&ffnen...";
			this.menuFileOpen.Click += new System.EventHandler(this.menuFileOpen_Click);
			this.menuFileSave.Index = 2;
			this.menuFileSave.Text = "&Speichern";
			this.menuFileSave.Click += new System.EventHandler(this.menuFileSave_Click);
			this.menuFileSaveAs.Index = 3;
			this.menuFileSaveAs.Text = "Speichern &unter...";
			this.menuFileSaveAs.Click += new System.EventHandler(this.menuFileSaveAs_Click);
			this.menuFileSeparator1.Index = 4;
			this.menuFileSeparator1.Text = "-";
			this.menuFileImport.Index = 5;
			this.menuFileImport.Text = "Datenbank &importieren...";
			this.menuFileImport.Click += new System.EventHandler(this.menuFileImport_Click);
			this.menuFileExport.Index = 6;
			this.menuFileExport.Text = "Datenbank &exportieren...";
			this.menuFileExport.Click += new System.EventHandler(this.menuFileExport_Click);
			this.menuFileSeparator2.Index = 7;
			this.menuFileSeparator2.Text = "-";
			this.menuFileExit.Index = 8;
			this.menuFileExit.Text = "&Beenden";
			this.menuFileExit.Click += new System.EventHandler(this.menuFileExit_Click);
			// 
			// menuDataBase
			// 
			this.menuDataBase.Index = 1;
			this.menuDataBase.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuDataBaseNewSample,
																						 this.menuDataBaseSeparator1,
																						 this.menuDataBaseEditGeometry,
																						 this.menuDataBaseEditCharge,
																						 this.menuDataBaseEditSample,
																						 this.menuDataBaseSeparator2,
																						 this.menuDataBaseDeleteGeometry,
																						 this.menuDataBaseDeleteCharge,
																						 this.menuDataBaseDeleteSample,
																						 this.menuDataBaseSeparator3,
																						 this.menuDataBaseCheck,
																						 this.menuDataBaseRecalculate});
			this.menuDataBase.Text = "D&atenbank";
			this.menuDataBaseNewSample.Index = 0;
			this.menuDataBaseNewSample.Text = "&Neue Probe...";
			this.menuDataBaseNewSample.Click += new System.EventHandler(this.menuDataBase_Click);
			this.menuDataBaseSeparator1.Index = 1;
			this.menuDataBaseSeparator1.Text = "-";
			this.menuDataBaseEditGeometry.Index = 2;
			this.menuDataBaseEditGeometry.Text = "&Geometrie bearbeiten...";
			this.menuDataBaseEditGeometry.Click += new System.EventHandler(this.menuDataBase_Click);
			this.menuDataBaseEditCharge.Index = 3;
			this.menuDataBaseEditCharge.Text = "&Charge bearbeiten...";
			this.menuDataBaseEditCharge.Click += new System.EventHandler(this.menuDataBase_Click);
			this.menuDataBaseEditSample.Index = 4;
			this.menuDataBaseEditSample.Text = "&Probe bearbeiten...";
			this.menuDataBaseEditSample.Click += new System.EventHandler(this.menuDataBase_Click);
			this.menuDataBaseSeparator2.Index = 5;
			this.menuDataBaseSeparator2.Text = "-";
			this.menuDataBaseDeleteGeometry.Index = 6;
			this.menuDataBaseDeleteGeometry.Text = "Geometrie löschen";
			this.menuDataBaseDeleteGeometry.Click += new System.EventHandler(this.menuDataBase_Click);
			this.menuDataBaseDeleteCharge.Index = 7;
			this.menuDataBaseDeleteCharge.Text = "Charge löschen";
			this.menuDataBaseDeleteCharge.Click += new System.EventHandler(this.menuDataBase_Click);
			this.menuDataBaseDeleteSample.Index = 8;
			this.menuDataBaseDeleteSample.Text = "Probe löschen";
			this.menuDataBaseDeleteSample.Click += new System.EventHandler(this.menuDataBase_Click);
			this.menuDataBaseSeparator3.Index = 9;
			this.menuDataBaseSeparator3.Text = "-";
			this.menuDataBaseCheck.Index = 10;
			this.menuDataBaseCheck.Text = "Datenbank &prüfen";
			this.menuDataBaseCheck.Click += new System.EventHandler(this.menuDataBase_Click);
			this.menuDataBaseRecalculate.Index = 11;
			this.menuDataBaseRecalculate.Text = "&Kurvenparameter neu berechnen";
			this.menuDataBaseRecalculate.Click += new System.EventHandler(this.menuDataBaseRecalculate_Click);
			// 
			// menuView
			// 
			this.menuView.Index = 2;
			this.menuView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuViewDataBrowser,
																					 this.menuViewDataDiagram,
																					 this.menuViewArrange});
			this.menuView.Text = "&Ansicht";
			this.menuViewDataBrowser.Index = 0;
			this.menuViewDataBrowser.Text = "Data&Browser";
			this.menuViewDataBrowser.Click += new System.EventHandler(this.menuViewDataBrowser_Click);
			this.menuViewDataDiagram.Index = 1;
			this.menuViewDataDiagram.Text = "Data&Diagram";
			this.menuViewDataDiagram.Click += new System.EventHandler(this.menuViewDataDiagram_Click);
			this.menuViewArrange.Index = 2;
			this.menuViewArrange.Text = "Fenster &anordnen";
			this.menuViewArrange.Click += new System.EventHandler(this.menuViewArrange_Click);
			// 
			// menuHelp
			// 
			this.menuHelp.Index = 3;
			this.menuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuHelpAbout});
			this.menuHelp.Text = "&Hilfe";
			this.menuHelpAbout.Index = 0;
			this.menuHelpAbout.Text = "Ü&ber...";
			this.menuHelpAbout.Click += new System.EventHandler(this.menuHelpAbout_Click);
			// 
			// MainWindow
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(1000, 680);
			this.IsMdiContainer = true;
			this.Menu = this.mainMenu1;
			this.Name = "MainWindow";
			this.Text = "BendManager";
		}
		#endregion
	}
}
