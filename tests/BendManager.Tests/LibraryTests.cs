using System;
using System.IO;
using System.Text;
using BendLibrary.App;
using BendLibrary.Config;
using BendLibrary.Data;
using BendLibrary.Exceptions;
using BendLibrary.Helpers;
using BendLibrary.IO;
using Xunit;

namespace BendManager.Tests
{
	public class LibraryTests
	{
		private static BMFile fileOf(string bm1Path)
		{
			// The reader is closed even when parsing throws, so the malformed-file tests leave no
			// file open.
			BMFile file = new BMFile(null, "test");
			StreamReader sr = new StreamReader(bm1Path);
			try
			{
				file.readFromStream(sr);
			}
			finally
			{
				sr.Close();
			}
			return file;
		}

		private static string export(BMFile file)
		{
			MemoryStream stream = new MemoryStream();
			StreamWriter sw = new StreamWriter(stream);
			Assert.True(file.exportDataBase(sw));
			// StreamWriter buffers, so it must be flushed before the bytes are read. Its default
			// UTF-8 encoding writes no BOM, so the text compares unchanged.
			sw.Flush();
			return Encoding.UTF8.GetString(stream.ToArray());
		}

		[Fact]
		public void bm1_file_written_and_read_back_keeps_database_and_curve_type()
		{
			BMFile file = fileOf(TestFiles.bm1(TestFiles.basisText(), 3));
			string path = Path.Combine(TestFiles.tempFolder(), "copy.bm1");
			StreamWriter sw = new StreamWriter(path);
			file.writeToStream(sw);
			sw.Close();
			// Set to a different value before reading, so the assertion below proves the 3 came
			// from the file.
			ProgramConfiguration.preferredCurveType = 1;

			BMFile copy = fileOf(path);

			Assert.Equal(3, ProgramConfiguration.preferredCurveType);
			Assert.Equal(new object[] { "ROHR1     25        ", "ROHR2     40        " }, copy.getGeometryNames());
			Assert.Equal("S2", copy.getSampleCopy(0, 0, 1).PROBSPEZ.TrimEnd());
			// The database section survives the bm1 round trip byte for byte.
			Assert.Equal(TestFiles.basisText(), export(copy));
			// The setting is static and shared across tests. It is reset here, but not if an
			// assertion above fails.
			ProgramConfiguration.preferredCurveType = 1;
		}

		[Theory]
		[InlineData(3)]		// preferred curve type
		[InlineData(6)]		// radius of the first geometry
		[InlineData(41)]	// sample indices of the second charge
		[InlineData(89)]	// number of angles of the third sample
		public void malformed_bm1_file_gives_ParseFileException_with_its_line(int line)
		{
			string[] lines = File.ReadAllLines(TestFiles.bm1(TestFiles.basisText(), 1));
			// "xx" is not a number in any of these fields.
			lines[line - 1] = "xx";
			string path = Path.Combine(TestFiles.tempFolder(), "bad.bm1");
			File.WriteAllLines(path, lines);

			ParseFileException pe = Assert.Throws<ParseFileException>(delegate { fileOf(path); });

			// errorLine is 1-based: the line at index line - 1 is reported as line.
			Assert.Equal(line, pe.errorLine);
		}

		[Fact]
		public void database_finds_and_changes_geometries_charges_samples()
		{
			DataBase db = TestFiles.fixture();

			Assert.Equal(1, db.findGeometry("ROHR2", 40));
			// Name and radius must both match: ROHR1 exists, but only with radius 25.
			Assert.Equal(-1, db.findGeometry("ROHR1", 40));
			Assert.Equal(1, db.findCharge(0, "CH-B"));
			Assert.Equal(1, db.findSample(0, 0, "S2"));
			Assert.True(db.changeGeometry(0, "ROHR9", 26.5));
			// "ELF-ZEICHEN" has 11 characters, more than the 10 of a short name, so the change is
			// refused.
			Assert.False(db.changeGeometry(0, "ELF-ZEICHEN", 26.5));
			Assert.True(db.changeCharge(0, 1, "CH-X"));

			// The changes survive save and load, and the old name is no longer found.
			DataBase reloaded = TestFiles.load(TestFiles.save(db));
			Assert.Equal(0, reloaded.findGeometry("ROHR9", 26.5));
			Assert.Equal(-1, reloaded.findGeometry("ROHR1", 25));
			Assert.Equal(1, reloaded.findCharge(0, "CH-X"));
		}

