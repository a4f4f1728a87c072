/*
 * Turns each filter's parameter list into biquad coefficients, writes them to the processor and
 * combines them into a frequency response for the output pin. ReceiveData rebuilds every filter
 * from a flat list of 13 entries per filter, then writes the filter count and one coefficient
 * array. ReceiveSinglePEQBiQuad recomputes one filter and writes just its five words. Both paths
 * store the stage coefficients in gendataarr and then call CalculateTF. CalculateTF multiplies
 * each input pin's response by every stage in turn. SetFS drops the cached delay arrays so they
 * are rebuilt on the next calculation.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using Analog.ComplexN;
using RALDARENCtrls.Filters ;
using WeldeLin ;



namespace SharcPubLib
{
	[Serializable, AlgFriendlyName("ParametricEQ - Single Precision (Block)")]
	[Pins(1, 1)]
	[PinNameAtt(new string[] {"Filter Input"},new string[] {"Filter Out"})]
	[TreeToolBoxAtt("Second Order.Single Precision.Parametric EQ")]
	
	public class  ParamEQSPBlk : BaseSharcAlgorithm, IParamEQ,IIndividualBiQuadPEQ,ISharcDSP,ISharc46xDSP,IBlockAlg
	{
		// Filter count taken from the last ReceiveData call; single-filter updates are refused
		// while the cell reports a different count.
		int  NoFilters=1;
		bool ParamLocked=false;
		ComplexArr data;
		// One AlgDataStructure per stage, in chain order, holding coefficients with the signs
		// FilterMath returned; CalculateTF reads this list.
		ArrayList gendataarr =new ArrayList  ();
		// z^-1 and z^-2 evaluated on the input's frequency grid, built once and reused until SetFS
		// clears them.
		ComplexArr zminusone ;
		ComplexArr zminustwo ;
		ComplexArr result ;
		FixInt32Package packarr;
		FloatPackage []packcoeff;
		
		public override	long SizeState32Mem 
		{
			// Five state words per filter for each repetition, e.g. 3 filters and 2 repetitions
			// give 30.
			get {return((5 * TotalFiltCnt)*RepCount) ;}

		}
		
		public override	long SizeState48Mem {get {return(0);}}
		
		// Word 0 holds the filter count and each filter takes five words from address 1, so 3
		// filters need 16 words.
		public override	long SizeParamMem { get {return(1+TotalFiltCnt*5);} }
		
		public override	long SizeCirc32Mem { get {return 0;} }
		
		public override	long SizeCirc48Mem {get {return 0;} }

		class  AlgDataStructure 
		{
			public double a1 ;
			public double a2 ;
			public double b0 ;
			public double b1 ;
			public double b2 ;			
		}
		
		#region Constructors

		public ParamEQSPBlk() :base  ()
		{
		}

		public ParamEQSPBlk(SerializationInfo info, StreamingContext context) : base (info,context)
		{
		}
		#endregion
		
		#region Resources
		
		public override bool ReserveResources(int b)
		{
			// Adds an empty stage so later calls can reach gendataarr by filter index;
			// ReturnResources removes the most recently added one.
			AlgDataStructure  dt=new AlgDataStructure  ();
			
			gendataarr.Add(dt);
			return true;
		}

		public override void ReturnResources()
		{
			gendataarr.RemoveAt(gendataarr.Count-1);
		}
		#endregion
		
		#region Communication
		void InitializePack(int rep)
		{
			// A fresh set of five packages is made on every call, in the order B0, B1, B2, A1, A2,
			// which the writes below depend on.
			packcoeff =new FloatPackage[5];
			packcoeff[0] =new FloatPackage (this,Dsp,"",rep,"Qpfctrl_B0");
			packcoeff[1] =new FloatPackage (this,Dsp,"",rep,"Qpfctrl_B1");
			packcoeff[2] =new FloatPackage (this,Dsp,"",rep,"Qpfctrl_B2");
			packcoeff[3] =new FloatPackage (this,Dsp,"",rep,"Qpfctrl_A1");
			packcoeff[4] =new FloatPackage (this,Dsp,"",rep,"Qpfctrl_A2");
		}
		#endregion
		
		#region Interface Methods

		protected int TotalFiltCnt { get { return (Cell as IPEQSelectCell ).NumberOfFilters;} }
		
		public void ReceiveSinglePEQBiQuad(ArrayList arr, int index)
		{
			// Once the cell's filter count no longer matches the stored one, the lock stays set
			// until ReceiveData clears it.
			if(TotalFiltCnt !=NoFilters)
			{
				ParamLocked =true;
			}
			
			if(ParamLocked==false)
			{	
				InitializePack(index);
				
				double	[]par =new double[5];
				FilterCoefficients fc= null;
				// Entry 0 selects the filter family; for most families entry 2 picks low (0) or
				// high (1), and the settings follow from entry 3.
				switch((int)arr[0])
				{
					case 0:
						fc = FilterMath.Peaking((double)arr[2],(double)arr[3],(double)arr[4],(double)arr[5],FS);
						break;
					case 1:
						if((int)arr[2]==0)
						{
							fc= FilterMath .LowShelf((double)arr[3],(double)arr[4],(double)arr[5],(double)arr[6],FS);
						}
						if((int)arr[2]==1)
						{
							fc= FilterMath .HighShelf((double)arr[3],(double)arr[4],(double)arr[5],(double)arr[6],FS);
						}
						break;
					case 2:
						if((int)arr[2]==0)
						{
							fc= FilterMath .GeneralLowPass((double)arr[3],(double)arr[4],(double)arr[5],FS);
						}
						if((int)arr[2]==1)
						{
							fc= FilterMath .GeneralHighPass ((double)arr[3],(double)arr[4],(double)arr[5],FS);
						}

						break;
					case 3:
						if((int)arr[2]==0)
						{
							fc=FilterMath .ButterWorthLowPass ((double)arr[3],(double)arr[4],FS);
						}
						if((int)arr[2]==1)
						{
							fc=FilterMath .ButterWorthHighPass((double)arr[3],(double)arr[4],FS);
						}

						break;
					case 4:
						if((int)arr[2]==0)
						{
							fc=FilterMath .BesselLowPass((double)arr[3],(double)arr[4],FS);
						}
						if((int)arr[2]==1)
						{
							fc=FilterMath .BesselHighPass((double)arr[3],(double)arr[4],FS);
						}
						break;
					case 5:
						if((int)arr[2]==0)
						{
							fc= FilterMath .ChebyshevLowPass((double)arr[3],(double)arr[4],(double)arr[5],FS);
						}
						if((int)arr[2]==1)
						{
							fc=FilterMath .ChebyshevHighPass ((double)arr[3],(double)arr[4],(double)arr[5],FS);
						}

						break;
					case 6:
						// Both first-order sections default to low pass; a true flag in entry 3 or
						// 5 switches that section to high pass.
						WeldeLin.FirstOrderType t1=WeldeLin.FirstOrderType.LowPass ;
						WeldeLin.FirstOrderType t2=WeldeLin.FirstOrderType.LowPass;
						if(Convert.ToBoolean(arr[3])==true)
						{
							t1=WeldeLin.FirstOrderType.HighPass ;
						}
						if(Convert.ToBoolean(arr[5])==true)
						{
							t2=WeldeLin.FirstOrderType.HighPass ;
						}

						fc=FilterMath.FirstOrderFilters ((double)arr[2],t1,(double)arr[4],t2,(double)arr[6],(double)arr[7],Convert.ToBoolean ((bool)arr[8]),Convert.ToBoolean ((bool)arr[9]),FS);
						break;
					case 7:
						// Entries 2 to 6 are taken as raw coefficients in the order A1, A2, B0,
						// B1, B2.
						fc=new WeldeLin.FilterCoefficients ();
						fc.A1 =(double)arr[2];
						fc.A2 =(double)arr[3];
						fc.B0 =(double)arr[4];
						fc.B1 =(double)arr[5];
						fc.B2 =(double)arr[6];
						break;
				}

				// A true last entry replaces the stage with b0 = 1 and all else 0, so it passes
				// its input unchanged.
				if(Convert.ToBoolean ((bool)arr[arr.Count-1])==true)
				{
					fc.B0 =1;
					fc.B1 =0;
					fc.B2 =0;
					fc.A1 =0;
					fc.A2 =0;
				}
				AlgDataStructure tmp=new AlgDataStructure ();
				par[0]=fc.B0 ;
				tmp.b0=par[0];
				par[1]=fc.B1 ;
				tmp.b1=par[1];
				par[2]=fc.B2 ;
				tmp.b2=par[2];
				par[3]=-1*fc.A1 ;
				tmp.a1=par[3] ;
				par[4]=-1*fc.A2 ;
				tmp.a2=par[4] ;

				// The stage must already exist in gendataarr, so index has to be below its count;
				// it keeps FilterMath's A signs because par holds them negated.
				AlgDataStructure tmp2 =gendataarr[index] as AlgDataStructure  ;
				tmp2.b0=par[0];
				tmp2.b1=par[1];
				tmp2.b2=par[2];
				tmp2.a1=-1*par[3] ;
				tmp2.a2=-1*par[4] ;

				packcoeff[0].DoubleValue =fc.B0 ;				
				packcoeff[0].mode=1;
				packcoeff[0].parameterName =Text + "_coeff_"+index.ToString ();
				// Each filter's block starts at 1 + 5*index and is laid out b2, b1, b0, -a2, -a1,
				// the same order ReceiveData writes; for index 2, B0 goes to 13.
				packcoeff[0].address =(uint) (1+5*index+2);
				
				packcoeff[1].DoubleValue =fc.B1 ;
				packcoeff[1].mode =1;
				packcoeff[1].parameterName =Text + "_coeff_"+index.ToString ();
				packcoeff[1].address =(uint) (5*index+1+1);
				
				packcoeff[2].DoubleValue =fc.B2;
				packcoeff[2].mode =1;
				packcoeff[2].parameterName =Text + "_coeff_"+index.ToString ();
				packcoeff[2].address =(uint) (5*index+1);
				
				// The processor receives negated A coefficients, while the stored stage keeps the
				// unnegated ones.
				packcoeff[3].DoubleValue =-fc.A1;
				packcoeff[3].mode =1;
				packcoeff[3].parameterName =Text + "_coeff_"+index.ToString ();
				packcoeff[3].address =(uint) (5*index+4+1);
				
				packcoeff[4].DoubleValue =-fc.A2;
				packcoeff[4].mode =1;
				packcoeff[4].parameterName =Text + "_coeff_"+index.ToString ();
				packcoeff[4].address =(uint) (5*index+3+1);
				
				// The five words go out in one write, and then the displayed response is
				// refreshed.
				Dsp.Write(packcoeff);
				CalculateTF();
			}
		}
		#endregion
		
		#region Receive paremeters

		public override void ReceiveData(ArrayList rarr,int repcount)
		{			
			// A full download clears the lock and replaces every stage, so gendataarr always
			// matches the new count.
			ParamLocked =false;
			gendataarr =new ArrayList ();
			// Integer division drops any partial group, e.g. 39 entries give 3 filters; an empty
			// list gives 0 filters and an empty array.
			NoFilters=rarr.Count/13;
			packarr =new FixInt32Package (this,Dsp,Text +"_no_of_filters",32,0,-1,"PeqNumFiltsCtrl");
			packarr.DoubleValue =(double) (uint)NoFilters ;
			packarr.mode =1;
			packarr.address =0;
			// Count and coefficients are only written when repcount is 0, but the stages are
			// rebuilt on every call.
			if(repcount==0)Dsp.Write (packarr);
			double	[]par =new double[(5*NoFilters)];
			int k=0;
			ArrayList tmparr =new ArrayList ();
			FloatArrayPackage fpp=new FloatArrayPackage (this,Dsp,Text +"_eq_filters",5*NoFilters);
			for(int i=0;i<NoFilters;i++)
			{
				// fc starts empty, and case 7 fills it directly.
				FilterCoefficients fc=new FilterCoefficients ();
				AlgDataStructure dt=new AlgDataStructure ();
				tmparr =rarr.GetRange (i*13,13);
				switch((int)tmparr[0])
				{
					case 0:
						fc= FilterMath .Peaking((double)tmparr[2],(double)tmparr[3],(double)tmparr[4],(double)tmparr[5],FS);
						break;
					case 1:
						if((int)tmparr[2]==0)
						{
							fc= FilterMath .LowShelf((double)tmparr[3],(double)tmparr[4],(double)tmparr[5],(double)tmparr[6],FS);
						}
						if((int)tmparr[2]==1)
						{
							fc= FilterMath .HighShelf((double)tmparr[3],(double)tmparr[4],(double)tmparr[5],(double)tmparr[6],FS);
						}
						break;
					case 2:
						if((int)tmparr[2]==0)
						{
							fc= FilterMath .GeneralLowPass((double)tmparr[3],(double)tmparr[4],(double)tmparr[5],FS);
						}
						if((int)tmparr[2]==1)
						{
							fc= FilterMath .GeneralHighPass ((double)tmparr[3],(double)tmparr[4],(double)tmparr[5],FS);
						}

						break;
					case 3:
						if((int)tmparr[2]==0)
						{
							fc=FilterMath .ButterWorthLowPass ((double)tmparr[3],(double)tmparr[4],FS);
						}
						if((int)tmparr[2]==1)
						{
							fc=FilterMath .ButterWorthHighPass((double)tmparr[3],(double)tmparr[4],FS);
						}

						break;
					case 4:
						if((int)tmparr[2]==0)
						{
							fc=FilterMath .BesselLowPass((double)tmparr[3],(double)tmparr[4],FS);
						}
						if((int)tmparr[2]==1)
						{
							fc=FilterMath .BesselHighPass((double)tmparr[3],(double)tmparr[4],FS);
						}
						break;
					case 5:
						if((int)tmparr[2]==0)
						{
							fc= FilterMath .ChebyshevLowPass((double)tmparr[3],(double)tmparr[4],(double)tmparr[5],FS);
						}
						if((int)tmparr[2]==1)
						{
							fc=FilterMath .ChebyshevHighPass ((double)tmparr[3],(double)tmparr[4],(double)tmparr[5],FS);
						}

						break;
					case 6:
						WeldeLin.FirstOrderType t1=WeldeLin.FirstOrderType.LowPass ;
						WeldeLin.FirstOrderType t2=WeldeLin.FirstOrderType.LowPass;
						if(Convert.ToBoolean (tmparr[3])==true)
						{
							t1=WeldeLin.FirstOrderType.HighPass ;
						}
						if(Convert.ToBoolean (tmparr[5])==true)
						{
							t2=WeldeLin.FirstOrderType.HighPass ;
						}
						fc=FilterMath.FirstOrderFilters ((double)tmparr[2],t1,(double)tmparr[4],t2,(double)tmparr[6],(double)tmparr[7],Convert.ToBoolean ((bool)tmparr[8]),Convert.ToBoolean ((bool)tmparr[9]),FS);
						break;
					case 7:
						fc.A1 =(double)tmparr[2];
						fc.A2 =(double)tmparr[3];
						fc.B0 =(double)tmparr[4];
						fc.B1 =(double)tmparr[5];
						fc.B2 =(double)tmparr[6];
						break;
				}
				if(Convert.ToBoolean ((bool)tmparr[tmparr.Count-1])==true)
				{
					fc.B0 =1;
					fc.B1 =0;
					fc.B2 =0;
					fc.A1 =0;
					fc.A2 =0;
				}
				// k advances five times per filter, so filter i fills par[5i] to par[5i+4] as b2,
				// b1, b0, -a2, -a1.
				par[k]=fc.B2 ;
				dt.b2=par[k];
				k++;
				par[k]=fc.B1 ;
				dt.b1=par[k];
				k++;
				par[k]=fc.B0 ;
				dt.b0=par[k];
				k++;
				// dt gets the sign back (-1 * -A), which keeps gendataarr in FilterMath's sign
				// convention.
				par[k]=-1*fc.A2 ;
				dt.a2=-1*par[k];
				k++;
				par[k]=-1*fc.A1 ;
				dt.a1=-1*par[k];
				k++;
				gendataarr.Add (dt);
			}
			fpp.mode=1;
			fpp .DoubleValues =par;
			// Address 1 follows the count word at address 0, as SizeParamMem reserves.
			fpp.address =1;
			if(repcount ==0)	Dsp.Write (fpp);
			
			CalculateTF();
		}
		#endregion
		#region Calculations

		public override void CalculateTF()
		{
			for(int rc=0;rc<RepCount;rc++)
			{
				// Pins alternate input and output, so repetition rc reads pin 2*rc and drives pin
				// 2*rc+1.
				data =Pins[rc*2].TFarr;
				if(Pins[2*rc].TFarr!=null)
				{
					// The cached arrays come from the first non-null input's frequency grid; SetFS
					// clears them when the sample rate changes.
					if(zminusone==null || zminustwo==null||result==null)
					{
						zminusone =new ComplexArr (data.WArr ,-1.0);
						zminustwo =new ComplexArr (data.WArr ,-2.0);
						result=new ComplexArr (data.WArr );
					}
					
					
					// build reusult for biquad, save it on a temporary variable and multiply it times the next one
					for (int q=0;q<gendataarr.Count ;q++)
					{
						// Each stage's polynomial is multiplied into the running response, so the
						// output is the cascade product; with no stages the input passes through
						// unchanged.
						data*=result.Polinomial  (((AlgDataStructure  )gendataarr[q]).a1,((AlgDataStructure )gendataarr[q]).a2,((AlgDataStructure )gendataarr[q]).b0,((AlgDataStructure )gendataarr[q]).b1,((AlgDataStructure )gendataarr[q]).b2,zminusone,zminustwo);
					}
					
					Pins[2*rc+1].TFarr=data;
					// The new response is pushed to the connected block so downstream displays
					// update.
					Pins[2*rc+1].SendToOpposedPin();
				}
			}
		}

		public override bool SetFS ()
		{

			bool result1;
			// The base result is returned unchanged; the caches are cleared whatever it reports.
			result1=base .SetFS ();

			zminusone=null;
			zminustwo=null;
			result=null;
			return(result1);
		}
		#endregion

		#region Property Code

		public override ArrayList Code
		{
			get
			{
				// Lines of processor source are returned one per entry; RepCount, BlockSize and
				// Text are spliced in as loop counts and label prefixes.
				ArrayList result =null;

				result=new ArrayList ();
				result.Add  ("//Filter Declarations");
				result.Add  ("framework code start");
				result.Add  ("unsigned int main_loop;");
				result.Add  ("");
				result.Add  ("{");
				result.Add  ("//Recurrent Structure");
				// With RepCount 2 and Text "EQ1" this gives "lcntr=2, do EQ1_main_loop until
				// lce;".
				result.Add  ("lcntr="+RepCount.ToString()+", do "+Text+"_main_loop until lce;");
				result.Add  ("ar0=*I0++;");
				result.Add  ("nop;");
				result.Add  ("f0=f8;");
				result.Add  ("f0=0;");
				result.Add  ("nop;");
				result.Add  ("f14=0;");
				result.Add  ("i0="+Text+"_b0+2;");
				result.Add  ("f12=0;");
				result.Add  ("f13=0;");
				result.Add  ("f15=0;");
				result.Add  ("r1r0=3|(3<<2)|(2<<4);");
				result.Add  ("mrf=mrf|r1;");
				result.Add  ("//B0 COEFFICIENT MULTIPLIER");
				result.Add  ("//B1 COEFFICIENT MULTIPLIER");
				result.Add  ("//A1 COEFFICIENT MULTIPLIER");
				result.Add  ("//A2 COEFFICIENT MULTIPLIER");
				// The inner count is one less than the block size, e.g. 63 for a block of 64.
				result.Add  ("lcntr="+(BlockSize-1).ToString()+", do "+Text+"_pass until lce;");
				result.Add  ("//Shift the data");
				result.Add  ("f0=f14, f14=f15;");
				result.Add  ("f12=f13;");
				result.Add  ("f13=0;");
				// This label and the main-loop label below carry the block's Text, so two blocks
				// in one program get distinct labels.
				result.Add  (Text+"_pass:	nop;");
				result.Add  ("//Filter pass loop");
				result.Add  ("f4=m[i1++];");
				result.Add  ("f4=f4, m[i1++]=f4;");
				result.Add  ("NOP;");
				result.Add  ("ar0=M[i0++]; //B0*x[n]");
				result.Add  ("f0=m[i1++];				//# B1*x[n-1]		");
				result.Add  ("f0=m[i2++];				  //#B2*x[n-2]");
				result.Add  ("f0=m[i4++];					//#compute a1[n-1]");
				result.Add  ("f0=m[i5++];					//#compute a2[n-2]");
				result.Add  ("ar3=ar0+ar1;");
				result.Add  ("ar2=ar0+ar1-ar2;");
				result.Add  ("if lce jump(PC,-8);		//# repeat the whole six steps again if counter is not 0");
				result.Add  ("dm(i6,m7)=f4;");
				result.Add  ("f0=0;					//#set accumulator to zero");
				// The offset is the negated blockSize field.
				result.Add  ("dm(0,"+(-1 * blockSize).ToString()+")=f0;	//#send out the result");
				result.Add  ("f4=ar3;					//#bring the output");
				result.Add  (Text+"_main_loop:	nop;");
				result.Add  (Text+"=dm(0,i6);");
				result.Add  ("pass2:	nop;");
				result.Add  ("framework code end");

				return(result);
			}
		}
		#endregion
	}
}
