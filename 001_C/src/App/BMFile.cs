namespace BendLibrary.App
{
	using System;
	using BendLibrary;
	using BendLibrary.Dialogs;
	using BendLibrary.Enums;
	using BendLibrary.Data;
	using BendLibrary.IO;
	using Exceptions = BendLibrary.Exceptions;
	using BendLibrary.Config;
	using System.IO;
	using CurveParameters = BendLibrary.Data.CurveParameters;

	/// <summary>
	/// Listing type: Class
	/// Used in: BendManager.App.BendManagerFile
	/// Reference type: Inheritance
	/// Access modifier: Public
	/// Purpose:
	/// This is the public interface for the BendManager. It ensures some basic functionality such as saving from and 
	/// loading to a file, accessing specific data from inside the data base, manipulating the data base content and doing
	/// the re-calculation of the curve parameters. It works mainly on the current evaluated PipeSet (without having to care about
	/// the data-base itself) and the data-base itself.
	/// </summary>
	public class BMFile
	{
		#region protected members

		protected string fileName_;
		/// <summary>
		/// "." resolves against the current working directory, which the recalculation and check
		/// methods change.
		/// </summary>
		protected string filePath_=".";
		protected DataBase dataBase_;
		protected bool hasBeenSaved_ = false;

		#endregion protected members

		private AbstractMainWindow owner_;
		
		#region public properties

		/// <summary>
		/// editable name property
		/// </summary>
		public virtual string fileName 
		{
			get
			{
				return fileName_;
			}
			set
			{
				fileName_=value;
			}
		}

		/// <summary>
		/// editable file-path property
		/// </summary>
		public virtual string filePath 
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

		/// <summary>
		/// indicates whether this file has been saved once before or still has not been saved yet
		/// </summary>
		public virtual bool hasBeenSaved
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

		#endregion public properties

		#region constructors

		/// <summary>
		/// Constructor of the class
		/// </summary>
		/// <param name="owner">an Form-class object that represents the owner of this object</param>
		/// <param name="name">the filename as a string</param>
		public BMFile(AbstractMainWindow owner, string name)
		{
			fileName_ = name;
			this.owner_ = owner;
			// Every file starts with an empty data base; a load later replaces this object.
			dataBase_ = new DataBase();
		}

		#endregion constructors

		#region treatement of files

		/// <summary>
		/// opens a file of the external application
		/// </summary>
		/// <returns>the stream, or null if the file does not exist or cannot be opened or created</returns>
		public static FileStream openFile(string fileName, FileMode mode)
		{
			// Only I/O and access errors are turned into null; other exceptions from File.Open,
			// such as those for an invalid path, reach the caller.
			try
			{
				return File.Open(fileName,mode);
			}
			catch(IOException)
			{
				return null;
			}
			catch(UnauthorizedAccessException)
			{
				return null;
			}
		}

		//-----------------------REEVALUATION begin-----------------//
		
		/// <summary>
		/// This method construct a array of string from the comment-values for the current sample
		/// so that the will show up in the WorkView
		/// </summary>
		/// <param name="sample">the sample to take the comment-information from</param>
		/// <returns>the string array for the reformatted comment</returns>
		private string[] constructComment(PipeSample sample)
		{
			// Starts at 1 so that, after one increment per appended newline, it equals the number
			// of pieces the text splits into.
			int NUMBER_OF_COMMENTLINES=1;
			System.Text.StringBuilder commentBuilder=new System.Text.StringBuilder("");
			int numberOfPts = sample.AKO.GetLength(0);
			commentBuilder.Append("Meta-Informationen zur Probe:\n");
			NUMBER_OF_COMMENTLINES++;
			if(numberOfPts > 0)
			{
				commentBuilder.Append("1.Messpunkt:\n");
				NUMBER_OF_COMMENTLINES++;
				commentBuilder.Append(" X=");
				commentBuilder.Append(sample.AKO[0][0].ToString());
				commentBuilder.Append(" / Y=");
				commentBuilder.Append(sample.AKO[0][1].ToString());
				commentBuilder.Append(" / Z=");
				commentBuilder.Append(sample.AKO[0][2].ToString());
				commentBuilder.Append("\n");
				NUMBER_OF_COMMENTLINES++;
			}
			double v;
			double ux,uy,uz,vx,vy,vz,unorm,vnorm;
			// Only interior points have both a predecessor and a successor, so only points 2 to
			// n-1 get an angle; the first and last point are written by the blocks before and
			// after this loop.
			for(int i=1; i<(numberOfPts-1); i++)
			{
				commentBuilder.Append((i+1).ToString());
				commentBuilder.Append(".Messpunkt:\n");
				NUMBER_OF_COMMENTLINES++;
				commentBuilder.Append(" X=");
				commentBuilder.Append(sample.AKO[i][0].ToString());
				commentBuilder.Append(" / Y=");
				commentBuilder.Append(sample.AKO[i][1].ToString());
				commentBuilder.Append(" / Z=");
				commentBuilder.Append(sample.AKO[i][2].ToString());
				commentBuilder.Append("\n");
				NUMBER_OF_COMMENTLINES++;
				ux = sample.AKO[i-1][0];
				vx = sample.AKO[i][0];
				uy = sample.AKO[i-1][1];
				vy = sample.AKO[i][1];
				uz = sample.AKO[i-1][2];
				vz = sample.AKO[i][2];
				// u now points from the current point back to the previous one, and v (after the
				// next three lines) from the current point to the next one.
				ux-= vx;
				uy-= vy;
				uz-= vz;
				vx = sample.AKO[i+1][0] - vx;
				vy = sample.AKO[i+1][1] - vy;
				vz = sample.AKO[i+1][2] - vz;
				unorm = Math.Sqrt(ux*ux + uy*uy + uz*uz);
				vnorm = Math.Sqrt(vx*vx + vy*vy + vz*vz);
				// A zero length means two neighbouring points coincide; the angle is undefined
				// there, so only the coordinates of that point are written.
				if((vnorm != 0) && (unorm != 0))
				{
					v = (ux*vx + uy*vy + uz*vz) / (unorm*vnorm);
					// Rounding can push the cosine slightly outside [-1, 1], where Math.Acos
					// returns NaN, so it is clamped first.
					if(v < -1.0)
					{
						v = -1.0;
					}
					else if(v > 1.0)
					{
						v = 1.0;
					}
					// Bend angle in degrees: collinear points give cosine -1, acos 180° and a bend
					// of 0°; a right angle gives acos 90° and a bend of 90°. vy and vz are reused
					// here as plain temporaries.
					vy = 180 - 180*Math.Acos(v) / System.Math.PI;
					// PHIH is indexed from the first interior point, so point i uses PHIH[i-1];
					// the springback is the target angle minus the measured angle, e.g. 90 - 87.5
					// = 2.5°.
					vz = sample.PHIH[i-1] - vy;
					commentBuilder.Append(" Winkel: ");
					commentBuilder.Append(string.Format("{0:##0.000}",vy) + "°");
					commentBuilder.Append("\n");
					NUMBER_OF_COMMENTLINES++;

					commentBuilder.Append(" Sollwinkel: ");
					commentBuilder.Append(string.Format("{0:##0.000}",sample.PHIH[i-1]) + "°");
					commentBuilder.Append("\n");
					NUMBER_OF_COMMENTLINES++;

					commentBuilder.Append(" Rückverformung: ");
					commentBuilder.Append(string.Format("{0:##0.000}",vz) + "°");
					commentBuilder.Append("\n");
					NUMBER_OF_COMMENTLINES++;
				}
			}
			// Guarded with > 1 so that a sample with a single point does not list that point
			// twice.
			if(numberOfPts > 1)
			{
				commentBuilder.Append(numberOfPts.ToString());
				commentBuilder.Append(".Messpunkt:\n");
				NUMBER_OF_COMMENTLINES++;
				commentBuilder.Append(" X=");
				commentBuilder.Append(sample.AKO[numberOfPts-1][0].ToString());
				commentBuilder.Append(" / Y=");
				commentBuilder.Append(sample.AKO[numberOfPts-1][1].ToString());
				commentBuilder.Append(" / Z=");
				commentBuilder.Append(sample.AKO[numberOfPts-1][2].ToString());
				commentBuilder.Append("\n");
				NUMBER_OF_COMMENTLINES++;
			}
			// The split limit equals the number of newlines plus one, so the text after the final
			// newline is kept as a last, empty element instead of being split further.
			return commentBuilder.ToString().Split(new char[]{'\n'},NUMBER_OF_COMMENTLINES);
		}

		/// <summary>
		/// This method performs a re-evaluation of the curve parameter values out of the current data base.
		/// How it works is:
		/// 1. it exports the currently set data base into the basis.dat file
		/// 2. writes out a RBPARAM-configuration-file that ensures the calculation of all curve-types
		/// 3. starts the re-evaluation of the curve parameters with the external application
		/// 4. reads the re-evaluated basis.dat data base-file back into the local data base
		/// </summary>
		/// <returns>indicates whether everything went fine or there was an error. In this case the user will be shown a error-message</returns>
		public virtual bool recalculateCurveParameters()
		{
			// Set the path to the external application to work in this directory AND to write
			// the log, basis and rbp files in that directory.
			Directory.SetCurrentDirectory(ProgramConfiguration.EXTERNAL_PROG_1_PATH);
			// Paths are built by plain concatenation, so EXTERNAL_PROG_1_PATH must end with a
			// directory separator.
			string basisFileName = ProgramConfiguration.EXTERNAL_PROG_1_PATH+"BASIS.DAT";
			string rbpFileName = ProgramConfiguration.EXTERNAL_PROG_1_PATH+"RBPARAM.DAT";

			// first save the base into the external app directory;
			FileStream inOut = openFile(basisFileName,FileMode.Create);
			if(inOut == null)
			{
				new ErrorDialog("Fehler beim Ausführen des Befehls. Die Datei \""+basisFileName+"\" konnte nicht angelegt werden.").ShowDialog();
				return false;
			}
			StreamWriter sw = new StreamWriter(inOut);
			if(sw == null)
			{
				new ErrorDialog("Fehler beim Ausführen des Befehls. Es bestehen keine Schreibrechte zum Anlegen der Datei \""+basisFileName+"\"!").ShowDialog();
				inOut.Close();
				return false;
			}
			if(!exportDataBase(sw))
			{
				new ErrorDialog("Fehler beim Ausführen des Befehls. Es trat ein Fehler auf beim Umformen der Werte -> Bitte Programmierfehler beheben.").ShowDialog();
				sw.Close();
				inOut.Close();
				return false;
			}
			sw.Flush();
			inOut.Flush();
			sw.Close();
			inOut.Close();
			// copy the RBP.DAT data-file here
			FileStream inOut2 = openFile(rbpFileName,FileMode.Create);
			if(inOut2 == null)
			{
				new ErrorDialog("Fehler beim Ausführen des Befehls. Die Datei \""+rbpFileName+"\" konnte nicht angelegt werden.").ShowDialog();
				return false;
			}
			StreamWriter sw2 = new StreamWriter(inOut2);
			if(sw2 == null)
			{
				new ErrorDialog("Fehler beim Ausführen des Befehls. Es bestehen keine Schreibrechte zum Anlegen der Datei \""+rbpFileName+"\"!").ShowDialog();
				inOut2.Close();
				return false;
			}
			// Unlike checkDataBase, this writes the parameter file from the current data base so
			// that all curve types are recalculated.
			StringExporter.writeRBPARAM3(dataBase_,sw2);
			sw2.Flush();
			sw2.Close();
			inOut2.Close();
			// start the calculator
			System.Diagnostics.Process p = System.Diagnostics.Process.Start(ProgramConfiguration.EXTERNAL_PROG_1_PATH+ProgramConfiguration.EXTERNAL_PROG_1_NAME);
			// Blocks the calling thread until the external program ends; the file is only read
			// back after that.
			p.WaitForExit();
			// import the changes into the datbase knowing first that no error has been occured
			FileStream inOut3 = openFile(basisFileName,FileMode.Open);
			if(inOut3 == null)
			{
				new ErrorDialog("Fehler beim Ausführen des Befehls. Die Datei \""+basisFileName+"\" konnte nicht geöffnet werden.").ShowDialog();
				return false;
			}
			StreamReader sr = new StreamReader(inOut3);
			if(sr == null)
			{
				new ErrorDialog("Fehler beim Ausführen des Befehls. Es bestehen keine Leserechte zum Anlegen der Datei \""+basisFileName+"\"!").ShowDialog();
				inOut3.Close();
				return false;
			}
			try 
			{
				// importDataBase replaces the data base only after a complete load, so on failure
				// the previous data is kept.
				importDataBase(sr);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
				new ErrorDialog("Fehler beim Ausführen des Befehls. Es trat ein Fehler auf beim Re-Importieren der Datenbank -> Bitte Programmierfehler beheben.").ShowDialog();
				sr.Close();
				inOut3.Close();
				return false;
			}
			sr.Close();
			inOut3.Close();
			return true;
		}

		#endregion //-------------REEVALUATION end-------------------------//

		#region geometry, charge & sample access

		/// <summary>
		/// finds the index of a geometry-class object
		/// </summary>
		/// <param name="geometryName">the geometry-name properties value to look for</param>
		/// <param name="radius">the radius properties value to look for</param>
		/// <returns>the index as an integer value</returns>
		public int findGeometry(string geometryName, double radius)
		{
			return dataBase_.findGeometry(geometryName, radius);
		}

		/// <summary>
		/// finds the index of a charge-class object depending on the specified indice of the geometry-class object
		/// </summary>
		/// <param name="geoIndex">the specified geometry-class object indice</param>
		/// <param name="chargeName">the charge-name properties value to look for</param>
		/// <returns>the index as an integer value</returns>
		public int findCharge(int geoIndex, string chargeName)
		{
			return dataBase_.findCharge(geoIndex, chargeName);
		}

		/// <summary>
		/// finds the index of a sample-class object depending on the indices of the geometry-class object and the charge-class object
		/// </summary>
		/// <param name="geoIndex">the specified geometry-class object indice</param>
		/// <param name="chaIndex">the specified charge-class object indice</param>
		/// <param name="sampleName">the sample-name properties value to look for</param>
		/// <returns>the index as an integer value</returns>
		public int findSample(int geoIndex, int chaIndex, string sampleName)
		{
			return dataBase_.findSample(geoIndex, chaIndex, sampleName);
		}

		/// <summary>
		/// changes a geometry on the basis of its inices
		/// </summary>
		/// <param name="geoIndex">the geometry-object to access in the data-base</param>
		/// <param name="newName">the new name for the geometry</param>
		/// <param name="newRadius">the new radius for the geometry</param>
		/// <returns>indicates if everything was allright or geometry already existed</returns>
		public bool changeGeometry(int geoIndex, string newName, double newRadius)
		{
			return dataBase_.changeGeometry(geoIndex, newName, newRadius);
		}

		/// <summary>
		/// changes a charge on the basis of its indices
		/// </summary>
		/// <param name="geoIndex">the geometry-object to access in the data-base</param>
		/// <param name="chaIndex">the charge-object to access in the data-base</param>
		/// <param name="newName">the new name for the charge</param>
		/// <returns>the result of the data base</returns>
		public bool changeCharge(int geoIndex, int chaIndex, string newName)
		{
			return dataBase_.changeCharge(geoIndex, chaIndex, newName);
		}

		/// <summary>
		/// accesss the sample data in db and returns copy of it
		/// </summary>
		/// <param name="geoIndex">indice for geometry</param>
		/// <param name="chaIndex">indice for charge</param>
		/// <param name="samIndex">indice for sample</param>
		/// <returns>PipeSample object - copy of pipesample in db</returns>
		public PipeSample getSampleCopy(int geoIndex, int chaIndex, int samIndex)
		{
			return dataBase_.getSampleCopy(geoIndex,chaIndex,samIndex);
		}
		
		/// <summary>
		/// changes sample-data on the basis of its indices
		/// </summary>
		/// <param name="geoIndex">the geometry-object to access in the data-base</param>
		/// <param name="chaIndex">the charge-object to access in the data-base</param>
		/// <param name="samIndex">the sample-object to access in the data-base</param>
		/// <param name="sample">the new values for sample</param>
		public void changeSample(int geoIndex, int chaIndex, int samIndex, PipeSample sample)
		{
			dataBase_.changeSample(geoIndex,chaIndex,samIndex,sample);
		}
		
		/// <summary>
		/// Gives the curve-parameters values back
		/// </summary>
		/// <param name="curveType">the curve-type (1,2 or 3) to take the parameters from: no typesafe datatype since it is comming from corresponding GUI tabpage numer +1</param>
		/// <param name="geometryName">the geometry-name properties value as a flag to access charge</param>
		/// <param name="geometryRadius">the geometry-radius properties value as a flag to access charge</param>
		/// <param name="chargeName">the charge-name properties value to access delivered curve-parameters</param>
		/// <param name="c">the coefficient typed as a double</param>
		/// <param name="n">the exponent typed as a double</param>
		/// <param name="d">the constant summand typed as a double</param>
		public void getCurveParameters(int curveType,
			string geometryName,double geometryRadius,string chargeName,
			out double c,out double n,out double d)
		{
			int geoIndex = findGeometry(geometryName,geometryRadius);
			int chaIndex = findCharge(geoIndex,chargeName);
			dataBase_.getCurveParameters(curveType,geoIndex,chaIndex,out c,out n,out d);
		}

		/// <summary>Gives the angle values back
		/// </summary>
		/// <param name="geometryName">the geometry-name properties value as a flag to access</param>
		/// <param name="geometryRadius">the geometry-radius properties value as a flag to access</param>
		/// <returns>the array of angles as double objects</returns>
		public System.Collections.ArrayList getAngles(string geometryName, double geometryRadius)
		{
			int geoIndex = findGeometry(geometryName,geometryRadius);
			// An unknown geometry yields null rather than an empty list.
			if(geoIndex == -1)
				return null;
			return dataBase_.getAngles(geoIndex);
		}
		
		/// <summary>
		/// Gets the geometry name on the basis of its indice.
		/// </summary>
		/// <param name="geoIndex">the index to get the geometry name</param>
		/// <returns>the geometry name typed as a string</returns>
		public string getGEOSPEZ(int geoIndex)
		{
			return dataBase_.getGEOSPEZ(geoIndex);
		}
		
		/// <summary>
		/// Gets the radius on the basis of its indice.
		/// </summary>
		/// <param name="geoIndex">the index to get the radius</param>
		/// <returns>the radius typed as double</returns>
		public double getRADI(int geoIndex)
		{
			return dataBase_.getRADI(geoIndex);
		}

		/// <summary>
		/// Gets the charge name on the basis of its indice.
		/// </summary>
		/// <param name="geoIndex">the index to get the geometry name</param>
		/// <param name="chaIndex">the index to get the charge name</param>
		/// <returns>the charge name typed as a string</returns>
		public string getCHSPEZ(int geoIndex, int chaIndex)
		{
			return dataBase_.getCHSPEZ(geoIndex,chaIndex);
		}
		
		
		/// <summary>
		/// deletes a geometry from inside the data base and all corresponding stuff
		/// </summary>
		/// <param name="geoIndex">the geometry-object to access in the data-base</param>
		/// <returns>the result of the data base</returns>
		public bool deleteGeometry(int geoIndex)
		{
			return dataBase_.deleteGeometry(geoIndex);
		}

		/// <summary>
		/// deletes a charge from inside the data base and all corresponding stuff
		/// </summary>
		/// <param name="geoIndex">the geometry-object to access in the data-base</param>
		/// <param name="chaIndex">the charge-object to access in the data-base</param>
		/// <returns>the result of the data base</returns>
		public bool deleteCharge(int geoIndex, int chaIndex)
		{
			return dataBase_.deleteCharge(geoIndex, chaIndex);
		}

		/// <summary>
		/// deletes a sample from inside the data base and all corresponding stuff
		/// </summary>
		/// <param name="geoIndex">the geometry-object to access in the data-base</param>
		/// <param name="chaIndex">the charge-object to access in the data-base</param>
		/// <param name="samIndex">the sample-object to access in the data-base</param>
		/// <returns>the result of the data base</returns>
		public bool deleteSample(int geoIndex, int chaIndex, int samIndex)
		{
			return dataBase_.deleteSample(geoIndex, chaIndex, samIndex);
		}

		/// <summary>
		/// Inserts a geometry onto the first place in the data base
		/// series checks are done here to be sure that no overwriting is done
		/// </summary>
		/// <param name="newGeometry">the geometry to insert</param>
		/// <returns>indicates if everything was allright or geometry already existed</returns>
		public bool insertGeometry(PipeGeometry newGeometry)
		{
			return dataBase_.insertGeometry(newGeometry);
		}

		/// <summary>
		/// Inserts a charge onto the first place in the data base
		/// series checks are done here to be sure that no overwriting is done
		/// </summary>
		/// <param name="geometryName">the geometry-name property value to specify which geometry-object to use</param>
		/// <param name="radius">the radius property value to specify which geometry-object to use</param>
		/// <param name="newCharge">the ready to use charge-object to insert</param>
		/// <returns>indicates if everything was allright or charge already existed</returns>
		public bool insertCharge(string geometryName, double radius, PipeCharge newCharge)
		{
			return dataBase_.insertCharge(geometryName,radius,newCharge);
		}

		/// <summary>
		/// inserts a new sample (and also charge and geometry - if neccessary)
		/// </summary>
		/// <param name="geometryName">the geometry name for the new sample set</param>
		/// <param name="radius">the radius for the new sample set</param>
		/// <param name="chargeName">the charge name for the new sample</param>
		/// <param name="newSample">the new sample object to be added to the sample set</param>
		/// <returns>true, if the samle was inserted; false if aready existing</returns>
		public bool insertSample(string geometryName, double radius, string chargeName, PipeSample newSample)
		{
			return dataBase_.insertSample(geometryName,radius,chargeName,newSample);
		}
		
		/// <summary>
		/// checks a given angle-set for rightness
		/// </summary>
		/// <param name="geometryName">the property value geometryname to access the corresponding set of angles</param>
		/// <param name="radius">the property value radius to access the corresponding set of angles</param>
		/// <param name="angles">the array of double objects of the angles to test for rightness</param>
		/// <returns>indicates whether the angles are OK or not</returns>
		public bool checkAngles(string geometryName, double radius, double[] angles)
		{
			int geoIndex = findGeometry(geometryName,radius);
			// An unknown geometry fails here, whereas checkAngle and testAngle let it pass.
			if(geoIndex == -1)
				return false;
			PipeGeometry geo = (PipeGeometry)dataBase_.allGeometries[geoIndex];
			foreach (double workDouble1 in angles)
			{
				foreach (double workDouble2 in geo.PHI)
				{
					// Exactly equal angles pass, because an angle already in the set is allowed;
					// an angle that is close but not equal is rejected. With an epsilon of 0.5 and
					// a stored 90, the value 90.3 fails and 90 passes.
					if(		workDouble1 != workDouble2
						&&	System.Math.Abs(workDouble1-workDouble2) <= ProgramConfiguration.AngleEpsilon)
						return false;
					
				}
			}
			return true;
		}

		/// <summary>
		/// checks a specific angle on the corresponding angle set
		/// </summary>
		/// <param name="geometryName">the geometry-name properties value to access geometry</param>
		/// <param name="radius">the radius properties value to access geometry</param>
		/// <param name="angle">the angle to check typed as a double object</param>
		/// <returns>indicates whether the angle is OK or not</returns>
		public bool checkAngle(string geometryName, double radius, double angle)
		{
			int geoIndex = findGeometry(geometryName,radius);
			// With no geometry there is no angle set to collide with, so the angle is accepted.
			if(geoIndex == -1)
				return true;
			PipeGeometry geo = (PipeGeometry)dataBase_.allGeometries[geoIndex];
			foreach (double workDouble in geo.PHI)
			{
				if(		angle != workDouble
					&&	System.Math.Abs(angle-workDouble) <= ProgramConfiguration.AngleEpsilon)
					return false;
			}
			return true;
		}

		/// <summary>
		/// checks a deviation-set for an angle: if the current deviation on a specific angle is OK or out of range
		/// </summary>
		/// <param name="geometryName">the geometry-name properties value to access geometry</param>
		/// <param name="radius">the radius properties value to access geometry</param>
		/// <param name="chargeName">the properties value to access charge</param>
		/// <param name="phi">the properties value to access delivered deviation-props</param>
		/// <param name="dphi">the deviation</param>
		/// <returns>indicates whether the angle-testing went OK or the deviation was out of range</returns>
		public bool testAngle(string geometryName, double radius, string chargeName, double phi, double dphi)
		{
			int geoIndex = findGeometry(geometryName,radius);
			int chaIndex = findCharge(geoIndex,chargeName);
			return testAngle(geoIndex,chaIndex,phi,dphi);
		}

		/// <summary>
		/// checks a deviation-set for an angle: if the current deviation on a specific angle is OK or out of range
		/// </summary>
		/// <param name="geoIndex">indice of current geometry</param>
		/// <param name="chaIndex">indice of current charge</param>
		/// <param name="phi">the deviation for one specific angle typed as a double object</param>
		/// <param name="dphi">the properties value to access delivered deviation-props</param>
		/// <returns>indicates whether the angle-testing went OK or the deviation was out of range</returns>
		public bool testAngle(int geoIndex, int chaIndex, double phi, double dphi)
		{
			// A missing geometry or charge is not treated as a deviation, so the test passes.
			if(geoIndex == -1)
				return true;
			if(chaIndex == -1)
				return true;
			PipeGeometry geo = (PipeGeometry)dataBase_.allGeometries[geoIndex];
			PipeCharge cha = (PipeCharge)geo.charges[chaIndex];
			bool found = false;
			int wichPhi= -1;
			// If phi appears more than once, the last matching index is used.
			for(int i=0; i<geo.PHI.Length; i++)
			{
				if(geo.PHI[i] == phi)
				{
					found = true;
					wichPhi = i;
				}
			}
			if(!found)
				return true;
			if(wichPhi != (-1))
			{
				// An MPHI of 0 at this angle is treated as nothing to compare against, so the test
				// passes.
				if(cha.MPHI[wichPhi] == 0)
					return true;
			}
			// The tolerance grows with the angle: with a MaximumAngleDeviation of 0.1 and phi =
			// 90, dphi may differ from each of STREU1 and STREU2 by at most 9.
			if(Math.Abs(dphi - cha.STREU1[wichPhi]) > (ProgramConfiguration.MaximumAngleDeviation*phi))
				return false;
			if(Math.Abs(dphi - cha.STREU2[wichPhi]) > (ProgramConfiguration.MaximumAngleDeviation*phi))
				return false;
			return true;
		}
		
		/// <summary>
		/// Gets the geometry name on the basis of its indice.
		/// </summary>
		/// <returns>the geometry names typed as a string array</returns>
		public object[] getGeometryNames()
		{
			return dataBase_.getGeometryNames();
		}

		/// <summary>
		/// Gets the geometry short-name on the basis of its indice.
		/// </summary>
		/// <returns>the geometry short-names typed as a string array</returns>
		public object[] getGeometryShortNames()
		{
			return dataBase_.getGeometryShortNames();
		}

		/// <summary>
		/// Gets the radii to an specific geometry name on the basis of its indice.
		/// </summary>
		/// <param name="geometryShortName">the properties value to get radii</param>
		/// <returns>the array of radii</returns>
		public object[] getRADII(string geometryShortName)
		{
			return dataBase_.getRADII(geometryShortName);
		}

		/// <summary>
		/// Gets the charge names to an specific radii / geometry name on the basis of its indice.
		/// </summary>
		/// <param name="geometryName">the properties value to get charge names</param>
		/// <returns>the array of charge names</returns>
		public object[] getChargeNames(string geometryName)
		{
			return dataBase_.getChargeNames(geometryName);
		}
		
		/// <summary>
		/// Gets the charge names to an specific radii / geometry name on the basis of its indice.
		/// </summary>
		/// <param name="geometryName">the properties value to get charge names</param>
		/// <param name="radius">the properties value to get charge names</param>
		/// <returns>the array of charge names</returns>
		public object[] getChargeNames(string geometryName, double radius)
		{
			return dataBase_.getChargeNames(geometryName,radius);
		}

		#endregion geometry, charge & sample access

		#region database access and misc methods

		/// <summary>
		/// eventhandler for database action.
		/// </summary>
		/// <param name="sender">the object that flagged the browsing event</param>
		/// <param name="action">the event-action to perform</param>
		public virtual void DBActionSelected(object sender, DBAction action)
		{
			// Any other action is ignored.
			if(action == DBAction.NewEntry)
			{
				if(sender is System.Windows.Forms.Form)
				{
					// An MDI container sender becomes the dialog's owner; every other case uses
					// the main window.
					if(((System.Windows.Forms.Form)sender).IsMdiContainer)
						new NewSampleInputDialog((System.Windows.Forms.Form)sender,this).start();
					else
						new NewSampleInputDialog(owner_,this).start();
				}
				else
					new NewSampleInputDialog(owner_,this).start();
			}
			else if(action == DBAction.CheckDataBase)
			{
				checkDataBase();
			}
		}

		/// <summary>
		/// checks the current data base for errors
		/// </summary>
		/// <returns>indicates if everything went fine</returns>
		public bool checkDataBase()
		{
			// Set the path to the external application to work in this directory AND to write
			// the log, basis and rbp files in that directory.
			Directory.SetCurrentDirectory(ProgramConfiguration.EXTERNAL_PROG_1_PATH);
			string basisFileName = ProgramConfiguration.EXTERNAL_PROG_1_PATH+"BASIS.DAT";
			string rbpFileName = ProgramConfiguration.EXTERNAL_PROG_1_PATH+"RBPARAM.DAT";
			string errorFileName = ProgramConfiguration.EXTERNAL_PROG_1_PATH+"error.dat";
			string logFileName = ProgramConfiguration.EXTERNAL_PROG_1_PATH+"rlog.dat";

			// first save the base into the external app directory;
			FileStream inOut = openFile(basisFileName,FileMode.Create);
			if(inOut == null)
			{
				new ErrorDialog("Fehler beim Ausführen des Befehls. Die Datei \""+basisFileName+"\" konnte nicht angelegt werden.").ShowDialog();
				return false;
			}
			StreamWriter sw = new StreamWriter(inOut);
			if(sw == null)
			{
				new ErrorDialog("Fehler beim Ausführen des Befehls. Es bestehen keine Schreibrechte zum Anlegen der Datei \""+basisFileName+"\"!").ShowDialog();
				inOut.Close();
				return false;
			}
			if(!exportDataBase(sw))
			{
				new ErrorDialog("Fehler beim Ausführen des Befehls. Es trat ein Fehler auf beim Umformen der Werte -> Bitte Programmierfehler beheben.").ShowDialog();
				sw.Close();
				inOut.Close();
				return false;
			}
			sw.Flush();
			inOut.Flush();
			sw.Close();
			inOut.Close();

			// copy the RBP.DAT data-file here
			FileStream inOut2 = openFile(rbpFileName,FileMode.Create);
			if(inOut2 == null)
			{
				new ErrorDialog("Fehler beim Ausführen des Befehls. Die Datei \""+rbpFileName+"\" konnte nicht angelegt werden.").ShowDialog();
				return false;
			}
			StreamWriter sw2 = new StreamWriter(inOut2);
			if(sw2 == null)
			{
				new ErrorDialog("Fehler beim Ausführen des Befehls. Es bestehen keine Schreibrechte zum Anlegen der Datei \""+rbpFileName+"\"!").ShowDialog();
				inOut2.Close();
				return false;
			}
			// Unlike recalculation, this writes a fixed parameter file, and nothing is re-imported
			// afterwards: only error.dat is read, so the data base itself is not modified.
			StringExporter.writeRBPARAM0(sw2);
			sw2.Flush();
			sw2.Close();
			inOut2.Close();

			// start the calculator
			System.Diagnostics.Process p = System.Diagnostics.Process.Start(ProgramConfiguration.EXTERNAL_PROG_1_PATH+ProgramConfiguration.EXTERNAL_PROG_1_NAME);
			p.WaitForExit();
			// and check for errors
			FileStream inOut3 = openFile(errorFileName,FileMode.Open);
			if(inOut3 == null)
			{
				new ErrorDialog("Fehler beim Ausführen des Befehls. Die Datei \""+errorFileName+"\" konnte nicht geöffnet werden.").ShowDialog();
				return false;
			}
			StreamReader sr = new StreamReader(inOut3);
			if(sr == null)
			{
				new ErrorDialog("Fehler beim Ausführen des Befehls. Es bestehen keine Leserechte zum Anlegen der Datei \""+errorFileName+"\"!").ShowDialog();
				inOut3.Close();
				return false;
			}
			int error=0;
			// A value that cannot be read is reported as an unreadable error file, which is a
			// different case from a nonzero error code.
			if(StringImporter.readFromStream(out error,10,true,sr))
			{
				// Zero means no error. Any other code is shown together with the contents of
				// rlog.dat if that file exists and is not empty, or with the code alone otherwise.
				if(error != 0)
				{
					bool moreInfoFlag = false;
					string[] moreInfoStr = null;
					FileStream inOut4 = openFile(logFileName,FileMode.Open);
					StreamReader sr2;
					if(inOut4 != null)
					{
						sr2 = new StreamReader(inOut4);
						if(sr2 != null)
						{
							moreInfoStr = StringImporter.readLinesFromStream(sr2);
							if(moreInfoStr.Length>0)
								moreInfoFlag = true;
						}
						sr2.Close();
						inOut4.Close();
					}
					string errStr = "Fehler in Datenbank (Error "+error.ToString() + ")";
					if(moreInfoFlag)
						new ErrorDialog(moreInfoStr,"Fehler",errStr).ShowDialog();
					else
						new ErrorDialog(errStr,"Fehler",errStr).ShowDialog();
					sr.Close();
					inOut3.Close();
					return false;
				}
			}
			else
			{
				new ErrorDialog("Fehler beim Ausführen des Befehls. Der Inhalt der Datei \""+errorFileName+"\" konnte nicht richtig interpretiert werden!").ShowDialog();
				sr.Close();
				inOut3.Close();
				return false;
			}
			sr.Close();
			inOut3.Close();
			System.Windows.Forms.MessageBox.Show(owner_,"Alles in Ordnung - die Datenbank hat keinen Fehler festgestellt!","Datenbank OK");
			return true;
		}
		
		/// <summary>
		/// collects the data to visualize from the data-base with the purpose to deliver it to the visualizer (e.g. the PreViewGraph class).
		/// </summary>
		/// <param name="wichGeom">the data set to specify with geometry should be used</param>
		/// <param name="indices">the charges the user want to see</param>
		/// <param name="result">the array of curve-parameters</param>
		/// <param name="points">the double[,,] object which contains the points to plot</param>
		/// <param name="names">String[] object: the charges names</param>
		private void collectCurveData(int wichGeom, int[] indices, out CurveParameters[] result, out double[,,] points, out string[] names)
		{
			// Any geometry index at or beyond the count yields null for all three outputs.
			if(indices == null || dataBase_.allGeometries.Count<wichGeom+1)
			{
				names=null;
				result=null;
				points =null;
				return;
			}
			names = new string[indices.Length];
			result = new CurveParameters[indices.Length];

			System.Collections.IEnumerator dbIter = dataBase_.allGeometries.GetEnumerator();
			int count=0;
			PipeGeometry currentGeometry=null;
			// Walks the list up to position wichGeom, which is the same as indexing the list
			// directly.
			while(dbIter.MoveNext() && currentGeometry==null)
			{
				if(count==wichGeom)
					currentGeometry = (PipeGeometry)dbIter.Current;
				count++;
			}

			// The last dimension holds, in this order: PHI, DPHI, STREU1, STREU2 and MPHI for each
			// of the n angles.
			points = new double[indices.Length,currentGeometry.n,5];
			
			System.Collections.IEnumerator chaIter = currentGeometry.charges.GetEnumerator();
			int nextToGo=0;
			int i;
			int j;
			// indices must be strictly ascending. The charge enumerator advances once per i up to
			// the last requested index, and nextToGo only moves on when i matches, so a repeated
			// or out-of-order index leaves later entries unfilled.
			for(i=0; i<=indices[indices.Length-1]; i++)
			{
				chaIter.MoveNext();
				if(i==indices[nextToGo])
				{
					result[nextToGo] = ((PipeCharge)chaIter.Current).curveParam;
					names[nextToGo] = ((PipeCharge)chaIter.Current).CHSPEZ;
					for(j=0; j<currentGeometry.n; j++)
					{
						points[nextToGo,j,0] = currentGeometry.PHI[j];
						points[nextToGo,j,1] = ((PipeCharge)chaIter.Current).DPHI[j];
						points[nextToGo,j,2] = ((PipeCharge)chaIter.Current).STREU1[j];
						points[nextToGo,j,3] = ((PipeCharge)chaIter.Current).STREU2[j];
						points[nextToGo,j,4] = ((PipeCharge)chaIter.Current).MPHI[j];
					}
					nextToGo++;
				}
			}
		}

		/// <summary>
		/// This function collects the interval-data for the current geometry set.
		/// (interval-data defined: the area between upper border and lower border in which the curve will be shown)
		/// The data stored is the current (on-the-fly-adjusted) data set: the GUI may have adjusted the limits for a better view!
		/// </summary>
		/// <param name="geometryIndex">the index of the geometry to collect the on-the-fly-adjusted interval data</param>
		/// <param name="curveType">the selected curve type is used to index the upper- and lower limits in the current geometry set</param>
		/// <param name="AWU">the from curve type indexed lower border</param>
		/// <param name="AWO">the from curve type indexed upper border</param>
		/// <returns>indicates if the collection went fine or not</returns>
		public bool collectIntervalData(int geometryIndex, int curveType, out double AWU, out double AWO)
		{
			if(dataBase_.allGeometries.Count<geometryIndex+1 || geometryIndex < 0)
			{
				// -1 marks both limits as invalid; callers must check the return value.
				AWU = -1.0;
				AWO = -1.0;
				return false;
			}
			// curveType is 1-based (1 to 3), while the AWU and AWO arrays are 0-based.
			AWU = ((PipeGeometry)dataBase_.allGeometries[geometryIndex]).AWU[curveType-1];
			AWO = ((PipeGeometry)dataBase_.allGeometries[geometryIndex]).AWO[curveType-1];
			return true;
		}

		/// <summary>
		/// imports a complete data base 
		/// </summary>
		/// <param name="sr">the stream reader</param>
		public void importDataBase(StreamReader sr)
		{
			// The file is loaded into a separate object so that a parse exception leaves dataBase_
			// unchanged.
			DataBase temp = new DataBase();
			temp.loadDataBase(sr);
			dataBase_ = temp;
		}

		/// <summary>
		/// Exports the data base with informational stuff to an stream
		/// </summary>
		/// <param name="sw">the stream writer</param>
		/// <returns>true if everything went fine; else false</returns>
		public bool exportDataBase(StreamWriter sw)
		{
			try
			{
				dataBase_.saveDataBase(sw);
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// this is the first step for building-up a whole new file. writes to an open stream with our format to write a binary file
		/// </summary>
		/// <param name="sw">the stream writer</param>
		public void writeToStream(StreamWriter sw)
		{
			// readFromStream skips the first two lines and parses the third, so this header order
			// and line count must stay in step with it.
			sw.WriteLine("1.0"); // the version of this exported file!
			sw.WriteLine("***** BendManager File - Version 1.0 *****");		// write some info-stuff
			sw.WriteLine(ProgramConfiguration.preferredCurveType.ToString());
			dataBase_.saveDataBase(sw);
		}

		/// <summary>
		/// this is the first step
		/// </summary>
		/// <param name="sr">the stream reader</param>
		public void readFromStream(StreamReader sr)
		{
			// throws away the version
			try
			{
				sr.ReadLine();
			}
			catch
			{
				Exceptions.ParseFileException pe = new BendLibrary.Exceptions.ParseFileException();
				pe.errorLine = 1;
				pe.hint += "Die Header-Information (genauer: die Version) konnte nicht gelesen werden.\n";
				throw pe;
			}
			// throws away the info-string
			try
			{
				sr.ReadLine();
			}
			catch
			{
				Exceptions.ParseFileException pe = new BendLibrary.Exceptions.ParseFileException();
				pe.errorLine = 2;
				pe.hint += "Die Header-Information (genauer: der Informations-Text) konnte nicht gelesen werden.\n";
				throw pe;
			}
			// sets the preferred curve type value
			try
			{
				double readDouble = 0.0;
				string readLine = sr.ReadLine();
				if(!double.TryParse(readLine,System.Globalization.NumberStyles.Integer,Constants.english,out readDouble))
					readDouble = double.Parse(readLine,System.Globalization.NumberStyles.Integer,Constants.german);
				int readInt = (int)readDouble;
				// An integer outside 1 to 3 is not an error; the user is told and the value is
				// replaced by 1.
				if(readInt<1 || readInt >3)
				{
					new InfoDialog("Ungültige Zahl eingelesen!","Beim Lesen der Datei wurde ein ungültiger Wert für den bevorzugten Kurventyp entdeckt. Der Wert muss zwischen 1 und 3 liegen und eine ganze Zahl sein. Er wird jetzt auf 1 gesetzt.").ShowDialog(owner_);
					readInt=1;
				}
				ProgramConfiguration.preferredCurveType = readInt;
			}
			catch
			{
				Exceptions.ParseFileException pe = new BendLibrary.Exceptions.ParseFileException();
				pe.errorLine = 3;
				pe.hint += "Die Header-Information (genauer: das Flag für den bevorzugten Kurventyp) konnte nicht gelesen werden.\n";
				throw pe;
			}
			try 
			{
				importDataBase(sr);
			}
			catch(Exceptions.ParseFileException pe)
			{
				// Line numbers from the data-base parser are counted from its own first line;
				// adding 3 accounts for the three header lines. Other exception types pass through
				// unchanged.
				pe.errorLine +=3;
				throw pe;
			}
		}

		#endregion database access and misc methods

	}
}