		/// <summary>
		/// counts agree with the records and the INDCH/INDPR ranges cover them in order
		/// </summary>
		private static void assertConsistent(DataBase db, int geometries, int charges, int samples)
		{
			Assert.Equal(new int[] { geometries, charges, samples }, new int[] { db.ngeo, db.ncha, db.npro });
			Assert.Equal(new int[] { geometries, charges, samples }, new int[] { db.allGeometries.Count, db.allCharges.Count, db.allSamples.Count });
			int nextCharge = 1, nextSample = 1;
			foreach(PipeGeometry pg in db.allGeometries)
			{
				Assert.Equal(nextCharge, pg.INDCH1);
				nextCharge += pg.charges.Count;
				Assert.Equal(nextCharge - 1, pg.INDCH2);
				foreach(PipeCharge pc in pg.charges)
				{
					Assert.Equal(nextSample, pc.INDPR1);
					nextSample += pc.samples.Count;
					Assert.Equal(nextSample - 1, pc.INDPR2);
				}
			}
			Assert.Equal(TestFiles.save(db), TestFiles.save(TestFiles.load(TestFiles.save(db))));
		}

		[Fact]
		public void deleting_charges_and_geometries_keeps_counts_and_indices()
		{
			DataBase db = TestFiles.fixture();

			// The fixture has 2 geometries, 3 charges and 4 samples; CH-A takes S1 and S2 with it.
			Assert.True(db.deleteCharge(0, 0));
			assertConsistent(db, 2, 2, 2);
			Assert.Equal("CH-B", ((PipeCharge)((PipeGeometry)db.allGeometries[0]).charges[0]).CHSPEZ.TrimEnd());

			// Removes CH-B and S3 together with ROHR1.
			Assert.True(db.deleteGeometry(0));
			assertConsistent(db, 1, 1, 1);
			Assert.Equal("S4", ((PipeSample)db.allSamples[0]).PROBSPEZ.TrimEnd());
			// Only one geometry is left, so index 1 is past the end.
			Assert.False(db.deleteGeometry(1));
		}

		[Fact]
		public void deleting_a_sample_recomputes_its_charge_and_drops_an_angle_nobody_measures()
		{
			DataBase db = TestFiles.fixture();
			PipeGeometry rohr1 = (PipeGeometry)db.allGeometries[0];

			Assert.True(db.deleteSample(0, 0, 1));	// S2, the only sample measuring 120°

			assertConsistent(db, 2, 3, 3);
			// 120 is dropped from the geometry and from both of its charges.
			Assert.Equal(new double[] { 45, 90 }, rohr1.PHI);
			PipeCharge chA = (PipeCharge)rohr1.charges[0];
			Assert.Equal(new int[] { 1, 1 }, chA.MPHI);
			// Only S1 is left: 45 - 44 and 90 - 88.
			Assert.Equal(1.0, chA.DPHI[0], 3);
			Assert.Equal(2.0, chA.DPHI[1], 3);
			Assert.Equal(2, ((PipeCharge)rohr1.charges[1]).N);
			Assert.True(db.deleteSample(1, 0, 0));	// S4: no sample with three angles is left
			// maxwp follows the largest angle count among the remaining samples.
			Assert.Equal(2, db.maxwp);

			db = TestFiles.fixture();
			Assert.True(db.deleteSample(0, 0, 0));	// S1: 45° and 90° are still measured by S2
			chA = (PipeCharge)((PipeGeometry)db.allGeometries[0]).charges[0];
			Assert.Equal(3, ((PipeGeometry)db.allGeometries[0]).n);
			Assert.Equal(new int[] { 1, 1, 1 }, chA.MPHI);
			// S2 alone now gives 45 - 43.5 = 1.5.
			Assert.Equal(1.5, chA.DPHI[0], 3);
		}

