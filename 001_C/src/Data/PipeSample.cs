/*
 * Holds one measured sample's target angles (PHIH) and its cross-section points (AKO), and derives
 * a springback angle for each target angle from three consecutive points.
 */
namespace BendLibrary.Data {
	using System;
	
	public class PipeSample	{
		public string PROBSPEZ;
		public int nh;
		public double[] PHIH;                                           //Measure point angles
		public double[][] AKO;                                          //Point D[I][] along measure cross-section
		internal PipeCharge chargePointer;

		public PipeSample()	{
		}

		/// <summary>
		/// Copies PROBSPEZ, PHIH and each AKO row into new arrays, but the copy's chargePointer
		/// still refers to the same charge.
		/// </summary>
		public PipeSample Clone()	{
			PipeSample psReturn=new PipeSample();
			psReturn.PROBSPEZ=String.Copy(PROBSPEZ);
			psReturn.nh=nh;
			psReturn.PHIH=(double[]) PHIH.Clone();
			psReturn.AKO=new double[AKO.Length][];
			for(int I=0;I<AKO.Length;I++)	{
				psReturn.AKO[I]=(double[]) AKO[I].Clone();
			}
			psReturn.chargePointer=chargePointer;
			return psReturn;
		}

		/// <summary>
		/// Reads rows I, I+1 and I+2 of AKO, so AKO must hold at least I+3 rows even though only
		/// PHIH is bounds-checked.
		/// </summary>
		public double getAngle(int I)	{
			//assumes that I is a valid angle
			if(I>=0 && I<PHIH.Length)	{
				int IT1=I+1;
				int IT2=I+2;
				//point D[I], radial vector:
				double DX=AKO[I][0];
				double DY=AKO[I][1];
				double DZ=AKO[I][2];
				//point D[IT1], radial vector:
				double DXX=AKO[IT1][0];
				double DYY=AKO[IT1][1];
				double DZZ=AKO[IT1][2];
				//point D[IT2], radial vector:
				double DXXX=AKO[IT2][0];
				double DYYY=AKO[IT2][1];
				double DZZZ=AKO[IT2][2];
				// Both vectors now start at D[I+1]: one points back to D[I], the other forward to
				// D[I+2].
				DX-=DXX;
				DY-=DYY;
				DZ-=DZZ;
				DXX=DXXX-DXX;
				DYY=DYYY-DYY;
				DZZ=DZZZ-DZZ;
				double SK1=Math.Sqrt(DX*DX+DY*DY+DZ*DZ);
				double SK2=Math.Sqrt(DXX*DXX+DYY*DYY+DZZ*DZZ);
				double angle;
				// A zero-length vector (two coincident points) has no direction, so the result is
				// -1. For three points in a straight line the vectors are opposite, cos is -1,
				// Acos gives 180 degrees, DXXX becomes 0 and the angle equals PHIH[I].
				if(SK2!=0.0 && SK1!=0.0)	{
					double SK3=(DX*DXX+DY*DYY+DZ*DZZ)/(SK1*SK2);
					// Rounding can push the cosine slightly outside [-1, 1], where Math.Acos
					// returns NaN.
					if(SK3<-1.0)	{
						SK3=-1.0;
					}
					else if(SK3>1.0)	{
						SK3=1.0;
					}
					DXXX=180.0-180.0*Math.Acos(SK3)/Math.PI;
					angle=PHIH[I]-DXXX;
				}
				else	{
					angle=-1.0;
				}
				return angle;
			}
			return -1.0;
		}
	}
}
