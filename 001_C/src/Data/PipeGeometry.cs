namespace BendLibrary.Data {
	using System;
	using System.Collections;
	
	public class PipeGeometry	{
		public string GEOSPEZ;
		public double RADI;												//Radius of tube
		public int INDCH1,INDCH2;										//Indices of the first and last charge of this geometry in the charge array (0: none)
		public int n;													//Number of target angles
		public double[] PHI;											//Target angles
		public double[] AWU;											//Lower interval border per curve type
		public double[] AWO;											//Upper interval border per curve type
		public ArrayList charges;										//Of type PipeCharge

		public int numberOfCharges	{
			get	{
				return charges.Count;
			}
		}


		public PipeGeometry()	{
		}

		/// <summary>
		/// An angle is dropped only when no charge has measurements left for it. Every charge's
		/// arrays and PHI then shrink at the same index, which keeps them parallel.
		/// </summary>
		internal void removedChargeAngle(double angle)	{
			bool angleInUse=false;
			int theAngleToRemove=0;
			for(int I=0;I<PHI.Length;I++)	{
				if(PHI[I]==angle)	{
					theAngleToRemove=I;
					foreach(PipeCharge charge in charges)	{
						if(charge.MPHI[I]!=0)	{
							angleInUse=true;
						}
					}
				}
			}
			if(!angleInUse)	{
				foreach(PipeCharge charge in charges)	{
					charge.removeAngle(theAngleToRemove);
				}
				removeAngle(theAngleToRemove);
			}
		}

		/// <summary>
		/// Shrinks only PHI. AWU and AWO are per curve type and keep their length. An index out of
		/// range changes nothing.
		/// </summary>
		internal void removeAngle(int which)	{
			if(which>=0 && which<PHI.Length)	{
				n--;
				double[] tempPHI=new double[PHI.Length-1];
				int idx=0;					//tempPHI index
				for(int I=0;I<PHI.Length;I++)	{
					if(I!=which)	{
						tempPHI[idx]=PHI[I];
						idx++;
					}
				}
				PHI=tempPHI;
			}
		}
	}
}
