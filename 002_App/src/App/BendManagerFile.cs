/*
 * Links one loaded bend database (dataBase_, inherited from BMFile) to two MDI child windows: a
 * data browser listing geometries, charges and samples, and a diagram showing curves for the
 * checked charges. initDialog creates each window on first use and wires its events.
 * updateDataBrowser then rebuilds the browser lists from the geometry → charge → sample hierarchy,
 * restores the selection and checks, and pushes curve and interval data to the diagram through
 * collectCurveData and collectIntervalData. Interval edits in the diagram are written back into
 * the selected geometry and trigger a recalculation. DialogClosing drops a closed window's
 * reference so the next initDialog builds a new one.
 */
namespace BendManager.App
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using Forms = System.Windows.Forms;
	using System.Collections;
	using System.Text;
	using System.IO;
	using System.Diagnostics;
	
	using BendLibrary.Data;
	using BendLibrary.Dialogs;
	using BendLibrary.Events;
	using BendLibrary.Enums;
	using BendLibrary.Config;
	using BendManager.Config;
	using BendLibrary.IO;
	
	using BendManager.Forms;
	using BendManager.Dialogs;
	
	/// <summary>
	/// Per-file controller; fileName_, filePath_, hasBeenSaved_, dataBase_ and openFile come from
	/// the BMFile base class and are used directly here.
	/// </summary>
	public class BendManagerFile : BendLibrary.App.BMFile
	{
		private System.Drawing.Point pos = new Point(5,5);
		/// <summary>
		/// Main window: MDI parent of both dialogs, owner of the message boxes, and the source of
		/// trueClientSize for arranging.
		/// </summary>
		private MainWindow owner_;
		
		/// <summary>
		/// Null whenever the browser is not open; DialogClosing resets it and initDialog recreates
		/// it, so every use below checks it first.
		/// </summary>
		private BendManager.Forms.DataBrowser dataBrowser_ = null;
		private BendManager.Forms.DataDiagram dataDiagram_ = null;
		
		/// <summary>
		/// Raised by DialogClosing with the matching DialogToHide value cast to int, so the owner
		/// can react to a window the user closed.
		/// </summary>
		public event DialogClosedEventHandler dialogClosed;
		
		public BendManagerFile(MainWindow owner, string name) : base(owner, name)
		{
			owner_ = owner;
		}
		
		public override string fileName 
		{
			get
			{
				return fileName_;
			}
			
			// Setting the name also retitles any open window, e.g. "DataBrowser (x)", so captions
			// follow a rename or Save As.
			set
			{
				fileName_ = value;
				if(dataBrowser_ != null)
				{
					dataBrowser_.Text = "DataBrowser (" + fileName_ + ")";
				}
				if(dataDiagram_ != null)
				{
					dataDiagram_.Text = "DataDiagram (" + fileName_ + ")";
				}
			}
		}
		
		public override string filePath
		{
			get
			{
				return filePath_;
			}
			
			set
			{
				filePath_ = value;
			}
		}
		
		public override bool hasBeenSaved
		{
			get
			{
				return hasBeenSaved_;
			}
			
			set
			{
				hasBeenSaved_ = value;
			}
		}
		
		// this function ties the DataBrowser's events with the responsible delegates of the BendMangerFile class
		// @param who is the DataBrowser which the object should connect to
		public void connectDataBrowserEvents(BendManager.Forms.DataBrowser who)
		{
			// Only initDialog calls this, and only for a newly created browser; calling it again
			// on the same browser would subscribe each handler twice.
			who.CheckedChargesChanged += 
				new System.Windows.Forms.ItemCheckEventHandler(this.dataBrowser__CheckedChargesChanged);
				
			who.NeedUpdate +=
				new System.EventHandler(this.updateDataBrowser);
		}
		
		public void closeAll()
		{
			if(dataBrowser_ != null)
			{
				dataBrowser_.Close();
			}
			if(dataDiagram_ != null)
			{
				dataDiagram_.Close();
			}
		}
		
		/// <summary>
		/// wich is a bit mask, so one call may open both windows. The browser is built, titled and
		/// wired once; every call shows it, refills it and selects its first items. The diagram's
		/// title and parent are reassigned on every call.
		/// </summary>
		public void initDialog(int wich)
		{
			if((wich & Constants.DATABROWSER_ID) == Constants.DATABROWSER_ID)
			{
				if(dataBrowser_ == null)
				{
					dataBrowser_ = new BendManager.Forms.DataBrowser(this);
					dataBrowser_.Text = "DataBrowser (" + fileName_ + ")";
					dataBrowser_.MdiParent = owner_;
					connectDataBrowserEvents(dataBrowser_);
				}
				dataBrowser_.Show();
				// The lists must be filled before selectFirstItems, or there would be nothing to
				// select.
				updateDataBrowser(null, null);
				dataBrowser_.selectFirstItems();
			}
			if((wich & Constants.DIAGRAM_ID) == Constants.DIAGRAM_ID)
			{
				if(dataDiagram_ == null)
				{
					dataDiagram_ = new BendManager.Forms.DataDiagram(this);
					dataDiagram_.IntervalChanged += new BendLibrary.Events.IntervalEventHandler(dataDiagram__IntervalChanged);
				}
				dataDiagram_.Text = "DataDiagram (" + fileName_ + ")";
				dataDiagram_.MdiParent = owner_;
				dataDiagram_.Show();
				// updateDataDiagram only fills the diagram while the browser is also open, so a
				// diagram opened alone stays empty until the browser exists.
				updateDataDiagram(null, null);
			}
		}
		
		/// <summary>
		/// Hide keeps the form instance, so a later initDialog shows the same window with its
		/// previous state instead of creating a new one.
		/// </summary>
		public void hideDialog(int which)
		{
			if(((which & Constants.DATABROWSER_ID) == Constants.DATABROWSER_ID) && dataBrowser_ != null)
			{
				dataBrowser_.Hide();
			}
			if(((which & Constants.DIAGRAM_ID) == Constants.DIAGRAM_ID) && dataDiagram_ != null)
			{
				dataDiagram_.Hide();
			}
		}
		
		/// <summary>
		/// Identifies the window by the exact full name of its runtime type, so only these two form
		/// classes match; a subclass of either would not.
		/// </summary>
		internal void DialogClosing(object o, EventArgs e)
		{
			if(o.GetType().ToString() == "BendManager.Forms.DataBrowser")
			{
				dataBrowser_ = null;
				if(this.dialogClosed != null)
				{
					this.dialogClosed(this, new DialogClosedEventArgs((int)DialogToHide.DIA_HIDE_DATABROWSER));
				}
			}
			if(o.GetType().ToString() == "BendManager.Forms.DataDiagram")
			{
				dataDiagram_ = null;
				if(this.dialogClosed != null)
				{
					this.dialogClosed(this, new DialogClosedEventArgs((int)DialogToHide.DIA_HIDE_DATADIAGRAM));
				}
			}
		}
		
		/// <summary>
		/// Acts only when the ARRANGE bit is set. The browser docks left at the configured width
		/// and full client height, and the diagram fills the rest. Example: client width 1000 and
		/// DataBrowserWidth 250 put the diagram at x=250 with width 750; with no browser it takes
		/// the whole area from (0,0).
		/// </summary>
		public void arrangeDialoges(int how)
		{
			if((how & (int)WindowArrange.ARRANGE) == (int)WindowArrange.ARRANGE)
			{
					if(dataBrowser_ != null)
					{
						dataBrowser_.Location = new Point(0, 0);
						dataBrowser_.Size = new Size(BendManagerConfiguration.DataBrowserWidth, this.owner_.trueClientSize.Height);
					}
					if(dataDiagram_ != null)
					{
						if(dataBrowser_ != null)
						{
							dataDiagram_.Location = new Point(BendManagerConfiguration.DataBrowserWidth, 0);
						}
						else
						{
							dataDiagram_.Location = new Point(0, 0);
						}
						if(dataBrowser_ != null)
						{
							dataDiagram_.Size = 
								new Size(this.owner_.trueClientSize.Width - BendManagerConfiguration.DataBrowserWidth, this.owner_.trueClientSize.Height);
						}
						else
						{
							dataDiagram_.Size = new Size(this.owner_.trueClientSize.Width, this.owner_.trueClientSize.Height);
						}
					}
			}
		}
		
		public void focusDataBrowser()
		{
			if(dataBrowser_ != null)
			{
				dataBrowser_.Focus();
			}
		}
		public void focusDataDiagram()
		{
			if(dataDiagram_ != null)
			{
				dataDiagram_.Focus();
			}
		}
		
		/// <summary>
		/// Full rebuild of the browser. The checked charge indices are copied out first and written
		/// back after reselection, so the user's checks survive clearAllEntries. After that, the
		/// browser's check handler and updateDataDiagram run so the diagram matches the rebuilt
		/// state.
		/// </summary>
		public void updateDataBrowser(object sender, EventArgs e)
		{
			if(dataBrowser_ != null)
			{
				ArrayList cci = new ArrayList();
				IEnumerator cciE = this.dataBrowser_.checkedChargesIndices.GetEnumerator();
				while(cciE.MoveNext())
				{
					cci.Add(cciE.Current);
				}
				
				dataBrowser_.clearAllEntries();
				IEnumerator geo = dataBase_.allGeometries.GetEnumerator();
				while(geo.MoveNext())
				{
					// Every geometry name is listed, but charges and samples come from the first
					// geometry only; the needNew* calls below replace them with those of the
					// current selection.
					dataBrowser_.appendGeometryName(System.String.Copy(((PipeGeometry)geo.Current).GEOSPEZ));
				}
				
				geo = dataBase_.allGeometries.GetEnumerator();
				if(geo.MoveNext())
				{
					IEnumerator cha = ((PipeGeometry)geo.Current).charges.GetEnumerator();
					while(cha.MoveNext())
					{
						dataBrowser_.appendChargeName(System.String.Copy(((PipeCharge)cha.Current).CHSPEZ));
					}
					
					cha = ((PipeGeometry)geo.Current).charges.GetEnumerator();
					if(cha.MoveNext())
					{
						IEnumerator sam = ((PipeCharge)cha.Current).samples.GetEnumerator();
						while(sam.MoveNext())
						{
							dataBrowser_.appendSampleName(System.String.Copy(((PipeSample)sam.Current).PROBSPEZ));
						}
					}
				}
				
				// If no geometry is selected, needNewCharge returns false and the first geometry's
				// charges stay listed.
				needNewCharge(dataBrowser_, dataBrowser_.getSelectedGeometryIndex());
				needNewSamples(dataBrowser_, dataBrowser_.getSelectedGeometryIndex(), dataBrowser_.getSelectedChargeIndex());
				needNewMeta(dataBrowser_, dataBrowser_.getSelectedGeometryIndex(), dataBrowser_.getSelectedChargeIndex(), dataBrowser_.getSelectedSampleIndex());
				
				dataBrowser_.reselectItems();
				
				this.dataBrowser_.checkedChargesIndices.Clear();
				cciE = cci.GetEnumerator();
				while(cciE.MoveNext())
				{
					this.dataBrowser_.checkedChargesIndices.Add(cciE.Current);
				}
				dataBrowser_.recheckCharges();
				
				// Calls the check handler directly with a synthetic event (index -1, default
				// states) so the curves are recomputed for the restored checks.
				this.dataBrowser__CheckedChargesChanged(this, new ItemCheckEventArgs(-1,new CheckState(),new CheckState()));
				this.updateDataDiagram(null, null);
			}
		}
		
		/// <summary>
		/// Needs both windows. It sends the curves of the checked charges of the selected geometry,
		/// then the interval bounds for the diagram's currently selected curve type.
		/// </summary>
		public void updateDataDiagram(object sender, EventArgs e)
		{
			if((dataBrowser_ != null) && (dataDiagram_ != null))
			{
				int[] checkedIndices = dataBrowser_.getCheckedChargesIndices();
				
				string[] names;
				CurveParameters[] result;
				double[,,] points;
				
				this.collectCurveData(dataBrowser_.getSelectedGeometryIndex(), checkedIndices, out result, out points, out names);
				dataDiagram_.setCurveData(result, points, names);
				double Awu, Awo;
				int curveType = dataDiagram_.getSelectedCurveType();
				this.collectIntervalData(dataBrowser_.getSelectedGeometryIndex(), curveType, out Awu, out Awo);
				dataDiagram_.setIntervalData(Awu, Awo);
			}
		}
		
		/// <summary>
		/// Reaches geometry number geom by advancing the enumerator geom+1 times; e.g. geom 2 takes
		/// three MoveNext calls. The caller must pass an index within the geometry list. Returns
		/// false and changes nothing for a negative index.
		/// </summary>
		public bool needNewCharge(DataBrowser requester, int geom)
		{
			// first, if we have a valid selected geometry index, get the
			//  associated charge and fill out the dataBrowser
			if(geom >= 0)
			{
				requester.clearListBoxCharge();
				requester.clearListBoxSample();
				requester.clearCommentBox();
				
				IEnumerator geom_ = this.dataBase_.allGeometries.GetEnumerator();
				int cur = -1;
				do
				{
					geom_.MoveNext();
					cur++;
				} while(cur < geom);
				
				IEnumerator charge_ = ((PipeGeometry)geom_.Current).charges.GetEnumerator();
				while(charge_.MoveNext())
				{
					requester.appendChargeName(System.String.Copy(((PipeCharge)charge_.Current).CHSPEZ));
				}
				// The charge list was replaced, so the diagram is refreshed to match.
				updateDataDiagram(null, null);
				return true;
			}
			else
			{
				return false;
			}
		}
		
		/// <summary>
		/// Same walk as needNewCharge, but it keeps MoveNext's result so an index past the end of
		/// either list gives false. The sample and comment boxes are cleared only once the charge
		/// is found, so a failed lookup leaves them as they were.
		/// </summary>
		public bool needNewSamples(DataBrowser requester, int geom, int cha)
		{
			if((geom >= 0) && (cha >= 0))
			{
				IEnumerator geom_ = this.dataBase_.allGeometries.GetEnumerator();
				int cur = -1;
				bool t = false;
				do
				{
					cur++;
					t = geom_.MoveNext();
				} while(cur < geom);
				
				if(t)
				{
					PipeGeometry g = (PipeGeometry)geom_.Current;
					
					IEnumerator charge_ = g.charges.GetEnumerator();
					cur = -1;
					t = false;
					do
					{
						cur++;
						t = charge_.MoveNext();
					} while(cur < cha);
					
					if(t)
					{
						requester.clearListBoxSample();
						requester.clearCommentBox();
						PipeCharge c = (PipeCharge)(charge_.Current);
						
						IEnumerator samples_ = c.samples.GetEnumerator();
						while(samples_.MoveNext())
						{
							requester.appendSampleName(System.String.Copy(((PipeSample)samples_.Current).PROBSPEZ));
						}
						return true;
					}
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// Walks geometry, charge and sample in turn; each loop stops early when its enumerator
		/// runs out. The comment box is cleared whenever all three indices are non-negative, even
		/// if no sample is found and nothing is inserted.
		/// </summary>
		public void needNewMeta(DataBrowser requester,int geom, int cha, int samp)
		{
			// insert the meta information about the given sample
			if( (geom >= 0) && (cha >=0) && (samp >= 0) )
			{
				requester.clearCommentBox();
				
				if((geom >= 0) && (cha >= 0))
				{
					IEnumerator geom_ = this.dataBase_.allGeometries.GetEnumerator();
					int cur = -1;
					bool t=false;
					do
					{
						cur++;
						t = geom_.MoveNext();
					} while((cur < geom) && t);
				
					if(t)
					{
						PipeGeometry g = (PipeGeometry)geom_.Current;
						geom_ = g.charges.GetEnumerator();
						cur = -1;
						t = false;
						do
						{
							cur++;
							t = geom_.MoveNext();
						} while((cur < cha) && t);
					
						if(t)
						{
							PipeCharge c = (PipeCharge)geom_.Current;
							geom_ = c.samples.GetEnumerator();
							
							cur = -1;
							do
							{
								cur++;
								t = geom_.MoveNext();
							} while((cur < samp) && t);
							
							if(t)
							{
								PipeSample s = (PipeSample)geom_.Current;
								requester.insertComment(this.constructComment(s));
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Builds the sample's meta text one line per entry: a header, the first point, each
		/// interior point with its bend angles, then the last point. resultSize starts at 1 and
		/// grows with each appended newline, so it equals the number of pieces Split yields and the
		/// limit cuts nothing. The final piece is the empty string after the last newline.
		/// </summary>
		private string[] constructComment(PipeSample sample)
		{
			int resultSize = 1;
			StringBuilder result_ = new StringBuilder("");
		
			// AKO holds one row per measured point, with X, Y and Z in columns 0 to 2.
			int cnt = sample.AKO.GetLength(0);
			result_.Append("Meta-Informationen zur Probe:\n");
			resultSize++;
		
			if(cnt > 0)
			{
				result_.Append("1.Messpunkt:\n");
				resultSize++;
				
				result_.Append(" X=");
				result_.Append(sample.AKO[0][0].ToString());
				result_.Append(" / Y=");
				result_.Append(sample.AKO[0][1].ToString());
				result_.Append(" / Z=");
				result_.Append(sample.AKO[0][2].ToString());
				result_.Append("\n");
				resultSize++;
			}
		
			// Only interior points (1 to cnt-2) have two neighbours for an angle. With cnt=2 this
			// loop does not run, and with cnt=1 only the first point is printed.
			for(int i=1; i < cnt-1; i++)
			{
				result_.Append((i+1).ToString());
				result_.Append(".Messpunkt:\n");
				resultSize++;
				
				result_.Append(" X=");
				result_.Append(sample.AKO[i][0].ToString());
				result_.Append(" / Y=");
				result_.Append(sample.AKO[i][1].ToString());
				result_.Append(" / Z=");
				result_.Append(sample.AKO[i][2].ToString());
				result_.Append("\n");
				resultSize++;
			
				// Compute the angle
				double dX1 = sample.AKO[i-1][0];
				double dX0 = sample.AKO[i][0];
				double dX2 = sample.AKO[i+1][0];
				double dY1 = sample.AKO[i-1][1];
				double dY0 = sample.AKO[i][1];
				double dY2 = sample.AKO[i+1][1];
				double dZ1 = sample.AKO[i-1][2];
				double dZ0 = sample.AKO[i][2];
				double dZ2 = sample.AKO[i+1][2];
			
				// Turns the neighbours into vectors from point i: the first to the previous point,
				// the second to the next point.
				dX1 -= dX0;
				dY1 -= dY0;
				dZ1 -= dZ0;
			
				dX0 = dX2 - dX0;
				dY0 = dY2 - dY0;
				dZ0 = dZ2 - dZ0;
			
				double l_ = System.Math.Sqrt(dX1*dX1 + dY1*dY1 + dZ1*dZ1);
				double r_ = System.Math.Sqrt(dX0*dX0 + dY0*dY0 + dZ0*dZ0);
				// A zero-length vector, from two equal consecutive points, has no direction, so
				// that point is printed without angle lines.
				if((r_ != 0.0) && (l_ != 0.0))
				{
					dZ2 = ((dX1*dX0 + dY1*dY0 + dZ1*dZ0) / (l_*r_));
					// Rounding can push the cosine just outside [-1,1], where Math.Acos returns
					// NaN, so it is clamped.
					if(dZ2 < -1.0)
					{
						dZ2 = -1.0;
					}
					else if(dZ2 > 1.0)
					{
						dZ2 = 1.0;
					}
					// Bend angle = 180° minus the angle between the two vectors. Straight points
					// give 0; e.g. (0,0,0),(1,0,0),(1,1,0) give vectors (-1,0,0) and (0,1,0),
					// cosine 0, so 90°.
					dX2 = (180.0 - (180.0 * System.Math.Acos(dZ2) / System.Math.PI));
					// PHIH starts at the first interior point, hence i-1. Springback is target
					// minus measured; e.g. target 92° and measured 90° give 2°.
					dY2 = sample.PHIH[i-1] - dX2;
					
					result_.Append(" Winkel: ");
					// "##0.000" prints three decimals with at least one integer digit.
					result_.Append(System.String.Format("{0:##0.000}",dX2) + "°");
					result_.Append("\n");
					resultSize++;
				
					result_.Append(" Sollwinkel: ");
					result_.Append(System.String.Format("{0:##0.000}",sample.PHIH[i-1]) + "°");
					result_.Append("\n");
					resultSize++;
				
					result_.Append(" Rückverformung: ");
					result_.Append(System.String.Format("{0:##0.000}",dY2) + "°");
					result_.Append("\n");
					resultSize++;
				}
			}
		
			// The last point is printed separately, and only when there are at least two, so a
			// single point is not listed twice.
			if(cnt > 1)
			{
				result_.Append(cnt.ToString());
				result_.Append(".Messpunkt:\n");
				resultSize++;
				
				result_.Append(" X=");
				result_.Append(sample.AKO[cnt-1][0].ToString());
				result_.Append(" / Y=");
				result_.Append(sample.AKO[cnt-1][1].ToString());
				result_.Append(" / Z=");
				result_.Append(sample.AKO[cnt-1][2].ToString());
				result_.Append("\n");
				resultSize++;
			}
		
			return result_.ToString().Split(new char[] {'\n'},resultSize);
		}
		
		public override bool recalculateCurveParameters()
		{
			// The base recalculation runs first, then the browser rebuild shows the new values;
			// that rebuild also refreshes the diagram.
			bool result = base.recalculateCurveParameters();
			this.updateDataBrowser(null, null);
			return result;
		}
		
		/// <summary>
		/// NewEntry opens the input dialog under the sender if it is an MDI container, otherwise
		/// under the main window, then rebuilds the browser. Edit and delete actions go to the
		/// browser because it holds the selection; with the browser closed, a message asks the user
		/// to open it.
		/// </summary>
		public override void DBActionSelected(object sender, DBAction action)
		{
			// get inputs from dialogs, to fill out the data structure
			
			if(action == DBAction.NewEntry)
			{
				// 1. invoke the apropriate dialog and fill out the samples properties
				if(sender is Form && ((Form)sender).IsMdiContainer)
				{
					(new BendLibrary.Dialogs.NewSampleInputDialog(((Form)sender), this)).start();
				}
				else
				{
					(new BendLibrary.Dialogs.NewSampleInputDialog(this.owner_, this)).start();
				}
				//2. relink the graphic portion with the data structure
				updateDataBrowser(null, null);
			}
			else if(action == DBAction.EditGeometry)
			{
				if(dataBrowser_ != null)
				{
					dataBrowser_.DBActionSelected(sender, action);
				}
				else
				{
					MessageBox.Show(this.owner_, "Es wurde keine Geometrie ausgewählt - bitte öffnen sie den DataBrowser.", "Fehler");
				}
			}
			else if(action == DBAction.EditCharge)
			{
				if(dataBrowser_ != null)
				{
					dataBrowser_.DBActionSelected(sender, action);
				}
				else
				{
					MessageBox.Show(this.owner_, "Es wurde keine Charge ausgewählt - bitte öffnen sie den DataBrowser.", "Fehler");
				}
			}
			else if(action == DBAction.EditSample)
			{
				if(dataBrowser_ != null)
				{
					dataBrowser_.DBActionSelected(sender, action);
				}
				else
				{
					MessageBox.Show(this.owner_, "Es wurde keine Probe ausgewählt - bitte öffnen sie den DataBrowser.", "Fehler");
				}
			}
			else if(action == DBAction.DeleteGeometry)
			{
				if(dataBrowser_ != null)
				{
					dataBrowser_.DBActionSelected(sender, action);
				}
				else
				{
					MessageBox.Show(this.owner_, "Es wurde keine Geometrie ausgewählt - bitte öffnen sie den DataBrowser.", "Fehler");
				}
			}
			else if(action == DBAction.DeleteCharge)
			{
				if(dataBrowser_ != null)
				{
					dataBrowser_.DBActionSelected(sender, action);
				}
				else
				{
					MessageBox.Show(this.owner_, "Es wurde keine Charge ausgewählt - bitte öffnen sie den DataBrowser.", "Fehler");
				}
			}
			else if(action == DBAction.DeleteSample)
			{
				if(dataBrowser_ != null)
				{
					dataBrowser_.DBActionSelected(sender, action);
				}
				else
				{
					MessageBox.Show(this.owner_, "Es wurde keine Probe ausgewählt - bitte öffnen sie den DataBrowser.", "Fehler");
				}
			}
			else if(action == DBAction.CheckDataBase)
			{
				this.checkDataBase();
			}
		}
		
		/// <summary>
		/// Changes the process-wide current directory to the external program's folder. It then
		/// writes BASIS.DAT from exportDataBase and RBPARAM.DAT, runs the program and reads an
		/// integer code from error.dat. A nonzero code shows rlog.dat's lines if any, otherwise a
		/// generic message. Returns true only when the code parses and is 0.
		/// </summary>
		public bool checkDataBase()
		{
			// export anew, to seure correct content of database
			System.IO.Directory.SetCurrentDirectory(ProgramConfiguration.EXTERNAL_PROG_1_PATH);
			string basisFileName = ProgramConfiguration.EXTERNAL_PROG_1_PATH + "BASIS.DAT";
			string rbpFileName = ProgramConfiguration.EXTERNAL_PROG_1_PATH + "RBPARAM.DAT";
			string errorFileName = ProgramConfiguration.EXTERNAL_PROG_1_PATH + "error.dat";
			string logFileName = ProgramConfiguration.EXTERNAL_PROG_1_PATH + "rlog.dat";
		
			// openFile returns null when the file cannot be opened, which is checked here and at
			// each later open.
			FileStream fs = openFile(basisFileName, FileMode.Create);
			if(fs == null)
			{
				(new BendLibrary.Dialogs.ErrorDialog("Fehler beim Ausführen des Befehls. Die Datei \"" + basisFileName + "\" konnte nicht angelegt werden.")).ShowDialog();
				return false;
			}
		
			StreamWriter sw = new StreamWriter(fs);
			if(sw == null)
			{
				(new BendLibrary.Dialogs.ErrorDialog("Fehler beim Ausführen des Befehls. Es bestehen keine Schreibrechte zum Anlegen der Datei \"" + basisFileName + "\"!")).ShowDialog();
				fs.Close();
				return false;
			}
		
			if(!this.exportDataBase(sw))
			{
				(new BendLibrary.Dialogs.ErrorDialog("Fehler beim Ausführen des Befehls. Es trat ein Fehler auf beim Umformen der Werte -> Bitte Programmierfehler beheben.")).ShowDialog();
				sw.Close();
				fs.Close();
				return false;
			}
			else
			{
				// Both files must be complete and closed before the external program starts, since
				// it reads them from disk.
				sw.Flush();
				fs.Flush();
				sw.Close();
				fs.Close();
			}
			
			FileStream fs1 = openFile(rbpFileName, FileMode.Create);
			if(fs1 == null)
			{
				(new BendLibrary.Dialogs.ErrorDialog("Fehler beim Ausführen des Befehls. Die Datei \"" + rbpFileName + "\" konnte nicht angelegt werden.")).ShowDialog();
				return false;
			}
		
			StreamWriter sw_ = new StreamWriter(fs1);
			if(sw_ == null)
			{
				(new BendLibrary.Dialogs.ErrorDialog("Fehler beim Ausführen des Befehls. Es bestehen keine Schreibrechte zum Anlegen der Datei \"" + rbpFileName + "\"!")).ShowDialog();
				fs1.Close();
				return false;
			}
			
			BendLibrary.IO.StringExporter.writeRBPARAM0(sw_);
			sw_.Flush();
			sw_.Close();
			fs1.Close();
			
			// execute database check, if data could be written
			Process p = Process.Start(ProgramConfiguration.EXTERNAL_PROG_1_PATH + ProgramConfiguration.EXTERNAL_PROG_1_NAME);
			p.WaitForExit();
		
			// read the result of the FT-Process
			FileStream fs2 = openFile(errorFileName, FileMode.Open);
			if(fs2 == null)
			{
				(new BendLibrary.Dialogs.ErrorDialog("Fehler beim Ausführen des Befehls. Die Datei \"" + errorFileName + "\" konnte nicht geöffnet werden.")).ShowDialog();
				return false;
			}
		
			StreamReader sr = new StreamReader(fs2);
			if(sr == null)
			{
				(new BendLibrary.Dialogs.ErrorDialog("Fehler beim Ausführen des Befehls. Es bestehen keine Leserechte zum Anlegen der Datei \"" + errorFileName + "\"!")).ShowDialog();
				fs2.Close();
				return false;
			}
		
			int errorAufgetreten = 0;
			// A code that cannot be parsed is reported separately from a nonzero code; only a
			// parsed 0 reaches the success message.
			if(StringImporter.readFromStream(out errorAufgetreten,10,true,sr))
			{
				if(errorAufgetreten != 0)
				{
					bool gotFile = false;
					String[] listOfErrors = null;
					
					FileStream fs3 = openFile(logFileName, FileMode.Open);
					if(fs3 != null)
					{
						StreamReader sr_ = new StreamReader(fs3);
						if(sr_ != null)
						{
							listOfErrors = StringImporter.readLinesFromStream(sr_);
							if(listOfErrors.Length > 0)
							{
								gotFile = true;
							}
						}
						sr_.Close();
						fs3.Close();
					}
				
					String error = "Fehler in Datenbank (Error " + errorAufgetreten.ToString() + ")";
					if(gotFile)
					{
						(new BendLibrary.Dialogs.ErrorDialog(listOfErrors, "Fehler", error)).ShowDialog();
					}
					else
					{
						(new BendLibrary.Dialogs.ErrorDialog(error, "Fehler", error)).ShowDialog();
					}
				
					sr.Close();
					fs2.Close();
					return false;
				}
			}
			else
			{
				(new BendLibrary.Dialogs.ErrorDialog("Fehler beim Ausführen des Befehls. Der Inhalt der Datei \"" + errorFileName + "\" konnte nicht richtig interpretiert werden!")).ShowDialog();
				sr.Close();
				fs2.Close();
				return false;
			}
			sr.Close();
			fs2.Close();
			
			MessageBox.Show(this.owner_, "Alles in Ordnung - die Datenbank hat keinen Fehler festgestellt!", "Datenbank OK");
			return true;
		}
		
		/// <summary>
		/// Refreshes only the curves; unlike updateDataDiagram it leaves the interval bounds
		/// untouched. The event is handed to the browser when collecting the checked indices.
		/// </summary>
		private void dataBrowser__CheckedChargesChanged(object sender, ItemCheckEventArgs e)
		{
			if(dataDiagram_ != null)
			{
				int[] checkedIndices = dataBrowser_.getCheckedChargesIndices(e);
				
				string[] names;
				CurveParameters[] result;
				double[,,] points;
				
				this.collectCurveData(dataBrowser_.getSelectedGeometryIndex(), checkedIndices, out result, out points, out names);
				dataDiagram_.setCurveData(result, points, names);
			}
		}
		
		/// <summary>
		/// Gives all outputs null for a negative or out-of-range geometry or null indices. indices
		/// must be non-empty and ascending, because the charges are walked once up to the last
		/// index and matched in order. Example: {0,2} fills slot 0 from charge 0, skips charge 1
		/// and fills slot 1 from charge 2. points[k,j,*] holds PHI, DPHI, STREU1, STREU2 and MPHI
		/// for the geometry's n points.
		/// </summary>
		private void collectCurveData(int wichGeom,
				int[] indices,
				out CurveParameters[] result, out double[,,] points,
				out String[] names)
		{
			if((wichGeom < 0) || (indices == null) || (this.dataBase_.allGeometries.Count < (wichGeom+1)))
			{
				names = null;
				result = null;
				points = null;
				return;
			}
			
			names = new String[indices.Length];
			result = new CurveParameters[indices.Length];
			
			IEnumerator geo = this.dataBase_.allGeometries.GetEnumerator();
			int cur = 0;
			PipeGeometry geoFound = null;
			// Linear scan because only an enumerator is used; geoFound is set once cur reaches
			// wichGeom, and the loop then ends.
			while(geo.MoveNext() && geoFound == null)
			{
				if(cur == wichGeom)
				{
					geoFound = ((PipeGeometry)geo.Current);
				}
				cur++;
			}
			
			points = new double[indices.Length, geoFound.n, 5];
			
			IEnumerator charges = geoFound.charges.GetEnumerator();
			int curInd = 0;
			for(int i=0; i <= indices[indices.Length-1]; i++)
			{
				charges.MoveNext();
				if(i == indices[curInd])
				{
					result[curInd] = ((PipeCharge)charges.Current).curveParam;
					names[curInd] = ((PipeCharge)charges.Current).CHSPEZ;
					for(cur=0; cur<geoFound.n; cur++)
					{
						points[curInd,cur,0] = geoFound.PHI[cur];
						points[curInd,cur,1] = ((PipeCharge)charges.Current).DPHI[cur];
						points[curInd,cur,2] = ((PipeCharge)charges.Current).STREU1[cur];
						points[curInd,cur,3] = ((PipeCharge)charges.Current).STREU2[cur];
						points[curInd,cur,4] = ((PipeCharge)charges.Current).MPHI[cur];
					}
					curInd++;
				}
			
			}
		}
		
		/// <summary>
		/// Returns -1 for both bounds and false when the geometry index is out of range.
		/// </summary>
		public bool collectIntervalData(int geometryIndex,
					int curveType, out double AWU, out double AWO)
		{
			if((this.dataBase_.allGeometries.Count < (geometryIndex+1)) || 
				(geometryIndex < 0))
			{
				AWU = -1;
				AWO = -1;
				return false;
			}
			// curveType is 1-based: type 1 reads element 0 of AWU and AWO.
			AWU = ((PipeGeometry)this.dataBase_.allGeometries[geometryIndex]).AWU[curveType-1];
			AWO = ((PipeGeometry)this.dataBase_.allGeometries[geometryIndex]).AWO[curveType-1];
			
			return true;
		}
		
		/// <summary>
		/// Writes the diagram's new left and right borders into the selected geometry at the
		/// selected curve type (1-based, hence -1). It then recalculates the curve parameters and
		/// refreshes the diagram. The guards return early when no valid geometry is selected; only
		/// a closed browser produces a message.
		/// </summary>
		void dataDiagram__IntervalChanged(object sender, BendLibrary.Events.IntervalEventArgs e)
		{
			if(this.dataBrowser_ == null)
			{
				MessageBox.Show(this.owner_, "Bitte zuerst eine Geometrie im Daten-Browser auswählen", "Fehler");
				return;
			}
		
			if(this.dataDiagram_ == null)
			{
				return;
			}
		
			if(this.dataBrowser_.getSelectedGeometryIndex() < 0)
			{
				return;
			}
			if(this.dataBrowser_.getSelectedGeometryIndex() > (this.dataBase_.allGeometries.Count-1))
			{
				return;
			}
		
			PipeGeometry p = (PipeGeometry)(this.dataBase_.allGeometries[this.dataBrowser_.getSelectedGeometryIndex()]);
			p.AWU[this.dataDiagram_.getSelectedCurveType()-1] = e.LeftBorder;
			p.AWO[this.dataDiagram_.getSelectedCurveType()-1] = e.RightBorder;
			
			this.recalculateCurveParameters();
			this.updateDataDiagram(null, null);
		}
	}
}
