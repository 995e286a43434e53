/*
 * Browses a BendManagerFile as three linked lists: geometries, the charges of the chosen geometry,
 * and the samples of the chosen charge, with the chosen sample's meta text below. Selecting an
 * entry only asks file_ for the next level through needNewCharge, needNewSamples or needNewMeta;
 * the public append and clear methods refill the lists. Checked charges are tracked in
 * checkedChargesIndices and reported through CheckedChargesChanged. Edits and deletes go through
 * DBActionSelected, which raises NeedUpdate afterwards. Remembered indices let reselectItems
 * restore the selection after the lists are rebuilt.
 */
namespace BendManager.Forms
{
	using System;
	using System.Collections;
	using System.Drawing;
	using System.Windows.Forms;

	using BendLibrary.Data;
	using BendLibrary.Dialogs;
	using BendLibrary.Enums;
	using BendManager.App;
	using BendManager.Dialogs;

	/// <summary>
	/// Zeigt die Datenbank einer BendManager-Datei: Geometrien -> Chargen (zum Anzeigen im Diagramm
	/// anzukreuzen) -> Proben und die Meta-Informationen der gewählten Probe.
	/// </summary>
	public class DataBrowser : Form
	{
		private BendManagerFile file_;

		// die zuletzt gewählten Einträge, damit sie nach dem Neuaufbau wieder gewählt werden
		private int selectedGeometry_ = -1;
		/// <summary>
		/// A value of -1 means nothing is remembered. Choosing a different geometry or charge
		/// resets the levels below it to -1.
		/// </summary>
		private int selectedCharge_ = -1;
		private int selectedSample_ = -1;

		/// <summary>
		/// Indizes der angekreuzten Chargen (int)
		/// </summary>
		public ArrayList checkedChargesIndices = new ArrayList();

		/// <summary>
		/// Raised from ItemCheck before the CheckedListBox applies the change;
		/// checkedChargesIndices is already updated when handlers run.
		/// </summary>
		public event ItemCheckEventHandler CheckedChargesChanged;
		/// <summary>
		/// Raised at the end of DBActionSelected whenever no early return happened, including after
		/// a change the file refused.
		/// </summary>
		public event EventHandler NeedUpdate;

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		public System.Windows.Forms.ListBox listBoxGeometry;
		public System.Windows.Forms.CheckedListBox listBoxCharge;
		public System.Windows.Forms.ListBox listBoxSample;
		public System.Windows.Forms.TextBox commentBox;

		public DataBrowser(BendManagerFile file)
		{
			file_ = file;
			InitializeComponent();
		}

		#region Einträge

		public void appendGeometryName(string name)
		{
			listBoxGeometry.Items.Add(name);
		}

		public void appendChargeName(string name)
		{
			listBoxCharge.Items.Add(name);
		}

		public void appendSampleName(string name)
		{
			listBoxSample.Items.Add(name);
		}

		public void clearAllEntries()
		{
			listBoxGeometry.Items.Clear();
			clearListBoxCharge();
			clearListBoxSample();
			clearCommentBox();
		}

		public void clearListBoxCharge()
		{
			listBoxCharge.Items.Clear();
			checkedChargesIndices.Clear();
		}

		public void clearListBoxSample()
		{
			listBoxSample.Items.Clear();
		}

		public void clearCommentBox()
		{
			commentBox.Lines = new string[0];
		}

		public void insertComment(string[] lines)
		{
			commentBox.Lines = lines;
		}

		#endregion

		#region Auswahl

		public int getSelectedGeometryIndex()
		{
			return listBoxGeometry.SelectedIndex;
		}

		public int getSelectedChargeIndex()
		{
			return listBoxCharge.SelectedIndex;
		}

		public int getSelectedSampleIndex()
		{
			return listBoxSample.SelectedIndex;
		}

		public void selectFirstItems()
		{
			// Remembering index 0 on every level makes reselectItems pick the first entry of each
			// non-empty list.
			selectedGeometry_ = selectedCharge_ = selectedSample_ = 0;
			reselectItems();
		}

