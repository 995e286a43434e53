namespace BendLibrary.Data {
	using System;
	using System.Collections;
	
	public class PipeGeometry	{
		public string GEOSPEZ;
		public double RADI;												//Radius of tube
		public int INDCH1,INDCH2;										//Flags indicating whether data are independent
		public int n;													//Number of target angles
		public double[] PHI;											//Target angles
		public double[] AWU;											//Lower tolerance per target angle
		public double[] AWO;											//Upper tolerance per target angle
		public ArrayList charges;										//Of type PipeCharge

		public int numberOfCharges	{
			get	{
				return charges.Count;
			}
		}


		public PipeGeometry()	{
		}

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
