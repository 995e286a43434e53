// Stand-in for krise2.exe, the external Fortran calculator of the original BendManager installation,
// which cannot be had. BendManager writes BASIS.DAT (the database) and RBPARAM.DAT (the command) into
// its fortran/ folder, starts this program there and reads back BASIS.DAT, error.dat and rlog.dat.
// Commands (first line of RBPARAM.DAT, as BendLibrary's StringExporter writes them):
//   0  check the database: error.dat gets the number of problems, rlog.dat one line per problem
//   1  add the measurements as samples of a charge, compute the charge's values and fit its curves
//   3  store the given intervals and refit the curves of every charge of those geometries
// Curves as DiagramCanvas draws them: 1: c*phi^n+d, 2: c*phi^n, 3: c*phi+d; -1e+19 marks a curve not to draw.
namespace Krise2
{
	using System;
	using System.Collections;
	using System.Globalization;
	using System.IO;
	using MathNet.Numerics;
	using MathNet.Numerics.Statistics;
	using BendLibrary.Data;
	using BendLibrary.Exceptions;

	public class Program
	{
		private const double NO_CURVE = -1e+19;
		private static CultureInfo english = new CultureInfo("en-US", false);

		public static int Main(string[] args)
		{
			ArrayList log = new ArrayList();
			int errors;
			try
			{
				errors = run(log);
			}
			catch(Exception e)
			{
				log.Add("krise2: " + e.Message);
				errors = 1;
			}
			File.WriteAllText("error.dat", errors.ToString().PadLeft(10) + "\n");
			File.WriteAllLines("rlog.dat", (string[])log.ToArray(typeof(string)));
			return 0;
		}

		private static int run(ArrayList log)
		{
			string[] command = File.ReadAllLines("RBPARAM.DAT");
			int signature = command.Length > 0 ? readInt(command[0], 0) : -1;
			if(signature == 0)
				return check(log);
			if(signature == 1)
			{
				addMeasurements(command);
				return 0;
			}
			if(signature == 3)
			{
				refit(command);
				return 0;
			}
			log.Add("RBPARAM.DAT: unbekannte Signatur \"" + (command.Length > 0 ? command[0].Trim() : "") + "\"");
			return 1;
		}

		#region reading and writing

		private static int readInt(string line, int start)
		{
			return int.Parse(field(line, start), english);
		}

		private static double readDouble(string line, int start)
		{
			return double.Parse(field(line, start), NumberStyles.Float, english);
		}

		private static string field(string line, int start)
		{
			return line.Substring(start, Math.Min(10, line.Length - start)).Trim();
		}

		/// <summary>
		/// reads BASIS.DAT; the geometries get their charges and the charges their samples as plain lists
		/// </summary>
		private static ArrayList load()
		{
			DataBase db = new DataBase();
			StreamReader sr = new StreamReader("BASIS.DAT");
			try
			{
				db.loadDataBase(sr);
			}
			finally
			{
				sr.Close();
			}
			foreach(PipeGeometry pg in db.allGeometries)
			{
				pg.charges = pg.charges == null ? new ArrayList() : new ArrayList(pg.charges);
				foreach(PipeCharge pc in pg.charges)
				{
					pc.samples = pc.samples == null ? new ArrayList() : new ArrayList(pc.samples);
				}
			}
			return db.allGeometries;
		}

		/// <summary>
		/// writes the geometries with their charges and samples to BASIS.DAT, indices and counts made anew
		/// </summary>
		private static void save(ArrayList geometries)
		{
			DataBase db = new DataBase();
			foreach(PipeGeometry pg in geometries)
			{
				db.allGeometries.Add(pg);
				pg.INDCH1 = pg.charges.Count > 0 ? db.allCharges.Count + 1 : 0;
				pg.INDCH2 = pg.charges.Count > 0 ? db.allCharges.Count + pg.charges.Count : 0;
				db.maxwi = Math.Max(db.maxwi, pg.n);
				foreach(PipeCharge pc in pg.charges)
				{
					db.allCharges.Add(pc);
					pc.INDPR1 = pc.samples.Count > 0 ? db.allSamples.Count + 1 : 0;
					pc.INDPR2 = pc.samples.Count > 0 ? db.allSamples.Count + pc.samples.Count : 0;
					foreach(PipeSample ps in pc.samples)
					{
						db.allSamples.Add(ps);
						db.maxwp = Math.Max(db.maxwp, ps.nh);
					}
				}
			}
			db.ngeo = db.allGeometries.Count;
			db.ncha = db.allCharges.Count;
			db.npro = db.allSamples.Count;
			StreamWriter sw = new StreamWriter("BASIS.DAT");
			db.saveDataBase(sw);
			sw.Close();
		}

