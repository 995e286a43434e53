/*
 * Runs a multi-step input wizard for a new sample: one window for name, charge, radius and counts,
 * one for the target angles, one per measurement, and a final window. The class owns the shared
 * NewSampleArray; each step window is created fresh, filled from that data by a fillInput method
 * and written back through a receiveInput method. nextNewSampleInput and prevNewSampleInput move
 * the step counter, open the next window at location_ and close whatever lastWindow_ holds. The
 * check methods look names and radii up in the BMFile, and commitDataBaseChange exports the
 * database to files, runs an external program, re-imports the result and reads its error code.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Diagnostics;

using BendLibrary.App;
using BendLibrary.Helpers;
using BendLibrary.IO;
using BendLibrary.Config;
using BendLibrary.Exceptions;

namespace BendLibrary.Dialogs
{
	/// <summary>
	/// den Eingabedialog für neue Proben bereitstellen
	/// </summary>

	public class NewSampleInputDialog
	{
		/// <summary>
		/// die bmfile
		/// </summary>
		private BMFile bmfile_;
		/// <summary>
		/// das Parent-Fenster (MDI)
		/// </summary>
		public Form parent;
		/// <summary>
		/// das letzte geöffnete Fenster
		/// </summary>
		public Form lastWindow_;
		/// <summary>
		/// Standortpunkt für den Dialog
		/// </summary>
		public Point location_;
		/// <summary>
		/// die Daten der Probe
		/// </summary>
		public NewSampleArray data;
		/// <summary>
		/// Fenster 1
		/// </summary>
		public NewSampleInput input1;
		/// <summary>
		/// Fenster 2
		/// </summary>
		public NewSampleInput2 input2;
		/// <summary>
		/// Fenster 3
		/// </summary>
		public NewSampleInput3 input3;
		/// <summary>
		/// Fenster 4
		/// </summary>
		public NewSampleInput4 input4;
		/// <summary>
		/// das aktuelle offene Fenster (0 - 2 -> Fenster 1; 3 - measures+2 -> messungsfenster measures_+1-1; measures_+3 -> fenster 4...)
		/// </summary>
		public int actualNewSampleInput;
		/// <summary>
		/// den Dialog anlegen: leere Probendaten, Schritt 1
		/// </summary>
		public NewSampleInputDialog(Form parent, BMFile bmfile)
		{
			// The step counter starts at 1, which matches input1 as the window that start() opens.
			this.parent = parent;
			this.bmfile_ = bmfile;
			this.data = new NewSampleArray();
			this.actualNewSampleInput = 1;
		}
		/// <summary>
		/// den Dialog starten
		/// </summary>
		public void start()
		{
			// input1 is not filled here because the sample data is still empty; fillInput1 is used
			// only when returning to this step.
			input1 = new NewSampleInput(this);
			// Windows Forms rejects an MdiParent that is not an MDI container, so the parent is
			// only assigned when the parent form is one; otherwise the window opens as a top-level
			// form.
			if(this.parent.IsMdiContainer == true)
				input1.MdiParent = parent;
			this.input1.Location = this.location_;
			this.input1.Show();
		}
		/// <summary>
		/// fragt eine liste aller bekannten Geometrie-Namen an
		/// </summary>
		/// <returns></returns>
		public object[] getGeometryNames()
		{
			return this.bmfile_.getGeometryNames();
		}
		/// <summary>
		/// fragt eine liste aller bekannten Chargen-Namen an
		/// </summary>
		/// <returns></returns>
		public object[] getChargeNames(string geometryName)
		{
			return this.bmfile_.getChargeNames(geometryName);
		}
		/// <summary>
		/// tell me, if measurenumber had changed
		/// </summary>
		/// <param name="newNumber"></param>
		public void numberOfMeasuresChanged(int newNumber)
		{
			// Keeps the stored count current while the user edits the first window, so later step
			// numbering in nextNewSampleInput uses the new value.
			this.data.numberOfMeasures = newNumber;
		}
		/// <summary>
		/// tell me, if bendnumber had changed
		/// </summary>
		/// <param name="newNumber"></param>
		public void numberOfBendsChanged(int newNumber)
		{
			this.data.numberOfBends = newNumber;
		}
		/// <summary>
		/// Get the Location.
		/// </summary>
		public Point Location
		{
			get	
			{
				return	location_;
			}
			set	
			{
				location_ = value;
			}
		}
		/// <summary>
		/// Get the lastWindow
		/// </summary>
		public Form lastWindow
		{
			get	
			{
				return	lastWindow_;
			}
			set	
			{
				lastWindow_ = value;
			}
		}
		/// <summary>
		/// fill input1 with data
		/// </summary>
		/// <param name="target"></param>
		public void fillInput1(NewSampleInput target)
		{
			target.comboBox1.Text = this.data.shortName;
			target.comboBox2.Text = this.data.chargeName;
			target.setRadius(this.data.radius);
			// Assigning Value throws when the stored count lies outside the control's Minimum and
			// Maximum range.
			target.numericUpDown2.Value = System.Convert.ToDecimal(this.data.numberOfMeasures);
			target.numericUpDown1.Value = System.Convert.ToDecimal(this.data.numberOfBends);
		}
		/// <summary>
		/// receive input from input1
		/// </summary>
		/// <param name="target"></param>
		public void receiveInput1(NewSampleInput target)
		{
			this.data.shortName = target.comboBox1.Text;
			this.data.chargeName = target.comboBox2.Text;
			double radius;
			// The radius text is tried in the german format first and then in the english one; if
			// both fail the radius is stored as 0 rather than raising an error.
			if ( ( !double.TryParse(target.getRadiusString(),NumberStyles.Float,Constants.german, out radius) ) &&
				( !double.TryParse(target.getRadiusString(),NumberStyles.Float,Constants.english, out radius) ) )
			{
				radius = 0;
			}
			this.data.radius = radius;
			this.data.numberOfMeasures = Convert.ToInt32(target.numericUpDown2.Value);
			this.data.numberOfBends = Convert.ToInt32(target.numericUpDown1.Value);
		}
		/// <summary>
		/// fill input2 with data
		/// </summary>
		/// <param name="target"></param>
		public void fillInput2(NewSampleInput2 target)
		{
			// The window must have at least numberOfBends text boxes; next and prev create input2
			// with exactly that dimension before calling this.
			for (int i = 0; i < this.data.numberOfBends; i++)
			{
				target.texts[i].Text = Convert.ToString(this.data.getTargetAngle(i));
			}
		}
		/// <summary>
		/// receive input from input2
		/// </summary>
		/// <param name="target"></param>
		public void receiveInput2(NewSampleInput2 target)
		{
			for (int i = 0; i < this.data.numberOfBends; i++)
			{
				this.data.setTargetAngle(i,target.getAngle(i));
			}
		}
		/// <summary>
		/// fill input3 with data
		/// </summary>
		/// <param name="target"></param>
		public void fillInput3(int number, NewSampleInput3 target)
		{
			target.textBox1.Text = data.getMeasureName(number);
			NewSample sample = data.getMeasureValues(number);
			// Each measurement holds numberOfBends + 2 points, the same count passed to the
			// NewSampleInput3 constructor; for 3 bends that is 5 rows of x, y and z.
			for (int i = 0; i < this.data.numberOfBends + 2; i++)
			{
				// A coordinate equal to -999999 is shown as an empty text box, any other value as
				// its ToString text.
				target.xTexts[i].Text = (sample.getMeasurePoint(i).x==-999999d)?(""):(sample.getMeasurePoint(i).x.ToString());
				target.yTexts[i].Text = (sample.getMeasurePoint(i).y==-999999d)?(""):(sample.getMeasurePoint(i).y.ToString());
				target.zTexts[i].Text = (sample.getMeasurePoint(i).z==-999999d)?(""):(sample.getMeasurePoint(i).z.ToString());
			}
			// The angles are recomputed only after all point boxes are filled, so they reflect the
			// loaded measurement rather than the window's initial empty state.
			target.computeAngles();
		}
		/// <summary>
		/// receive input from input3
		/// </summary>
		/// <param name="target"></param>
		public void receiveInput3(int number, NewSampleInput3 target)
		{
			this.data.setMeasureName(number,target.textBox1.Text);
			// A new sample object replaces the stored one for this measurement index on every
			// call, so the stored values always match the window as last read.
			NewSample sample = new NewSample(this.data.numberOfBends + 2);
			for (int i = 0; i < this.data.numberOfBends + 2; i++)
			{
				sample.setMeasurePoint(i,target.getPoint(i));
			}
			this.data.setMeasureValues(number, sample);
		}
		/// <summary>
		/// fill input4 with data
		/// </summary>
		/// <param name="target"></param>
		public void fillInput4(NewSampleInput4 target)
		{

		}

		/// <summary>
		/// einen Schritt vorwärts
		/// </summary>
		public void nextNewSampleInput()
		{
			// opened is the step about to be shown. Step 2 opens input2, step numberOfMeasures + 3
			// opens input4, and every other step opens measurement opened - 3. Example with 2
			// measures: from step 3, opened is 4 and measurement 1 is shown.
			int opened = this.actualNewSampleInput + 1;
			if(opened == 2)
			{
				// The counter is raised before the new window is built, so it already names the
				// step now shown.
				this.actualNewSampleInput++;
				int dimension = this.data.numberOfBends;
				this.input2 = new NewSampleInput2(dimension,this);
				if(this.parent.IsMdiContainer == true)
					input2.MdiParent = parent;
				this.fillInput2(this.input2);
				this.input2.Location = this.location_;
				// The old window is closed only after the new one is set up and filled, just
				// before the new one is shown.
				this.lastWindow_.Close();
				this.input2.Show();
			}
			else
				if(opened == this.data.numberOfMeasures + 3)
			{
				this.actualNewSampleInput++;
				input4 = new NewSampleInput4(this);
				if(this.parent.IsMdiContainer == true)
					input4.MdiParent = this.parent;
				this.input4.Location = this.location_;
				this.lastWindow_.Close();
				this.input4.Show();
			}
			else
			{
				this.actualNewSampleInput++;
				// opened - 3 turns the step number into a zero-based measurement index: step 3 is
				// measurement 0.
				input3 = new NewSampleInput3(opened - 3,this.data.numberOfBends + 2,this);
				if(parent.IsMdiContainer == true)
					input3.MdiParent = parent;
				this.fillInput3(opened - 3,this.input3);
				this.lastWindow_.Close();
				this.input3.Location = this.location_;
				this.input3.Show();
			}
		}
		/// <summary>
		/// einen Schritt zurück
		/// </summary>
		public void prevNewSampleInput()
		{
			// opened is the step being returned to: 1 reopens input1 filled from the stored data,
			// 2 reopens input2, and any other value reopens measurement opened - 3. Example: from
			// input4 at step 5 with 2 measures, opened is 4 and measurement 1 is shown.
			int opened = this.actualNewSampleInput - 1;
			if(opened == 1)
			{
				this.actualNewSampleInput--;
				this.input1 = new NewSampleInput(this);
				if(this.parent.IsMdiContainer == true)
					input1.MdiParent = parent;
				// Unlike start(), the first window is refilled here so that the values entered
				// earlier reappear.
				this.fillInput1(this.input1);
				this.input1.Location = this.location_;
				this.lastWindow_.Close();
				this.input1.Show();
			}
			else
				if(opened == 2)
			{
				this.actualNewSampleInput--;
				int dimension = this.data.numberOfBends;
				this.input2 = new NewSampleInput2(dimension,this);
				if(parent.IsMdiContainer == true)
					input2.MdiParent = parent;
				this.fillInput2(this.input2);
				this.input2.Location = this.location_;
				this.lastWindow_.Close();
				this.input2.Show();
			}
			else
			{
				this.actualNewSampleInput--;
				this.input3 = new NewSampleInput3(opened - 3,this.data.numberOfBends + 2,this);
				if(parent.IsMdiContainer == true)
					input3.MdiParent = parent;
				this.fillInput3(opened - 3,this.input3);
				this.input3.Location = this.location_;
				// Here the new window is shown before the old one is closed, and focus is set last
				// because a control can only take focus once its form is visible.
				this.input3.Show();
				this.lastWindow_.Close();
				this.input3.textBox1.Focus();
			}
		}
		/// <summary>
		/// sagt, ob der Winkel angle für geometryName in der Datenbank mit gegebenem Radius existiert
		/// </summary>
		/// <returns></returns>
		public bool checkForAngle(double angle)
		{
			// The stored short name must be 1 to 10 characters; otherwise the answer is false
			// without asking the database.
			string geometryName = data.shortName;
			if(!this.checkValidGeometryName(geometryName))
				return false;
			double radius = data.radius;
			return this.bmfile_.checkAngle(geometryName,radius,angle);
		}
		/// <summary>
		/// testen, ob angle eine Zahl über dem Zielwinkel index ist
		/// </summary>
		/// <param name="angle"></param>
		/// <param name="index"></param>
		/// <returns></returns>
		public bool testAngle(double angle, int index)
		{
			string geometryName = data.shortName;
			if(!this.checkValidGeometryName(geometryName))
				return false;
			double radius = data.radius;
			string chargeName = data.chargeName;
			// The target angle at index comes from the second wizard step, so this check relies on
			// receiveInput2 having stored the angles.
			double targetAngle = data.getTargetAngle(index);
			return this.bmfile_.testAngle(geometryName,radius,chargeName,targetAngle,angle);
		}
		/// <summary>
		/// gültigkeit des namen feststellen
		/// geowindow nutzt diese methode 
		/// </summary>
		/// <param name="geometryName"></param>
		/// <returns></returns>
		public bool checkValidGeometryName(string geometryName)
		{
			// Geometry names are limited to 10 characters because the stored geometry keys reserve
			// exactly the first 10 characters for the name.
			if(geometryName.Length > 10)
				return false;
			if(geometryName.Length < 1)
				return false;
			return true;
		}
		/// <summary>
		/// sagen ob die Geomtetrie mit dem geg. Radius existiert (geometryName) : string, (radiusAsString) : string -> (true/false) : bool
		/// gibt true zurück, falls die Geometrie schon vorhanden ist
		/// geowindow nutzt diese methode
		/// </summary>
		/// <param name="geometryName"></param>
		/// <param name="radiusAsString"></param>
		/// <returns></returns>
		public bool checkForGeometry(string geometryName, string radiusAsString)
		{
			//prüfung auf länge etc. des namens
			if(!this.checkValidGeometryName(geometryName))
				return false;
			//prüfung auf zulässigkeit des radius
			if(!this.checkValidRadius(radiusAsString))
				return false;
			// Stored keys are the name padded to 10 characters followed by the radius in english
			// format, so the name is padded with spaces before it is compared. Example: "AB"
			// becomes "AB" plus 8 spaces and matches the first 10 characters of a key built by
			// constructGeometryName.
			bool nameOK = false,radiusOK = false;
			string name = String.Copy(geometryName);
			double radiusc;
			// The earlier checkValidRadius call guarantees that one of the two formats parses, so
			// the english Parse is reached only when the german attempt fails.
			if(!double.TryParse(radiusAsString,NumberStyles.Float,Constants.german, out radiusc))
				radiusc=Double.Parse(radiusAsString,NumberStyles.Float,Constants.english);
			while(name.Length < 10)
				name += " ";
			object[] geometryNames = this.getGeometryNames();
			if(geometryNames != null)
			{
				string testGeometryName;
				double testRadius = 0;
				for (int i = 0; i < geometryNames.Length; i++)
				{
					testGeometryName = (string)geometryNames[i];
					if(testGeometryName.Length > 10)
					{
						if(name==testGeometryName.Substring(0,10))
							nameOK=true;
					}
					if(testGeometryName.Length > 10)
					{
						// Everything after the first 10 characters is the radius;
						// NumberStyles.Float allows the trailing spaces that padding leaves.
						testRadius = Double.Parse(testGeometryName.Substring(10),NumberStyles.Float,Constants.english);
					}
					if(testRadius == radiusc)
						radiusOK = true;
					// Only a key whose name and radius both match gives true; the flags are reset
					// at the end of each iteration so a match is judged per key.
					if(radiusOK)
						if(nameOK)
					{
						return true;
					}
					nameOK = radiusOK = false;
				}
			}
			return false;
		}
		/// <summary>
		/// sagen ob radiusAsString ein gültiger Radius für geometryName im Geometriemodul ist
		/// </summary>
		/// <param name="radiusAsString"></param>
		/// <returns></returns>
		public bool checkValidRadius(string radiusAsString)
		{
			double radiusc;
			// The radius is valid when it parses in either the german or the english format; the
			// parsed value is not returned.
			if(!double.TryParse(radiusAsString,NumberStyles.Float,Constants.german, out radiusc))
				if(!double.TryParse(radiusAsString,NumberStyles.Float,Constants.english, out radiusc))
					return false;
			return true;
		}
		/// <summary>
		/// gültigkeit des namen feststellen
		/// chargeWindow nutzt diese methode 
		/// </summary>
		/// <param name="chargeName"></param>
		/// <returns></returns>
		public bool checkValidChargeName(string chargeName)
		{
			// Charge names may be 1 to 20 characters, matching the 20-character padding used when
			// comparing them in checkForCharge.
			if(chargeName.Length > 20)
				return false;
			if(chargeName.Length < 1)
				return false;
			return true;
		}
		/// <summary>
		/// sagen ob die Charge für die Geometrie mit dem geg. Radius existiert (geometryName) : string, (radiusAsString) : string, (chargeName) : string -> (true/false) : bool
		/// gibt true zurück, falls die Charge schon vorhanden ist
		/// chargeWindow nutzt diese methode
		/// </summary>
		/// <param name="geometryName"></param>
		/// <param name="radiusAsString"></param>
		/// <returns></returns>
		public bool checkForCharge(string geometryName, string radiusAsString, string chargeName)
		{
			if(!this.checkValidGeometryName(geometryName))
				return false;
			if(!this.checkValidRadius(radiusAsString))
				return false;
			if(!this.checkValidChargeName(chargeName))
				return false;
			double radiusc = 0;
			if(!Double.TryParse(radiusAsString,NumberStyles.Float,Constants.german, out radiusc))
				radiusc=Double.Parse(radiusAsString,NumberStyles.Float,Constants.english);
			string name = String.Copy(geometryName);
			string charge = String.Copy(chargeName);
			// Both names are padded with spaces, the geometry to 10 and the charge to 20
			// characters, because the stored names are compared in that padded form.
			while(name.Length < 10)
				name += " ";
			while(charge.Length < 20)
				charge += " ";
			object[] geometryNames = this.getGeometryNames();
			for (int i = 0; geometryNames != null && i < geometryNames.Length; i++)
			{
				// A key matches when its first 10 characters equal the padded name and the rest
				// parses, in english format, to the same radius; only then are its charges
				// searched.
				if ((name == ((string)geometryNames[i]).Substring(0,10)) &&
					(radiusc == Double.Parse(((string)geometryNames[i]).Substring(10), NumberStyles.Float, Constants.english)))
				{
					object[] chargeNames = this.getChargeNames((string)geometryNames[i]);
					for (int j = 0; j < chargeNames.Length; j++)
					{
						// A charge counts as present only on an exact match with the 20-character
						// padded charge name.
						if((string)chargeNames[j] == charge)
							return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// führt die Datenbankänderung aus
		/// </summary>
		/// <returns></returns>
		public bool commitDataBaseChange(string how)
		{
			// This changes the working directory of the whole process, and the external program
			// started below inherits it.
			Directory.SetCurrentDirectory(ProgramConfiguration.EXTERNAL_PROG_1_PATH);
			// The how argument selects the path; any string other than the two handled here ends
			// in UnknownStringException.
			if(how == "Use PeMoe")
			{
				string geometryName = this.data.shortName;
				double radius = this.data.radius;
				string chargeName = this.data.chargeName;

				YesNoDialog ynd = new YesNoDialog();
				// The radius is passed as english text so that checkForGeometry and checkForCharge
				// parse it back to the same value.
				if(this.checkForGeometry(geometryName,radius.ToString(Constants.english)) == false)
				{
					ynd.Text = "Neue Geometrie-Klasse?";
					ynd.setText("Die Geometrie \n\"" + this.constructGeometryName(geometryName,radius) + "\"\nist noch nicht vorhanden. Wollen Sie jetzt eine neue Geometrie erzeugen?");
					// Declining to create a new geometry or charge returns false before any file
					// is written.
					if(ynd.ShowDialog(input4)!=DialogResult.Yes)
						return false;
				}
				if(this.checkForCharge(geometryName,radius.ToString(Constants.english),chargeName) == false)
				{
					ynd.Text = "Neue Chargen-Klasse?";
					ynd.setText("Die Charge \n\"" + chargeName + "\"\nist noch nicht vorhanden. Wollen Sie jetzt eine neue Charge erzeugen?");
					ynd.ShowDialog(input4);
					if(ynd.DialogResult != DialogResult.Yes)
						return false;
				}
				{
					// The current database and the sample parameters are written to files in the
					// external program's folder before it is started.
					string filename = ProgramConfiguration.EXTERNAL_PROG_1_PATH + "BASIS.DAT";
					string filename2 = ProgramConfiguration.EXTERNAL_PROG_1_PATH + "RBPARAM.DAT";
					FileStream bendDBFileStream = BMFile.openFile(filename,FileMode.Create);
					if(bendDBFileStream == null)
					{
						new ErrorDialog("Kann Datenbank nicht speichern. Die Datei \""+filename+"\" konnte nicht angelegt werden.").ShowDialog(input4);
						return false;
					}
					else
					{
						StreamWriter bendDBStreamWriter = new StreamWriter(bendDBFileStream);
						if(bendDBStreamWriter == null)
						{
							new ErrorDialog("Kann Datenbank nicht speichern. Es bestehen keine Schreibrechte zum Anlegen der Datei \""+filename+"\"!").ShowDialog(input4);
							bendDBFileStream.Close();
							return false;
						}
						else
						{
							// exportDataBase reports failure through its return value, and both
							// streams are then closed before returning false.
							if(!this.bmfile_.exportDataBase(bendDBStreamWriter))
							{
								new ErrorDialog("Kann Datenbank nicht speichern. Es trat ein Fehler auf beim Umformen der Werte -> Bitte Programmierfehler beheben.").ShowDialog(input4);
								bendDBStreamWriter.Close();
								bendDBFileStream.Close();
								return false;
							}
							else
							{
								// Flushing and closing before the external program starts means
								// the full file contents are on disk when it runs.
								bendDBStreamWriter.Flush();
								bendDBFileStream.Flush();
								bendDBStreamWriter.Close();
								bendDBFileStream.Close();
							}
						}
					}
					FileStream bendDBFileStream2 = BMFile.openFile(filename2,FileMode.Create);
					if(bendDBFileStream2 == null)
					{
						new ErrorDialog("Kann Datenbank nicht speichern. Die Datei \""+filename2+"\" konnte nicht angelegt werden.").ShowDialog(input4);
						return false;
					}
					else
					{
						StreamWriter bendDBStreamWriter2 = new StreamWriter(bendDBFileStream2);
						if(bendDBStreamWriter2 == null)
						{
							new ErrorDialog("Kann Datenbank nicht speichern. Es bestehen keine Schreibrechte zum Anlegen der Datei \""+filename2+"\"!").ShowDialog(input4);
							bendDBFileStream2.Close();
							return false;
						}
						else
						{
							// The second file holds the entered sample data in the format
							// StringExporter writes, not the database.
							StringExporter.writeRBPARAM1(this.data,bendDBStreamWriter2);
							bendDBStreamWriter2.Flush();
							bendDBStreamWriter2.Close();
							bendDBFileStream2.Close();
						}
					}
				}
				Process proc = Process.Start(
					ProgramConfiguration.EXTERNAL_PROG_1_PATH + ProgramConfiguration.EXTERNAL_PROG_1_NAME);
				// The call blocks until the external program exits, so the files read below hold
				// its final output.
				proc.WaitForExit();
				{
					string filename = ProgramConfiguration.EXTERNAL_PROG_1_PATH + "BASIS.DAT";
					FileStream bendDBFileStream = BMFile.openFile(filename,FileMode.Open);
					if(bendDBFileStream == null)
					{
						new ErrorDialog("Kann Datenbank nicht speichern. Die Datei \""+filename+"\" konnte nicht geöffnet werden.").ShowDialog(input4);
						return false;
					}
					else
					{
						StreamReader bendDBStreamReader = new StreamReader(bendDBFileStream);
						if(bendDBStreamReader == null)
						{
							new ErrorDialog("Kann Datenbank nicht speichern. Es bestehen keine Leserechte zum Anlegen der Datei \""+filename+"\"!").ShowDialog(input4);
							bendDBFileStream.Close();
							return false;
						}
						else
						{
							try
							{
								// The database in memory is replaced by the contents of the file
								// as it stands after the external program has run.
								this.bmfile_.importDataBase(bendDBStreamReader);
							}
							catch(Exception e)
							{
								Console.WriteLine(e.Message);
								new ErrorDialog("Kann Datenbank nicht speichern. Es trat ein Fehler auf beim Re-Importieren der Datenbank -> Bitte Programmierfehler beheben.").ShowDialog(input4);
								bendDBStreamReader.Close();
								bendDBFileStream.Close();
								return false;
							}
							bendDBStreamReader.Close();
							bendDBFileStream.Close();
						}
					}
				}
				{
					string filename = ProgramConfiguration.EXTERNAL_PROG_1_PATH + "error.dat";
					FileStream bendDBFileStream = BMFile.openFile(filename,FileMode.Open);
					if(bendDBFileStream == null)
					{
						new ErrorDialog("Fehler beim Ausführen des Befehls. Die Datei \""+filename+"\" konnte nicht geöffnet werden.").ShowDialog(input4);
						return false;
					}
					else
					{
						StreamReader bendDBStreamReader = new StreamReader(bendDBFileStream);
						if(bendDBStreamReader == null)
						{
							new ErrorDialog("Fehler beim Ausführen des Befehls. Es bestehen keine Leserechte zum Anlegen der Datei \""+filename+"\"!").ShowDialog(input4);
							bendDBFileStream.Close();
							return false;
						}
						else
						{
							int number = 0;
							// The error file must start with a number; a nonzero value means the
							// program reported an error, while a read failure is treated as a file
							// that cannot be interpreted.
							if(StringImporter.readFromStream(out number,10,true,bendDBStreamReader))
							{
								if(number != 0)
								{
									//Die Datei rlog.dat komplett auslesen, wenn existent
									string[] listOfErrors = null;
									bool gotFile = false;
									string filename2 = ProgramConfiguration.EXTERNAL_PROG_1_PATH + "rlog.dat";
									// The log file is optional; when it exists and has at least
									// one line, those lines are shown in the error dialog instead
									// of the plain message.
									FileStream bendDBFileStream2 = System.IO.File.Exists(filename2) ? System.IO.File.Open(filename2,FileMode.Open) : null;
									if(bendDBFileStream2 != null)
									{
										StreamReader bendDBStreamReader2 = new StreamReader(bendDBFileStream2);
										if(bendDBStreamReader2 != null)
										{
											listOfErrors = StringImporter.readLinesFromStream(bendDBStreamReader2);
											if(listOfErrors.Length > 0)
												gotFile= true;
										}
										bendDBStreamReader2.Close();
										bendDBFileStream2.Close();
									}
									string fehlermeldung = "Fehler in Datenbank (Error " + number.ToString() + ")";
									if(gotFile==true)
										new ErrorDialog(listOfErrors, "Fehler",fehlermeldung).ShowDialog(input4);
									else
										new ErrorDialog(fehlermeldung, "Fehler",fehlermeldung).ShowDialog(input4);
									bendDBStreamReader.Close();
									bendDBFileStream.Close();
									return false;
								}
							}
							else
							{
								new ErrorDialog("Fehler beim Ausführen des Befehls. Der Inhalt der Datei \""+filename+"\" konnte nicht richtig interpretiert werden!").ShowDialog(input4);
								bendDBStreamReader.Close();
								bendDBFileStream.Close();
								return false;
							}
							bendDBStreamReader.Close();
							bendDBFileStream.Close();
						}
					}
				}
				// Reached only when export, external run, re-import and the error check have all
				// succeeded.
				MessageBox.Show(this.parent,"Der Eintrag wurde in die Datenbank eingefügt!","Eintrag erfolgreich");
				this.input4.Close();
				// Curve parameters are recalculated only after the re-imported database is in
				// place.
				this.bmfile_.recalculateCurveParameters();
				
				return true;
			}
			else if(how == "Use BendLibrary")
			{
				// This path asks the same questions about a new geometry or charge as the first
				// path but writes no files and runs no external program.
				string geometryName = this.data.shortName;
				double radius = this.data.radius;
				string chargeName = this.data.chargeName;
				YesNoDialog ynd = new YesNoDialog();
				if(this.checkForGeometry(geometryName,radius.ToString(Constants.english)) == false)
				{
					ynd.Text = "Neue Geometrie-Klasse?";
					ynd.setText("Die Geometrie \n\"" + this.constructGeometryName(geometryName,radius) + "\"\nist noch nicht vorhanden. Wollen Sie jetzt eine neue Geometrie erzeugen?");
					if(ynd.ShowDialog()!=DialogResult.Yes)
						return false;
				}
				if(this.checkForCharge(geometryName,radius.ToString(Constants.english),chargeName) == false)
				{
					ynd.Text = "Neue Chargen-Klasse?";
					ynd.setText("Die Charge \n\"" + chargeName + "\"\nist noch nicht vorhanden. Wollen Sie jetzt eine neue Charge erzeugen?");
					ynd.ShowDialog();
					if(ynd.DialogResult != DialogResult.Yes)
						return false;
				}
				if(!this.checkForGeometry(geometryName,radius.ToString(Constants.english)))
				{
					MessageBox.Show("Der Eintrag wurde in die Datenbank eingefügt!","Eintrag erfolgreich");
					return true;
				}
				if(!this.checkForCharge(geometryName,radius.ToString(Constants.english),chargeName))
				{
					MessageBox.Show("Der Eintrag wurde in die Datenbank eingefügt!","Eintrag erfolgreich");
					return true;
				}
				MessageBox.Show("Der Eintrag wurde in die Datenbank eingefügt!","Eintrag erfolgreich");
				return true;
			}
			throw new UnknownStringException(how);
		}
		/// <summary>
		/// baut aus den Teilen einen Geometrienamen zusammen
		/// </summary>
		/// <param name="geoName"></param>
		/// <param name="radius"></param>
		/// <returns></returns>
		public string constructGeometryName(string geoName, double radius)
		{
			// Builds a key in the stored layout: the name padded to 10 characters, then the radius
			// in english format padded to 10. Example: "AB" and 2.5 give "AB" plus 8 spaces
			// followed by "2.5" plus 7 spaces. Longer names are not cut.
			string name = geoName;
			while(name.Length < 10)
			{
				name += " ";
			}
			string radiusAsString = radius.ToString(Constants.english);
			while(radiusAsString.Length < 10)
			{
				radiusAsString += " ";
			}
			return String.Copy(name + radiusAsString);
		}
	}
}
