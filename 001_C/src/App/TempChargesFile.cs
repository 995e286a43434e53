namespace BendLibrary.App
{
	using System;
	using BendLibrary.Enums;
	using BendLibrary.Data;
	using Exceptions = BendLibrary.Exceptions;
	using System.IO;

	/// <summary>
	/// Listing type: class type info
	/// Used in: BendLibrary.App.BendWorker.MDIMainWindow
	/// Reference type: Inheritance
	/// Access modifier: public
	/// Purpose:
	/// This is the public interface for the BendWorkers temporary charges storage
	/// It ensures some basic functionality such as saving from and 
	/// loading to a file, accessing specific data from inside the storage, manipulating the 
	/// usefull for determining whether someone wants to overwrite an existing one
	/// </summary>
	public class TempChargesFile
	{
		/// <summary>
		/// Replaced as a whole by importTempCharges. Every lookup below scans its allEntries list
		/// in order and compares radii with exact double equality.
		/// </summary>
		private TempCharges tempCharges_;

		/// <summary>
		/// Constructor of the class
		/// </summary>
		public TempChargesFile()
		{
			tempCharges_ = new TempCharges();
		}

		/// <summary>
		/// gives back a list of temporary charges for a specific geometry
		/// </summary>
		/// <param name="geometryName">the geometry name to look for</param>
		/// <param name="radiusNumber">the geometry radius to look for</param>
		/// <returns>the charge names, or null if there are none</returns>
		public object[] getChargeNames(string geometryName, double radiusNumber)
		{
			System.Collections.ArrayList list = new System.Collections.ArrayList();
			foreach(TempEntry te in tempCharges_.allEntries)
			{
				if(te.geometryName == geometryName && radiusNumber == te.geometryRadius)
				{
					list.Add(te.chargeName);
				}
			}
			// No match gives null rather than an empty array. Names come back in storage order,
			// and duplicates are kept.
			if(list.Count == 0)
				return null;
			object[] returnObject = new object[list.Count];
			for(int i=0; i<list.Count; i++)
				returnObject[i] = list[i];
			return returnObject;
		}
		
		/// <summary>
		/// inserts a new temporary charge to the charge memory
		/// </summary>
		/// <param name="newCharge">the new charge as a TempEntry-object</param>
		public void insertCharge(TempEntry newCharge)
		{
			// The loop body runs only once. It finds the last entry with the same charge name,
			// radius and geometry name and removes that one entry if there is one. The new entry
			// is always appended, so it ends up last.
			int tempIndex=-1;
			while(tempIndex == -1)
			{
				for(int i=0; i<tempCharges_.allEntries.Count; i++)
				{
					if(		(((TempEntry)tempCharges_.allEntries[i]).chargeName == newCharge.chargeName)
						&&	(((TempEntry)tempCharges_.allEntries[i]).geometryRadius == newCharge.geometryRadius)
						&&	(((TempEntry)tempCharges_.allEntries[i]).geometryName == newCharge.geometryName))
					{
						tempIndex = i;
					}
				}
				if(tempIndex != -1)
				{
					tempCharges_.allEntries.RemoveAt(tempIndex);
				}
				else
				{
					tempIndex = 0;
				}
			}
			tempCharges_.allEntries.Add(newCharge);
		}

		/// <summary>
		/// Gets the curve parameters it needs from the temporary charges storage
		/// equal to DataBase-classes method getCurveParameters
		/// </summary>
		/// <param name="curveType">the curve-type (1,2 or 3) to take the parameters from: no typesafe datatype since it is comming from corresponding GUI tabpage numer +1</param>
		/// <param name="geometryName">the geometry-name properties value as a flag to access charge</param>
		/// <param name="geometryRadius">the geometry-radius properties value as a flag to access charge</param>
		/// <param name="chargeName">the charge-name properties value to access delivered curve-parameters</param>
		/// <param name="c">the coefficient typed as a double</param>
		/// <param name="n">the exponent typed as a double</param>
		/// <param name="d">the constant summand typed as a double</param>
		public bool getCurveParameters(int curveType,
			string geometryName,double geometryRadius,string chargeName,
			out double c,out double n,out double d)
		{

			// The first matching entry wins. A curveType other than 1, 2 or 3 still returns true,
			// with c, n and d all zero.
			foreach(TempEntry workEntry in tempCharges_.allEntries)
			{
				if(workEntry.geometryName == geometryName && workEntry.geometryRadius == geometryRadius && workEntry.chargeName==chargeName)
				{
					c=0.0;n=0.0;d=0.0;
					if(curveType == 1)
					{
						c = workEntry.c1;
						n = workEntry.n1;
						d = workEntry.d1;
					}
					if(curveType == 2)
					{
						c = workEntry.c2;
						n = workEntry.n2;
						d = workEntry.d2;
					}
					if(curveType == 3)
					{
						c = workEntry.c3;
						n = workEntry.n3;
						d = workEntry.d3;
					}
					return true;
				}
			}
			c=0.0;n=0.0;d=0.0;
			return false;
		}

		/// <summary>
		/// imports the temp charges
		/// </summary>
		/// <param name="sr">the stream reader</param>
		public void importTempCharges(StreamReader sr)
		{
			// The new storage is built separately and swapped in only after load returns, so a
			// load that throws leaves the current charges in place. An empty stream yields an
			// empty storage.
			TempCharges temp = new TempCharges();
			if(sr.Peek()!=-1)
				temp.load(sr);
			tempCharges_ = temp;
		}

		/// <summary>
		/// exports the entire temp charges file
		/// </summary>
		/// <param name="sw">the stream writer</param>
		/// <returns>true if everything went fine; else false</returns>
		public bool exportTempCharges(StreamWriter sw)
		{
			// Any exception from save becomes false, and the stream may already hold part of the
			// output.
			try
			{
				tempCharges_.save(sw);
			}
			catch
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// this is the first step for building-up a whole new file
		/// writes to an open stream with our format to write a binary file
		/// </summary>
		/// <param name="sw">the stream writer</param>
		public void writeToStream(StreamWriter sw)
		{
			// readFromStream skips exactly these two header lines, so the header must stay two
			// lines long.
			sw.WriteLine("1.0"); // the version of this exported file!
			sw.WriteLine("***** BendWorker - Temporary Charges File - Version 1.0 *****");		// write some info-stuff
			tempCharges_.save(sw);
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
				// ReadLine returns null at end of stream instead of throwing, so an empty or short
				// file gets past both header steps.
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
			try 
			{
				importTempCharges(sr);
			}
			catch(Exceptions.ParseFileException pe)
			{
				// The loader counts lines from its own start. Adding 2 turns that count into a
				// line number of the whole file.
				pe.errorLine +=2;
				throw pe;
			}
		}

	}
}
