/*
 * Runs the external krise2.exe in the folder that TestFiles.fortranFolder returns, and checks its
 * outputs. Each test first calls run, which writes a BASIS.DAT database text and an RBPARAM.DAT
 * command file, starts the program and reads the error number from error.dat. After that, log
 * reads rlog.dat and result parses the rewritten BASIS.DAT. Both use the folder run stored, so
 * they are only meaningful after a run in the same test. Commands come from StringExporter:
 * writeRBPARAM0 for a check, writeRBPARAM1 for adding a measurement and writeRBPARAM3 for a refit,
 * or from a raw line for an unknown command.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using BendLibrary.Data;
using BendLibrary.Helpers;
using BendLibrary.IO;
using Xunit;

namespace BendManager.Tests
{
	/// <summary>
	/// The built krise2.exe stand-in, run in a temporary folder on BASIS.DAT and RBPARAM.DAT files made here.
	/// </summary>
	public class Krise2Tests
	{
		/// <summary>
		/// Set by each call of run and read by log and result, which have no folder argument of
		/// their own.
		/// </summary>
		private static string folder;

		/// <summary>
		/// runs krise2 on the database and the command; gives the error number of error.dat
		/// </summary>
		private static int run(string basis, Action<StreamWriter> command)
		{
			folder = TestFiles.fortranFolder();
			File.WriteAllText(Path.Combine(folder, "BASIS.DAT"), basis);
			// The writer is closed before the process starts, so the whole command is on disk when
			// krise2 reads it.
			StreamWriter sw = new StreamWriter(Path.Combine(folder, "RBPARAM.DAT"));
			command(sw);
			sw.Close();
			ProcessStartInfo start = new ProcessStartInfo(Path.Combine(folder, "krise2.exe"));
			// With the shell not used, WorkingDirectory becomes the process's current folder,
			// which is where it finds BASIS.DAT and RBPARAM.DAT and writes its outputs.
			start.UseShellExecute = false;
			start.WorkingDirectory = folder;
			// Waiting for the exit ensures error.dat, rlog.dat and BASIS.DAT are complete before
			// they are read.
			Process.Start(start).WaitForExit();
			// Only the first 10 characters are parsed. The tests treat 0 as no error, and a file
			// that is missing or not numeric makes the test throw.
			return int.Parse(File.ReadAllText(Path.Combine(folder, "error.dat")).Substring(0, 10));
		}

		private static string[] log()
		{
			return File.ReadAllLines(Path.Combine(folder, "rlog.dat"));
		}

		private static DataBase result()
		{
			return TestFiles.load(File.ReadAllText(Path.Combine(folder, "BASIS.DAT")));
		}

		[Fact]
		public void check_finds_no_error_in_a_sound_database()
		{
			Assert.Equal(0, run(TestFiles.basisText(), StringExporter.writeRBPARAM0));
			Assert.Empty(log());
			// A check must leave BASIS.DAT unchanged character for character.
			Assert.Equal(TestFiles.basisText(), File.ReadAllText(Path.Combine(folder, "BASIS.DAT")));
		}

		/// <summary>
		/// Each row gives a 1-based line of BASIS.DAT, the text put in its place and a fragment
		/// expected somewhere in rlog.dat.
		/// </summary>
		[Theory]
		[InlineData(69, "     .5000000000E+02", "der Winkel 50 ist kein Sollwinkel der Geometrie 1")]
		[InlineData(4, "         1         5", "Geometrie 1: die Chargen 1 bis 5 liegen nicht in 1 bis 3")]
		[InlineData(3, "fünfundzwanzig", "Zeile 3 ist nicht lesbar")]
		public void check_reports_each_problem_of_a_broken_database(int line, string replacement, string problem)
		{
			string[] lines = TestFiles.basisText().Split('\n');
			lines[line - 1] = replacement;

			// Only a non-zero error number is required, not a particular one.
			Assert.True(run(string.Join("\n", lines), StringExporter.writeRBPARAM0) >= 1);
			Assert.Contains(log(), delegate(string entry) { return entry.Contains(problem); });
		}

		[Fact]
		public void unknown_command_is_an_error()
		{
			// The digit 7 alone forms the whole RBPARAM.DAT.
			Assert.Equal(1, run(TestFiles.basisText(), delegate(StreamWriter sw) { sw.WriteLine("7"); }));
			Assert.Contains("unbekannte Signatur", log()[0]);
		}

		/// <summary>
		/// Builds one measurement whose point 1 is (100, 0). Each bend turns the direction by
		/// bends[i] degrees and steps 100 units to point i + 2, so the measured angles equal bends.
		/// For example, bends 44 and 88 give directions of 44° and then 132°.
		/// </summary>
		private static NewSampleArray measurement(string shortName, string charge, double[] targets, double[] bends)
		{
			NewSampleArray data = new NewSampleArray();
			data.shortName = shortName;
			data.radius = 30;
			data.chargeName = charge;
			data.numberOfMeasures = 1;
			data.numberOfBends = targets.Length;
			data.setMeasureName(0, "M1");
			double x = 100, y = 0, direction = 0;
			data.getMeasureValues(0).setMeasurePoint(1, x, y, 0);
			for(int i = 0; i < targets.Length; i++)
			{
				data.setTargetAngle(i, targets[i]);
				direction += bends[i] * Math.PI / 180;
				x += 100 * Math.Cos(direction);
				y += 100 * Math.Sin(direction);
				data.getMeasureValues(0).setMeasurePoint(i + 2, x, y, 0);
			}
			return data;
		}

		[Fact]
		public void adding_measurements_creates_geometry_charge_and_sample_and_fits_the_charge()
		{
			NewSampleArray data = measurement("ROHR3", "CH-N", new double[] { 45, 90 }, new double[] { 44, 88 });

			// The single line of five zeros is the whole database, so the geometry, the charge and
			// the sample must all come from the command.
			Assert.Equal(0, run("         0         0         0         0         0\n", delegate(StreamWriter sw) { StringExporter.writeRBPARAM1(data, sw); }));

			DataBase db = result();
			PipeGeometry pg = (PipeGeometry)db.allGeometries[0];
			// The short name and the radius each fill a 10-character field.
			Assert.Equal("ROHR3     30        ", pg.GEOSPEZ);
			Assert.Equal(new double[] { 45, 90 }, pg.PHI);
			PipeCharge pc = (PipeCharge)pg.charges[0];
			Assert.Equal("CH-N", pc.CHSPEZ.TrimEnd());
			Assert.Equal("M1", ((PipeSample)pc.samples[0]).PROBSPEZ.TrimEnd());
			Assert.Equal(new int[] { 1, 1 }, pc.MPHI);
			// With one measurement per angle, the spring-back is the target minus the bend: 45 −
			// 44 = 1 and 90 − 88 = 2.
			Assert.Equal(1.0, pc.DPHI[0], 2);
			Assert.Equal(2.0, pc.STREU2[1], 2);
			Assert.Equal(-1e+19, pc.curveParam.curve1c);		// two points are too few for c*phi^n+d
			// The line through (45, 1) and (90, 2) has slope 1/45, which is the expected
			// coefficient.
			Assert.Equal(1.0 / 45, pc.curveParam.curve3c, 3);
		}

		[Fact]
		public void adding_a_new_target_angle_extends_the_geometry_and_all_its_charges()
		{
			NewSampleArray data = measurement("ROHR1", "CH-B", new double[] { 90, 150 }, new double[] { 88, 147 });
			data.radius = 25;

			// ROHR1 with radius 25 already has 45, 90 and 120. The angle 150 is new, so it is
			// inserted and every charge gets an entry for it.
			Assert.Equal(0, run(TestFiles.basisText(), delegate(StreamWriter sw) { StringExporter.writeRBPARAM1(data, sw); }));

			DataBase db = result();
			PipeGeometry rohr1 = (PipeGeometry)db.allGeometries[0];
			Assert.Equal(new double[] { 45, 90, 120, 150 }, rohr1.PHI);
			PipeCharge chA = (PipeCharge)rohr1.charges[0], chB = (PipeCharge)rohr1.charges[1];
			// CH-A has no measurement at the new 150°, so its count there is 0.
			Assert.Equal(new int[] { 2, 2, 1, 0 }, chA.MPHI);
			Assert.Equal(new int[] { 1, 2, 0, 1 }, chB.MPHI);
			// At 90°, the stored 1.6 is averaged with the new 90 − 88 = 2.
			Assert.Equal((1.6 + 2.0) / 2, chB.DPHI[1], 2);
			// The new angle's only value is 150 − 147 = 3.
			Assert.Equal(3.0, chB.DPHI[3], 2);
			Assert.Equal(5, db.npro);
			Assert.Equal(2, chB.samples.Count);
		}

		/// <summary>
		/// a geometry with angles 30..150 and one charge per curve type whose DPHI follow that curve exactly
		/// </summary>
		private static string knownCurves()
		{
			DataBase db = new DataBase();
			PipeGeometry pg = new PipeGeometry();
			pg.GEOSPEZ = "KURVEN    10        ";
			pg.RADI = 10;
			pg.PHI = new double[] { 30, 60, 90, 120, 150 };
			pg.n = 5;
			pg.AWU = new double[] { 0, 0, 0 };
			pg.AWO = new double[] { 180, 180, 180 };
			pg.INDCH1 = 1;
			pg.INDCH2 = 3;
			pg.charges = new ArrayList();
			// The three shapes are c·phi^n + d, c·phi^n and c·phi + d, one per charge in this
			// order, so each curve type should recover its own coefficients exactly.
			Func<double, double>[] curves = { phi => 0.02 * Math.Pow(phi, 1.1) + 0.3, phi => 0.05 * Math.Pow(phi, 0.8), phi => 0.01 * phi + 0.4 };
			foreach(Func<double, double> curve in curves)
			{
				PipeCharge pc = new PipeCharge();
				pc.CHSPEZ = "CH";
				pc.N = 5;
				pc.DPHI = Array.ConvertAll(pg.PHI, phi => curve(phi));
				pc.MPHI = new int[] { 1, 1, 1, 1, 1 };
				// STREU1 and STREU2 refer to the same array as DPHI.
				pc.STREU1 = pc.DPHI;
				pc.STREU2 = pc.DPHI;
				pc.samples = new ArrayList();
				pg.charges.Add(pc);
				db.allCharges.Add(pc);
			}
			db.allGeometries.Add(pg);
			db.ngeo = 1;
			db.ncha = 3;
			db.maxwi = 5;
			return TestFiles.save(db);
		}

		[Fact]
		public void refit_stores_the_intervals_and_finds_known_curves()
		{
			DataBase db = TestFiles.load(knownCurves());
			PipeGeometry pg = (PipeGeometry)db.allGeometries[0];
			pg.AWU[1] = 50;
			pg.AWO[2] = 160;

			Assert.Equal(0, run(knownCurves(), delegate(StreamWriter sw) { StringExporter.writeRBPARAM3(db, sw); }));

			pg = (PipeGeometry)result().allGeometries[0];
			Assert.Equal(new double[] { 0, 50, 0, 180, 180, 160 }, new double[] { pg.AWU[0], pg.AWU[1], pg.AWU[2], pg.AWO[0], pg.AWO[1], pg.AWO[2] });
			CurveParameters curve1 = ((PipeCharge)pg.charges[0]).curveParam;
			Assert.Equal(new double[] { 0.02, 1.1, 0.3 }, new double[] { Math.Round(curve1.curve1c, 4), Math.Round(curve1.curve1n, 3), Math.Round(curve1.curve1d, 3) });
			Assert.True(curve1.curve1abs < 1e-3);
			CurveParameters curve2 = ((PipeCharge)pg.charges[1]).curveParam;
			// curve2d is compared without rounding because this shape has no offset.
			Assert.Equal(new double[] { 0.05, 0.8, 0 }, new double[] { Math.Round(curve2.curve2c, 6), Math.Round(curve2.curve2n, 6), curve2.curve2d });
			CurveParameters curve3 = ((PipeCharge)pg.charges[2]).curveParam;
			// For exact linear data, the exponent and the correlation are both expected to be
			// exactly 1.
			Assert.Equal(new double[] { 0.01, 1, 0.4, 1 }, new double[] { Math.Round(curve3.curve3c, 6), curve3.curve3n, Math.Round(curve3.curve3d, 6), Math.Round(curve3.curve3corr, 6) });
		}
	}
}