		/// <summary>
		/// wählt die zuletzt gewählten Einträge wieder, gibt es sie nicht mehr, den letzten vorhandenen
		/// </summary>
		public void reselectItems()
		{
			// Local copies are kept because setting SelectedIndex raises the handlers, which reset
			// selectedCharge_ and selectedSample_ to -1 whenever the index differs from the
			// remembered one.
			int charge = selectedCharge_;
			int sample = selectedSample_;
			if(listBoxGeometry.Items.Count > 0 && selectedGeometry_ >= 0)
			{
				// Clamps to the last entry: with 3 geometries and a remembered index of 5, entry 2
				// is selected.
				listBoxGeometry.SelectedIndex = Math.Min(selectedGeometry_, listBoxGeometry.Items.Count - 1);
			}
			if(listBoxCharge.Items.Count > 0 && charge >= 0)
			{
				listBoxCharge.SelectedIndex = Math.Min(charge, listBoxCharge.Items.Count - 1);
			}
			if(listBoxSample.Items.Count > 0 && sample >= 0)
			{
				listBoxSample.SelectedIndex = Math.Min(sample, listBoxSample.Items.Count - 1);
			}
		}

		/// <summary>
		/// kreuzt die Chargen aus checkedChargesIndices an, die es noch gibt
		/// </summary>
		public void recheckCharges()
		{
			// Reads the old indices before clearing, then re-adds only those still inside the
			// list. SetItemChecked raises ItemCheck, which removes and re-adds the same index, so
			// no duplicate appears.
			int[] indices = getCheckedChargesIndices();
			checkedChargesIndices.Clear();
			if(indices != null)
			{
				foreach(int index in indices)
				{
					if(index < listBoxCharge.Items.Count)
					{
						checkedChargesIndices.Add(index);
						listBoxCharge.SetItemChecked(index, true);
					}
				}
			}
		}

		/// <summary>
		/// die Indizes der angekreuzten Chargen aufsteigend, null wenn keine angekreuzt ist
		/// </summary>
		public int[] getCheckedChargesIndices()
		{
			if(checkedChargesIndices.Count == 0)
			{
				return null;
			}
			// Every element must be a boxed int for ToArray(typeof(int)). Sorting makes checks
			// added as 3, 0, 2 come back as {0, 2, 3}.
			int[] indices = (int[])checkedChargesIndices.ToArray(typeof(int));
			Array.Sort(indices);
			return indices;
		}

		/// <summary>
		/// die Indizes der angekreuzten Chargen mit der Änderung e (ItemCheck kommt vor der Änderung)
		/// </summary>
		public int[] getCheckedChargesIndices(ItemCheckEventArgs e)
		{
			// ItemCheck fires before the box changes, so NewValue decides. Removing first keeps
			// each index at most once, and unchecking only removes it.
			if(e.Index >= 0)
			{
				checkedChargesIndices.Remove(e.Index);
				if(e.NewValue == CheckState.Checked)
				{
					checkedChargesIndices.Add(e.Index);
				}
			}
			return getCheckedChargesIndices();
		}

		private void listBoxGeometry_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// A different geometry invalidates the remembered charge and sample, while reselecting
			// the same index keeps them. A SelectedIndex of -1, as when the list is cleared, is
			// ignored.
			if(listBoxGeometry.SelectedIndex >= 0 && listBoxGeometry.SelectedIndex != selectedGeometry_)
			{
				selectedCharge_ = selectedSample_ = -1;
			}
			if(listBoxGeometry.SelectedIndex >= 0)
			{
				selectedGeometry_ = listBoxGeometry.SelectedIndex;
				file_.needNewCharge(this, selectedGeometry_);
			}
		}