		#endregion

		#region command 0: check

		private static int check(ArrayList log)
		{
			DataBase db = new DataBase();
			StreamReader sr = new StreamReader("BASIS.DAT");
			try
			{
				db.loadDataBase(sr);
				if(sr.ReadToEnd().Trim().Length > 0)
					log.Add("BASIS.DAT: nach den im Kopf angegebenen Datensätzen folgen weitere Zeilen.");
			}
			catch(ParseFileException pe)
			{
				log.Add("BASIS.DAT: Zeile " + pe.errorLine + " ist nicht lesbar. " + pe.hint.Trim());
				return log.Count;
			}
			catch(ArgumentException)
			{
				// the indices do not fit the records: reported one by one below
			}
			finally
			{
				sr.Close();
			}
			int maxn = 0, maxnh = 0;
			foreach(PipeGeometry pg in db.allGeometries)
				maxn = Math.Max(maxn, pg.n);
			foreach(PipeSample ps in db.allSamples)
				maxnh = Math.Max(maxnh, ps.nh);
			if(db.maxwi < maxn)
				log.Add("Kopf: MAXWI " + db.maxwi + " ist kleiner als die größte Zahl der Sollwinkel einer Geometrie (" + maxn + ").");
			if(db.maxwp < maxnh)
				log.Add("Kopf: MAXWP " + db.maxwp + " ist kleiner als die größte Zahl der Winkel einer Probe (" + maxnh + ").");
			for(int k = 0; k < db.allCharges.Count; k++)
			{
				PipeCharge pc = (PipeCharge)db.allCharges[k];
				if(!inRange(pc.INDPR1, pc.INDPR2, db.npro))
					log.Add("Charge " + (k + 1) + ": die Proben " + pc.INDPR1 + " bis " + pc.INDPR2 + " liegen nicht in 1 bis " + db.npro + ".");
			}
			for(int i = 0; i < db.allGeometries.Count; i++)
			{
				PipeGeometry pg = (PipeGeometry)db.allGeometries[i];
				if(!inRange(pg.INDCH1, pg.INDCH2, db.ncha))
				{
					log.Add("Geometrie " + (i + 1) + ": die Chargen " + pg.INDCH1 + " bis " + pg.INDCH2 + " liegen nicht in 1 bis " + db.ncha + ".");
					continue;
				}
				for(int k = pg.INDCH1; k >= 1 && k <= pg.INDCH2; k++)
				{
					PipeCharge pc = (PipeCharge)db.allCharges[k - 1];
					if(pc.N != pg.n)
						log.Add("Charge " + k + ": " + pc.N + " Winkel, ihre Geometrie " + (i + 1) + " hat " + pg.n + ".");
					if(!inRange(pc.INDPR1, pc.INDPR2, db.npro))
						continue;
					for(int s = pc.INDPR1; s >= 1 && s <= pc.INDPR2; s++)
					{
						PipeSample ps = (PipeSample)db.allSamples[s - 1];
						foreach(double phih in ps.PHIH)
						{
							if(Array.IndexOf(pg.PHI, phih) < 0)
								log.Add("Probe " + s + ": der Winkel " + phih.ToString(english) + " ist kein Sollwinkel der Geometrie " + (i + 1) + ".");
						}
						if(ps.AKO.Length != ps.nh + 2)
							log.Add("Probe " + s + ": " + ps.AKO.Length + " Messpunkte statt " + (ps.nh + 2) + ".");
					}
				}
			}
			return log.Count;
		}

		/// <summary>
		/// a range first..last of records 1..count; 0, 0 is the empty range
		/// </summary>
		private static bool inRange(int first, int last, int count)
		{
			return (first == 0 && last == 0) || (first >= 1 && last <= count && first <= last + 1);
		}

		#endregion

		#region command 1: add measurements