		[Fact]
		public void a_sample_copy_is_its_own_and_indices_past_the_end_give_no_result()
		{
			DataBase db = TestFiles.fixture();
			PipeSample copy = db.getSampleCopy(0, 0, 0);
			copy.AKO[0][0] = 99;
			// The copy's point arrays are separate from the stored sample's.
			Assert.NotEqual(99, ((PipeSample)db.allSamples[0]).AKO[0][0]);

			Assert.Null(db.getAngles(2));
			Assert.Null(db.getSampleCopy(0, 0, 2));
			// Charge index 2 is past the end; the call must not throw.
			db.changeSample(0, 2, 0, copy);		// ROHR1 has two charges
			double c, n, d;
			db.getCurveParameters(1, 0, 2, out c, out n, out d);
			Assert.Equal(new double[] { 0, 0, 0 }, new double[] { c, n, d });
			// Both an index past the end and -1 give zeros.
			db.getCurveParameters(1, 0, -1, out c, out n, out d);
			Assert.Equal(new double[] { 0, 0, 0 }, new double[] { c, n, d });
		}

		private static PipeCharge newCharge(DataBase db, int geometry, string name, params int[] samples)
		{
			PipeCharge pc = new PipeCharge();
			pc.CHSPEZ = name.PadRight(20);
			pc.N = ((PipeGeometry)db.allGeometries[geometry]).n;
			pc.DPHI = new double[pc.N];
			pc.MPHI = new int[pc.N];
			pc.STREU1 = new double[pc.N];
			pc.STREU2 = new double[pc.N];
			pc.samples = new System.Collections.ArrayList();
			foreach(int sample in samples)
				pc.samples.Add(((PipeSample)db.allSamples[sample]).Clone());
			return pc;
		}

		private static string[] namesOf(System.Collections.ArrayList records)
		{
			string[] names = new string[records.Count];
			for(int i = 0; i < names.Length; i++)
				names[i] = (records[i] is PipeCharge ? ((PipeCharge)records[i]).CHSPEZ : ((PipeSample)records[i]).PROBSPEZ).TrimEnd();
			return names;
		}

		[Fact]
		public void inserting_charges_and_samples_keeps_counts_and_indices()
		{
			DataBase db = TestFiles.fixture();
			PipeGeometry rohr1 = (PipeGeometry)db.allGeometries[0];

			PipeSample s5 = db.getSampleCopy(0, 0, 0);
			s5.PROBSPEZ = "S5".PadRight(80);
			// Adding a sample to CH-A shifts the sample range of CH-B, which must still hold only
			// S3.
			Assert.True(db.insertSample(0, 0, s5));		// CH-A is followed by CH-B
			assertConsistent(db, 2, 3, 5);
			Assert.Equal(new string[] { "S1", "S2", "S5" }, namesOf(((PipeCharge)rohr1.charges[0]).samples));
			Assert.Equal(new string[] { "S3" }, namesOf(((PipeCharge)rohr1.charges[1]).samples));

			Assert.True(db.insertCharge(0, newCharge(db, 0, "CH-D", 0, 3)));		// ROHR1 is followed by ROHR2
			assertConsistent(db, 2, 4, 7);
			Assert.Equal(new string[] { "CH-A", "CH-B", "CH-D" }, namesOf(rohr1.charges));
			Assert.Equal(new string[] { "S1", "S3" }, namesOf(((PipeCharge)rohr1.charges[2]).samples));
			Assert.Equal(new string[] { "S4" }, namesOf(((PipeCharge)((PipeGeometry)db.allGeometries[1]).charges[0]).samples));

			PipeSample s4 = db.getSampleCopy(1, 0, 0);
			Assert.True(db.deleteCharge(1, 0));
			PipeCharge chE = newCharge(db, 1, "CH-E");
			chE.samples.Add(s4);
			// Inserting by name and radius works on a geometry with no charges.
			Assert.True(db.insertCharge("ROHR2", 40, chE));		// ROHR2 has no charge left
			assertConsistent(db, 2, 4, 7);
			Assert.Equal(new string[] { "CH-E" }, namesOf(((PipeGeometry)db.allGeometries[1]).charges));
		}

