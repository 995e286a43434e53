namespace BendLibrary.Data {
	using System;
	using System.Collections;
	
	/// <summary>
	/// Charge under one geometry. DPHI, MPHI, STREU1 and STREU2 are parallel to the geometry's PHI,
	/// so they must always change length together with it.
	/// </summary>
	public class PipeCharge	{
		public string CHSPEZ;
		public int INDPR1;				//Index of the first sample of this charge in the sample array (0: none)
		public int INDPR2;				//Index of the last sample of this charge in the sample array (0: none)
		public int N;					//Number of target angles
		public double[] DPHI;			//Mean springback per target angle
		public int[] MPHI;				//Number of measured values per target angle
		public double[] STREU1;			//Smallest springback from which DPHI was calculated
		public double[] STREU2;			//Largest springback from which DPHI was calculated
		public CurveParameters curveParam;
		public ArrayList samples;		//Of type PipeSample
		internal PipeGeometry geometryPointer;


		public int numberOfSamples	{
			get	{
				return samples.Count;
			}
		}
		

		public PipeCharge()	{
		}

		/// <summary>
		/// Rebuilds the statistics for every target angle from the current samples. An angle with
		/// no matching measurement ends with MPHI 0 and -1 for DPHI, STREU1 and STREU2.
		/// </summary>
		internal void recalculateSTREU_MPHI_DPHI()	{
			for(int I=0;I<DPHI.Length;I++)	{
				double totalValidAngle= 0.0;
				double DPHI_=-1.0;
				int MPHI_=0;
				double STREU1_=-1.0,STREU2_=-1.0;
				double currentAngle=geometryPointer.PHI[I];
				// An angle already at MPHI 0 is not scanned, even if a sample still carries it.
				if(MPHI[I]!=0)	{
					// 512 is only a start value for the minimum search and is turned back into -1
					// below when nothing matched.
					STREU1_=512.0;
					foreach(PipeSample sample in samples)	{
						for(int K=0;K<sample.PHIH.Length;K++)   {
							// Sample angles are matched to the geometry angle by exact double
							// equality.
							if(currentAngle==sample.PHIH[K])	{
								double tempAngle=sample.getAngle(K);
								totalValidAngle+=tempAngle;
								MPHI_++;
								if(tempAngle>STREU2_)	{
									STREU2_=tempAngle;
								}
								if(tempAngle<STREU1_)	{
									STREU1_=tempAngle;
								}
							}
						}
					}
					if(STREU1_==512.0) STREU1_=-1.0;			//MPHI_==0
				}
				if(MPHI_!=0)	{
					// Example: springbacks 1.5 and 2.5 give DPHI 2.0, MPHI 2, STREU1 1.5, STREU2
					// 2.5.
					DPHI_=totalValidAngle/MPHI_;
				}
				MPHI[I]=MPHI_;
				DPHI[I]=DPHI_;
				STREU1[I]=STREU1_;
				STREU2[I]=STREU2_;
			}
		}


		/// <summary>
		/// Must run while the leaving sample is still in samples, because the count includes it.
		/// </summary>
		internal void removedSampleAngle(double angle)	{
			int samplesWithAngle=0;							//the leaving sample is still among them
			foreach(PipeSample sample in samples)	{
				if(Array.IndexOf(sample.PHIH,angle)>=0)	{
					samplesWithAngle++;
				}
			}
			int which=Array.IndexOf(geometryPointer.PHI,angle);
			// When which is negative, the geometry has no such angle and nothing changes.
			if(samplesWithAngle<=1 && which>=0)	{
				MPHI[which]=0;
				geometryPointer.removedChargeAngle(angle);
			}
		}

		/// <summary>
		/// An index outside DPHI leaves N and all four arrays unchanged.
		/// </summary>
		internal void removeAngle(int which)	{
			if(which>=0 && which<DPHI.Length)	{
				N--;
				double []tempDPHI=new double[DPHI.Length-1];
				int []tempMPHI=new int[DPHI.Length-1];
				double []tempSTREU1=new double[DPHI.Length-1];
				double []tempSTREU2=new double[DPHI.Length-1];
				int idx=0;					//tempDPHI,tempMPHI index
				for(int I=0;I<DPHI.Length;I++)	{
					if(I!=which)	{
						tempDPHI[idx]=DPHI[I];
						tempMPHI[idx]=MPHI[I];
						tempSTREU1[idx]=STREU1[I];
						tempSTREU2[idx]=STREU2[I];
						idx++;
					}
				}
				DPHI=tempDPHI;
				MPHI=tempMPHI;
				STREU1=tempSTREU1;
				STREU2=tempSTREU2;
			}
		}
	}
}
