/*
 * Holds three groups of curve values as a plain value struct: c, n and d for each curve, rel and
 * abs for each curve, and a corr value for the third curve only.
 */
namespace BendLibrary.Data
{
	public struct CurveParameters
	{
		public double curve1c;
		public double curve1n;
		public double curve1d;

		public double curve1rel;
		public double curve1abs;

		public double curve2c;
		public double curve2n;
		public double curve2d;

		public double curve2rel;
		public double curve2abs;

		public double curve3c;
		public double curve3n;
		public double curve3d;

		public double curve3rel;
		public double curve3abs;
		public double curve3corr;
		
		/// <summary>
		/// Builds a multi-line text with one block per curve, each a header line followed by c, n
		/// and d. The rel, abs and corr fields are left out.
		/// </summary>
		public string toString()
		{
			string tmp ="";

			tmp += "curve1:\n";
			tmp += "c:"; tmp += this.curve1c.ToString();
			tmp += " n:"; tmp += this.curve1n.ToString();
			tmp += " d:"; tmp += this.curve1d.ToString();
			tmp += "\n";

			tmp += "curve2:\n";
			tmp += "c:"; tmp += this.curve2c.ToString();
			tmp += " n:"; tmp += this.curve2n.ToString();
			tmp += " d:"; tmp += this.curve2d.ToString();
			tmp += "\n";

			tmp += "curve3:\n";
			tmp += "c:"; tmp += this.curve3c.ToString();
			tmp += " n:"; tmp += this.curve3n.ToString();
			tmp += " d:"; tmp += this.curve3d.ToString();
			tmp += "\n";

			return tmp;
		}

	}
}
