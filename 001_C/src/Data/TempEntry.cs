/*
 * Holds one temporary charge record: geometry name and radius, charge name, and c, n, d for three
 * curve types.
 */
namespace BendLibrary.Data	{
	using System;
	using BendLibrary.Helpers;
	using BendLibrary.Config;

	[Serializable()]
	public class TempEntry	{
		public string geometryName;
		public double geometryRadius;
		public string chargeName;
		public double c1,n1,d1;
		public double c2,n2,d2;
		public double c3,n3,d3;

		/// <summary>
		/// Gives the first curve type whose c, n and d are all nonzero, or -1; for example, c1=0
		/// with c2, n2 and d2 set gives 2.
		/// </summary>
		public int firstValidCurveType	{
			get	{
				if(c1!=0 && n1!=0 && d1!=0)	{
					return 1;
				}
				if(c2!=0 && n2!=0 && d2!=0)	{
					return 2;
				}
				if(c3!=0 && n3!=0 && d3!=0)	{
					return 3;
				}
				return -1;
			}
		}

		public TempEntry()	{
		}
	}
}