		private static void addMeasurements(string[] command)
		{
			string shortName = command[2].Length > 10 ? command[2].Substring(0, 10) : command[2].PadRight(10);
			double radius = readDouble(command[3], 0);
			string chargeName = command[4].TrimEnd();
			int measures = readInt(command[5], 0);
			int bends = readInt(command[6], 0);
			double[] targets = new double[bends];
			for(int i = 0; i < bends; i++)
				targets[i] = readDouble(command[7 + i], 0);

			ArrayList geometries = load();
			PipeGeometry pg = null;
			foreach(PipeGeometry g in geometries)
			{
				if(g.GEOSPEZ.Substring(0, 10) == shortName && g.RADI == radius)
					pg = g;
			}
			if(pg == null)
			{
				pg = new PipeGeometry();
				pg.GEOSPEZ = shortName + radius.ToString(english).PadRight(10);
				pg.RADI = radius;
				pg.PHI = new double[0];
				pg.AWU = new double[] { 0.0, 0.0, 0.0 };
				pg.AWO = new double[] { 180.0, 180.0, 180.0 };
				pg.charges = new ArrayList();
				geometries.Add(pg);
			}
			PipeCharge pc = null;
			foreach(PipeCharge c in pg.charges)
			{
				if(c.CHSPEZ.TrimEnd() == chargeName)
					pc = c;
			}
			if(pc == null)
			{
				pc = new PipeCharge();
				pc.CHSPEZ = chargeName;
				pc.DPHI = new double[pg.n];
				pc.MPHI = new int[pg.n];
				pc.STREU1 = new double[pg.n];
				pc.STREU2 = new double[pg.n];
				pc.samples = new ArrayList();
				pg.charges.Add(pc);
			}
			addTargetAngles(pg, targets);

			int line = 7 + bends;
			for(int m = 0; m < measures; m++)
			{
				PipeSample ps = new PipeSample();
				ps.PROBSPEZ = command[line++].TrimEnd();
				ps.nh = bends;
				ps.PHIH = (double[])targets.Clone();
				ps.AKO = new double[bends + 2][];
				for(int p = 0; p < bends + 2; p++)
				{
					string point = command[line++];
					ps.AKO[p] = new double[] { readDouble(point, 0), readDouble(point, 10), readDouble(point, 20) };
				}
				pc.samples.Add(ps);
			}

			computeCharge(pg, pc);
			for(int type = 1; type <= 3; type++)
				fit(pg, pc, type);
			save(geometries);
		}

		/// <summary>
		/// adds the target angles new to the geometry to it and to all its charges, keeping the angles sorted
		/// </summary>
		private static void addTargetAngles(PipeGeometry pg, double[] targets)
		{
			ArrayList angles = new ArrayList(pg.PHI);
			foreach(double target in targets)
			{
				if(!angles.Contains(target))
					angles.Add(target);
			}
			angles.Sort();
			double[] newPHI = (double[])angles.ToArray(typeof(double));
			foreach(PipeCharge pc in pg.charges)
			{
				double[] DPHI = new double[newPHI.Length];
				int[] MPHI = new int[newPHI.Length];
				double[] STREU1 = new double[newPHI.Length];
				double[] STREU2 = new double[newPHI.Length];
				for(int I = 0; I < newPHI.Length; I++)
				{
					int old = Array.IndexOf(pg.PHI, newPHI[I]);
					DPHI[I] = old < 0 ? -1.0 : pc.DPHI[old];
					MPHI[I] = old < 0 ? 0 : pc.MPHI[old];
					STREU1[I] = old < 0 ? -1.0 : pc.STREU1[old];
					STREU2[I] = old < 0 ? -1.0 : pc.STREU2[old];
				}
				pc.DPHI = DPHI;
				pc.MPHI = MPHI;
				pc.STREU1 = STREU1;
				pc.STREU2 = STREU2;
				pc.N = newPHI.Length;
			}
			pg.PHI = newPHI;
			pg.n = newPHI.Length;
		}

		/// <summary>
		/// per target angle: DPHI the mean springback of the charge's samples, MPHI their number,
		/// STREU1 the smallest and STREU2 the largest springback (-1 where no sample measures the angle)
		/// </summary>
		private static void computeCharge(PipeGeometry pg, PipeCharge pc)
		{
			for(int I = 0; I < pg.n; I++)
			{
				double sum = 0.0;
				int count = 0;
				pc.STREU1[I] = -1.0;
				pc.STREU2[I] = -1.0;
				foreach(PipeSample ps in pc.samples)
				{
					for(int K = 0; K < ps.PHIH.Length; K++)
					{
						if(ps.PHIH[K] == pg.PHI[I])
						{
							double springback = ps.getAngle(K);
							pc.STREU1[I] = count == 0 ? springback : Math.Min(pc.STREU1[I], springback);
							pc.STREU2[I] = count == 0 ? springback : Math.Max(pc.STREU2[I], springback);
							sum += springback;
							count++;
						}
					}
				}
				pc.MPHI[I] = count;
				pc.DPHI[I] = count > 0 ? sum / count : -1.0;
			}
		}

		#endregion