		private void listBoxCharge_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(listBoxCharge.SelectedIndex >= 0 && listBoxCharge.SelectedIndex != selectedCharge_)
			{
				selectedSample_ = -1;
			}
			if(listBoxCharge.SelectedIndex >= 0)
			{
				selectedCharge_ = listBoxCharge.SelectedIndex;
				file_.needNewSamples(this, getSelectedGeometryIndex(), selectedCharge_);
			}
		}

		private void listBoxSample_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(listBoxSample.SelectedIndex >= 0)
			{
				selectedSample_ = listBoxSample.SelectedIndex;
				file_.needNewMeta(this, getSelectedGeometryIndex(), getSelectedChargeIndex(), selectedSample_);
			}
		}

		private void listBoxCharge_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			// Updates the index list before notifying, so handlers that call
			// getCheckedChargesIndices() see the pending state.
			getCheckedChargesIndices(e);
			if(CheckedChargesChanged != null)
			{
				CheckedChargesChanged(this, e);
			}
		}

		#endregion

		#region Bearbeiten und Löschen

		/// <summary>
		/// bearbeitet oder löscht den gewählten Eintrag; danach wird NeedUpdate ausgelöst
		/// </summary>
		public void DBActionSelected(object sender, DBAction action)
		{
			int geo = getSelectedGeometryIndex();
			int cha = getSelectedChargeIndex();
			int sam = getSelectedSampleIndex();
			YesNoDialog ynd = new YesNoDialog();
			// The checks go down one level at a time. Geometry actions need only a geometry,
			// charge actions also need a charge, and sample actions also need a sample. A missing
			// level shows an error and returns without raising NeedUpdate.
			if(geo < 0)
			{
				new ErrorDialog("Es wurde keine Geometrie ausgewählt.").ShowDialog(this);
				return;
			}
			if(action == DBAction.EditGeometry)
			{
				// Prefills the dialog with the trimmed first 10 characters of getGEOSPEZ and the
				// geometry's radius. Substring throws if that string is shorter than 10
				// characters.
				EditGeometryDialog dialog = new EditGeometryDialog(file_.getGEOSPEZ(geo).Substring(0, 10).TrimEnd(), file_.getRADI(geo));
				if(dialog.ShowDialog(this) != DialogResult.OK)
					return;
				// A false result only shows an error; the method still goes on to raise
				// NeedUpdate.
				if(!file_.changeGeometry(geo, dialog.GeometryName, dialog.Radius))
					new ErrorDialog("Die Geometrie konnte nicht geändert werden. Die Bezeichnung muss 1 bis 10 Zeichen lang sein.").ShowDialog(this);
			}
			else if(action == DBAction.DeleteGeometry)
			{
				ynd.Text = "Geometrie löschen?";
				ynd.setText("Soll die Geometrie \n\"" + file_.getGEOSPEZ(geo) + "\"\nmit allen Chargen und Proben gelöscht werden?");
				if(ynd.ShowDialog(this) != DialogResult.Yes)
					return;
				file_.deleteGeometry(geo);
			}
			else if(cha < 0)
			{
				new ErrorDialog("Es wurde keine Charge ausgewählt.").ShowDialog(this);
				return;
			}
			else if(action == DBAction.EditCharge)
			{
				EditChargeDialog dialog = new EditChargeDialog(file_.getCHSPEZ(geo, cha).TrimEnd());
				if(dialog.ShowDialog(this) != DialogResult.OK)
					return;
				if(!file_.changeCharge(geo, cha, dialog.ChargeName))
					new ErrorDialog("Die Charge konnte nicht geändert werden. Die Bezeichnung muss 1 bis 20 Zeichen lang sein.").ShowDialog(this);
			}
			else if(action == DBAction.DeleteCharge)
			{
				ynd.Text = "Charge löschen?";
				ynd.setText("Soll die Charge \n\"" + file_.getCHSPEZ(geo, cha) + "\"\nmit allen Proben gelöscht werden?");
				if(ynd.ShowDialog(this) != DialogResult.Yes)
					return;
				file_.deleteCharge(geo, cha);
			}
			else if(sam < 0)
			{
				new ErrorDialog("Es wurde keine Probe ausgewählt.").ShowDialog(this);
				return;
			}
			else if(action == DBAction.EditSample)
			{
				// Only OK writes dialog.ModifiedSample back through changeSample; cancelling
				// returns before any change is made.
				EditSampleDialog dialog = new EditSampleDialog(geo, cha, file_.getSampleCopy(geo, cha, sam), file_);
				if(dialog.ShowDialog(this) != DialogResult.OK)
					return;
				file_.changeSample(geo, cha, sam, dialog.ModifiedSample);
			}
			else if(action == DBAction.DeleteSample)
			{
				ynd.Text = "Probe löschen?";
				ynd.setText("Soll die Probe \n\"" + ((string)listBoxSample.Items[sam]).TrimEnd() + "\"\ngelöscht werden?");
				if(ynd.ShowDialog(this) != DialogResult.Yes)
					return;
				file_.deleteSample(geo, cha, sam);
			}
			if(NeedUpdate != null)
			{
				NeedUpdate(this, EventArgs.Empty);
			}
		}

		#endregion

		private void DataBrowser_Closed(object sender, System.EventArgs e)
		{
			// Reports the closing to file_, passing this window as the sender.
			file_.DialogClosing(this, e);
		}

		#region Vom Windows Form-Designer generierter Code
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.listBoxGeometry = new System.Windows.Forms.ListBox();
			this.label2 = new System.Windows.Forms.Label();
			this.listBoxCharge = new System.Windows.Forms.CheckedListBox();
			this.label3 = new System.Windows.Forms.Label();
			this.listBoxSample = new System.Windows.Forms.ListBox();
			this.label4 = new System.Windows.Forms.Label();
			this.commentBox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Dock = System.Windows.Forms.DockStyle.Top;
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(240, 16);
			this.label1.Text = "Geometrien:";
			// 
			// listBoxGeometry
			// 
			this.listBoxGeometry.Dock = System.Windows.Forms.DockStyle.Top;
			this.listBoxGeometry.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, 8.25F);
			this.listBoxGeometry.IntegralHeight = false;
			this.listBoxGeometry.Name = "listBoxGeometry";
			this.listBoxGeometry.Size = new System.Drawing.Size(240, 96);
			this.listBoxGeometry.TabIndex = 0;
			this.listBoxGeometry.SelectedIndexChanged += new System.EventHandler(this.listBoxGeometry_SelectedIndexChanged);
			// 
			// label2
			// 
			this.label2.Dock = System.Windows.Forms.DockStyle.Top;
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(240, 16);
			this.label2.Text = "Chargen (angekreuzt: im Diagramm):";
			// 
			// listBoxCharge
			// 
			this.listBoxCharge.CheckOnClick = true;
			this.listBoxCharge.Dock = System.Windows.Forms.DockStyle.Top;
			this.listBoxCharge.IntegralHeight = false;
			this.listBoxCharge.Name = "listBoxCharge";
			this.listBoxCharge.Size = new System.Drawing.Size(240, 96);
			this.listBoxCharge.TabIndex = 1;
			this.listBoxCharge.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listBoxCharge_ItemCheck);
			this.listBoxCharge.SelectedIndexChanged += new System.EventHandler(this.listBoxCharge_SelectedIndexChanged);
			// 
			// label3
			// 
			this.label3.Dock = System.Windows.Forms.DockStyle.Top;
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(240, 16);
			this.label3.Text = "Proben:";
			// 
			// listBoxSample
			// 
			this.listBoxSample.Dock = System.Windows.Forms.DockStyle.Top;
			this.listBoxSample.IntegralHeight = false;
			this.listBoxSample.Name = "listBoxSample";
			this.listBoxSample.Size = new System.Drawing.Size(240, 96);
			this.listBoxSample.TabIndex = 2;
			this.listBoxSample.SelectedIndexChanged += new System.EventHandler(this.listBoxSample_SelectedIndexChanged);
			// 
			// label4
			// 
			this.label4.Dock = System.Windows.Forms.DockStyle.Top;
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(240, 16);
			this.label4.Text = "Meta-Informationen:";
			// 
			// commentBox
			// 
			this.commentBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.commentBox.Multiline = true;
			this.commentBox.Name = "commentBox";
			this.commentBox.ReadOnly = true;
			this.commentBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.commentBox.TabIndex = 3;
			// 
			// DataBrowser
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(240, 560);
			this.Controls.Add(this.commentBox);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.listBoxSample);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.listBoxCharge);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.listBoxGeometry);
			this.Controls.Add(this.label1);
			this.Name = "DataBrowser";
			this.Text = "DataBrowser";
			this.Closed += new System.EventHandler(this.DataBrowser_Closed);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
