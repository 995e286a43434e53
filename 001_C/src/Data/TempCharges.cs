/*
 * Loads and saves a list of temporary charge entries in a fixed-width text format. Each entry
 * takes six lines: geometry name, geometry radius, charge name, then three lines with c, n and d
 * for curve types 1 to 3. load reads entries until the stream ends, and save writes them back in
 * the same order and layout.
 */
namespace BendLibrary.Data	{
	using System;
	using System.Collections;
	using System.IO;
	using BendLibrary.IO;
	using BendLibrary.Helpers;
	using BendLibrary.Config;
	using BendLibrary.Exceptions;

	[Serializable()]
	public class TempCharges	{
		/// <summary>
		/// Number of the line currently being read, starting at 1, so a parse error can report its
		/// line.
		/// </summary>
		private int parseCounter=0;
		public ArrayList allEntries=new ArrayList();			//of types TempEntry

		public TempCharges()	{
		}

		/// <summary>
		/// Replaces any earlier entries. An entry cut off before its first coefficient line yields
		/// null and is dropped without an error.
		/// </summary>
		public void load(StreamReader sr)	{
			parseCounter=1;
			allEntries=new ArrayList();
			while(sr.Peek()!=-1)	{
				TempEntry nextEntry=readNextEntry(sr);
				if(nextEntry!=null)	{
					allEntries.Add(nextEntry);
				}
			}
		}

		/// <summary>
		/// Throws on the first entry that fails to write; entries before it are already in the
		/// stream.
		/// </summary>
		public void save(StreamWriter sw)	{
			foreach(TempEntry entry in allEntries)	{
				if(!writeNextEntry(entry,sw))	{
					throw new IOException("Die temporären Chargen konnten nicht vollständig geschrieben werden.");
				}
			}
		}

		/// <summary>
		/// Checks for end of stream only before each of the first four lines. Any exception while
		/// reading becomes a ParseFileException carrying the current parseCounter, so the line
		/// number points at the line that failed.
		/// </summary>
		private TempEntry readNextEntry(StreamReader sr)	{
			TempEntry temp=new TempEntry();
			try	{
				if(sr.Peek()!=-1)	{
					StringImporter.readLineFromStream(out temp.geometryName,10,sr);
					parseCounter++;
				}
				else	{
					return null;
				}
				if(sr.Peek()!=-1)	{
					StringImporter.readLineFromStream(out temp.geometryRadius,20,Constants.english,sr);
					parseCounter++;
				}
				else	{
					return null;
				}
				if(sr.Peek()!=-1)	{
					StringImporter.readLineFromStream(out temp.chargeName,20,sr);
					parseCounter++;
				}
				else	{
					return null;
				}
				if(sr.Peek()!=-1)	{
					StringImporter.readFromStream(out temp.c1,20,Constants.english,sr);
					StringImporter.readFromStream(out temp.n1,20,Constants.english,sr);
					StringImporter.readFromStream(out temp.d1,20,Constants.english,sr);
					// Consumes the rest of the line after the three fixed-width fields.
					sr.ReadLine();					//end of line
					parseCounter++;
					StringImporter.readFromStream(out temp.c2,20,Constants.english,sr);
					StringImporter.readFromStream(out temp.n2,20,Constants.english,sr);
					StringImporter.readFromStream(out temp.d2,20,Constants.english,sr);
					sr.ReadLine();					//end of line
					parseCounter++;
					StringImporter.readFromStream(out temp.c3,20,Constants.english,sr);
					StringImporter.readFromStream(out temp.n3,20,Constants.english,sr);
					StringImporter.readFromStream(out temp.d3,20,Constants.english,sr);
					sr.ReadLine();					//end of line
					parseCounter++;
				}
				else	{
					return null;
				}
				return temp;
			}
			catch	{
				ParseFileException exc=new ParseFileException();
				exc.errorLine=parseCounter;
				exc.hint=exc.hint+"Der Fehler entstand beim Lesen der temporären Chargen.\n";
				throw exc;
			}
		}								//1||EOF: null

		/// <summary>
		/// Mirrors the layout read by readNextEntry, with names padded on the right and numbers
		/// padded on the left in 20-character fields. A failure returns false, but whatever part of
		/// the entry was already written stays in the stream.
		/// </summary>
		private bool writeNextEntry(TempEntry entry, StreamWriter sw)	{
			string format=FloatFormatter.makeFormatString(20,10);
			try	{
				StringExporter.writeToStream(entry.geometryName,10,PaddingStyle.PadRight,sw);
				sw.WriteLine();
				StringExporter.writeToStream(entry.geometryRadius,20,PaddingStyle.PadLeft,format,Constants.english,sw);
				sw.WriteLine();
				StringExporter.writeToStream(entry.chargeName,20,PaddingStyle.PadRight,sw);
				sw.WriteLine();
				StringExporter.writeToStream(entry.c1,20,PaddingStyle.PadLeft,format,Constants.english,sw);
				StringExporter.writeToStream(entry.n1,20,PaddingStyle.PadLeft,format,Constants.english,sw);
				StringExporter.writeToStream(entry.d1,20,PaddingStyle.PadLeft,format,Constants.english,sw);
				sw.WriteLine();
				StringExporter.writeToStream(entry.c2,20,PaddingStyle.PadLeft,format,Constants.english,sw);
				StringExporter.writeToStream(entry.n2,20,PaddingStyle.PadLeft,format,Constants.english,sw);
				StringExporter.writeToStream(entry.d2,20,PaddingStyle.PadLeft,format,Constants.english,sw);
				sw.WriteLine();
				StringExporter.writeToStream(entry.c3,20,PaddingStyle.PadLeft,format,Constants.english,sw);
				StringExporter.writeToStream(entry.n3,20,PaddingStyle.PadLeft,format,Constants.english,sw);
				StringExporter.writeToStream(entry.d3,20,PaddingStyle.PadLeft,format,Constants.english,sw);
				sw.WriteLine();
			}
			catch	{
				return false;
			}
			return true;
		}
	}
}