		#region command 3: refit in new intervals

		private static void refit(string[] command)
		{
			ArrayList geometries = load();
			int lines = readInt(command[1], 0);
			for(int i = 0; i < lines; i++)
			{
				string line = command[2 + i];
				PipeGeometry pg = (PipeGeometry)geometries[readInt(line, 0) - 1];
				int type = readInt(line, 10);
				pg.AWU[type - 1] = readDouble(line, 20);
				pg.AWO[type - 1] = readDouble(line, 30);
				foreach(PipeCharge pc in pg.charges)
					fit(pg, pc, type);
			}
			save(geometries);
		}

		#endregion

		#region curve fitting

		/// <summary>
		/// fits the curve of the given type to the points (PHI, DPHI) of the charge with MPHI > 0
		/// inside the geometry's interval of that curve type
		/// </summary>
		private static void fit(PipeGeometry pg, PipeCharge pc, int type)
		{
			ArrayList xs = new ArrayList(), ys = new ArrayList();
			for(int I = 0; I < pg.n; I++)
			{
				if(pc.MPHI[I] > 0 && pg.PHI[I] >= pg.AWU[type - 1] && pg.PHI[I] <= pg.AWO[type - 1])
				{
					xs.Add(pg.PHI[I]);
					ys.Add(pc.DPHI[I]);
				}
			}
			double[] x = (double[])xs.ToArray(typeof(double));
			double[] y = (double[])ys.ToArray(typeof(double));
			double c = NO_CURVE, n = NO_CURVE, d = NO_CURVE;
			if(type == 1 && x.Length >= 3)
			{
				// for a fixed exponent the curve is a line in phi^n: find the exponent in -3..5 whose line fits best
				double best = double.MaxValue;
				for(int step = -3000; step <= 5000; step++)
				{
					double deviation = squaredDeviation(x, y, step / 1000.0);
					if(deviation < best)
					{
						best = deviation;
						n = step / 1000.0;
					}
				}
				var line = Fit.Line(powers(x, n), y);
				c = line.Item2;
				d = line.Item1;
			}
			else if(type == 2 && x.Length >= 2)
			{
				var power = Fit.Power(x, y);
				c = power.Item1;
				n = power.Item2;
				d = 0.0;
			}
			else if(type == 3 && x.Length >= 2)
			{
				var line = Fit.Line(x, y);
				c = line.Item2;
				n = 1.0;
				d = line.Item1;
			}
			if(!isNumber(c) || !isNumber(n) || !isNumber(d))
			{
				c = n = d = NO_CURVE;
			}
			double abs = 0.0, rel = 0.0;
			for(int i = 0; c != NO_CURVE && i < x.Length; i++)
			{
				double deviation = Math.Abs(c * Math.Pow(x[i], n) + d - y[i]);
				abs = Math.Max(abs, deviation);
				if(y[i] != 0.0)
					rel = Math.Max(rel, deviation / Math.Abs(y[i]));
			}
			if(type == 1)
			{
				pc.curveParam.curve1c = c; pc.curveParam.curve1n = n; pc.curveParam.curve1d = d;
				pc.curveParam.curve1abs = abs; pc.curveParam.curve1rel = rel;
			}
			else if(type == 2)
			{
				pc.curveParam.curve2c = c; pc.curveParam.curve2n = n; pc.curveParam.curve2d = d;
				pc.curveParam.curve2abs = abs; pc.curveParam.curve2rel = rel;
			}
			else
			{
				pc.curveParam.curve3c = c; pc.curveParam.curve3n = n; pc.curveParam.curve3d = d;
				pc.curveParam.curve3abs = abs; pc.curveParam.curve3rel = rel;
				pc.curveParam.curve3corr = c != NO_CURVE ? Correlation.Pearson(x, y) : 0.0;
			}
		}

		private static double[] powers(double[] x, double exponent)
		{
			double[] result = new double[x.Length];
			for(int i = 0; i < x.Length; i++)
				result[i] = Math.Pow(x[i], exponent);
			return result;
		}

		private static double squaredDeviation(double[] x, double[] y, double exponent)
		{
			double[] xn = powers(x, exponent);
			var line = Fit.Line(xn, y);
			double sum = 0.0;
			for(int i = 0; i < x.Length; i++)
				sum += Math.Pow(line.Item2 * xn[i] + line.Item1 - y[i], 2);
			return isNumber(sum) ? sum : double.MaxValue;
		}

		private static bool isNumber(double value)
		{
			return !double.IsNaN(value) && !double.IsInfinity(value);
		}

		#endregion
	}
}