		[Fact]
		public void sample_angle_is_the_springback_of_its_bend()
		{
			PipeSample s2 = (PipeSample)TestFiles.fixture().allSamples[1];	// bent 43.5°, 87.5°, 118° for 45°, 90°, 120°

			Assert.Equal(1.5, s2.getAngle(0), 3);
			Assert.Equal(2.5, s2.getAngle(1), 3);
			Assert.Equal(2.0, s2.getAngle(2), 3);
			// Index 3 is past the sample's three angles.
			Assert.Equal(-1.0, s2.getAngle(3));
			s2.AKO[1] = (double[])s2.AKO[0].Clone();
			// When point 1 equals point 0, the angle of the first bend is -1.
			Assert.Equal(-1.0, s2.getAngle(0));
		}

		[Fact]
		public void new_sample_array_resizes_and_keeps_its_data()
		{
			NewSampleArray data = new NewSampleArray();
			data.numberOfMeasures = 2;
			data.numberOfBends = 2;
			data.setTargetAngle(1, 90);
			data.setMeasureName(1, "zwei");
			data.getMeasureValues(1).setMeasurePoint(3, 1, 2, 3);

			// Growing keeps the angles already set, gives the new one 0, and resizes the points to
			// bends + 2 = 5.
			data.numberOfBends = 3;
			Assert.Equal(90, data.getTargetAngle(1));
			Assert.Equal(0, data.getTargetAngle(2));
			Assert.Equal(5, data.getMeasureValues(1).numPoints);
			Assert.Equal(3, data.getMeasureValues(1).getMeasurePoint(3).z);

			NewSampleArray copy = data.copy();
			// Shrinking drops measure 1, and the earlier copy keeps its own data.
			data.numberOfMeasures = 1;
			Assert.Null(data.getMeasureValues(1));
			Assert.Equal("zwei", copy.getMeasureName(1));
			Assert.Equal(2, copy.getMeasureValues(1).getMeasurePoint(3).y);
			// Index 3 is past the copy's three bends.
			Assert.False(copy.setTargetAngle(3, 10));
		}

		[Fact]
		public void rbparam1_and_rbparam3_are_laid_out_for_the_calculator()
		{
			NewSampleArray data = new NewSampleArray();
			data.shortName = "ROHR3";
			data.radius = 30;
			data.chargeName = "CH-N";
			data.numberOfMeasures = 1;
			data.numberOfBends = 1;
			data.setTargetAngle(0, 45);
			data.setMeasureName(0, "M1");
			data.getMeasureValues(0).setMeasurePoint(0, 1.5, -999999, 0);
			MemoryStream stream = new MemoryStream();
			StreamWriter sw = new StreamWriter(stream);

			StringExporter.writeRBPARAM1(data, sw);
			sw.Flush();

			// Fields are ten wide: the radius with three decimals, target angles with five. One
			// bend gives three points, with unset points written as 0.000. A y of -999999 comes
			// out as 0.000.
			Assert.Equal("1         \n1         \nROHR3     \n    30.000\nCH-N                \n1         \n1         \n  45.00000\n"
				+ "M1\n     1.500     0.000     0.000\n     0.000     0.000     0.000\n     0.000     0.000     0.000\n",
				Encoding.UTF8.GetString(stream.ToArray()).Replace("\r", ""));

			stream = new MemoryStream();
			sw = new StreamWriter(stream);
			StringExporter.writeRBPARAM3(TestFiles.fixture(), sw);
			sw.Flush();
			string[] lines = Encoding.UTF8.GetString(stream.ToArray()).Replace("\r", "").Split('\n');
			// The fixture's 2 geometries times 3 curve types give 6 lines. Each line holds
			// geometry, curve type, lower and upper interval bound.
			Assert.Equal(new string[] { "3         ", "6         ", "1         1            0.00000 180.00000" }, new string[] { lines[0], lines[1], lines[2] });
			Assert.Equal("2         3            0.00000 180.00000", lines[7]);
		}

		[Fact]
		public void a_saved_integer_field_may_hold_a_decimal_part()
		{
			int value;
			// Three ten-wide fields. The decimal part is dropped whether it follows a point or a
			// comma, and "xx" fails.
			StreamReader sr = new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes("       3.5      2,75        xx")));

			Assert.True(StringImporter.readFromStream(out value, 10, true, sr));
			Assert.Equal(3, value);
			Assert.True(StringImporter.readFromStream(out value, 10, true, sr));
			Assert.Equal(2, value);
			Assert.False(StringImporter.readFromStream(out value, 10, true, sr));
		}

		/// <summary>
		/// a writer whose stream takes only a few bytes: each write past them fails
		/// </summary>
		private static StreamWriter fullDisk()
		{
			// A MemoryStream over a fixed array cannot grow past 100 bytes and throws on any write
			// beyond them. AutoFlush makes the failure happen inside the export call rather than
			// at close.
			StreamWriter sw = new StreamWriter(new MemoryStream(new byte[100]));
			sw.AutoFlush = true;
			return sw;
		}

		[Fact]
		public void a_failed_write_is_reported_for_the_database_and_the_temp_charges()
		{
			BMFile file = fileOf(TestFiles.bm1(TestFiles.basisText(), 1));
			Assert.False(file.exportDataBase(fullDisk()));

			TempChargesFile charges = new TempChargesFile();
			charges.insertCharge(entry("CH-A", 1));
			charges.insertCharge(entry("CH-B", 2));
			Assert.False(charges.exportTempCharges(fullDisk()));
		}

		private static TempEntry entry(string charge, double c2)
		{
			TempEntry entry = new TempEntry();
			entry.geometryName = "ROHR1     ";
			entry.geometryRadius = 25;
			entry.chargeName = charge.PadRight(20);
			entry.c2 = c2;
			entry.n2 = 1.25;
			entry.d2 = -0.5;
			return entry;
		}

		[Fact]
		public void temp_charges_file_written_and_read_back_gives_names_and_curve_parameters()
		{
			TempChargesFile file = new TempChargesFile();
			file.insertCharge(entry("CH-A", 1));
			file.insertCharge(entry("CH-B", 2));
			// Same geometry, radius and charge name: the earlier CH-A is replaced, and the entry
			// moves behind CH-B.
			file.insertCharge(entry("CH-A", 3));		// replaces the first
			string path = Path.Combine(TestFiles.tempFolder(), "basis.neu");
			StreamWriter sw = new StreamWriter(path);
			file.writeToStream(sw);
			sw.Close();

			TempChargesFile copy = new TempChargesFile();
			StreamReader sr = new StreamReader(path);
			copy.readFromStream(sr);
			sr.Close();

			Assert.Equal(new object[] { "CH-B".PadRight(20), "CH-A".PadRight(20) }, copy.getChargeNames("ROHR1     ", 25));
			// A geometry with no entries gives null, not an empty list.
			Assert.Null(copy.getChargeNames("ROHR1     ", 40));
			double c, n, d;
			// Curve type 2 returns the c2, n2 and d2 of the replacing entry.
			Assert.True(copy.getCurveParameters(2, "ROHR1     ", 25, "CH-A".PadRight(20), out c, out n, out d));
			Assert.Equal(new double[] { 3, 1.25, -0.5 }, new double[] { c, n, d });
			Assert.False(copy.getCurveParameters(2, "ROHR1     ", 25, "CH-C".PadRight(20), out c, out n, out d));

			string[] lines = File.ReadAllLines(path);
			lines[9] = "xx";		// the radius of the second entry
			File.WriteAllLines(path, lines);
			sr = new StreamReader(path);
			ParseFileException pe = Assert.Throws<ParseFileException>(delegate { copy.readFromStream(sr); });
			sr.Close();
			// errorLine is 1-based.
			Assert.Equal(10, pe.errorLine);
		}
	}
}
