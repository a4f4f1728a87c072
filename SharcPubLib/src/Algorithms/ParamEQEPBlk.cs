/*
 * Cascaded biquad equalizer block: it turns per-filter settings into second-order coefficients,
 * writes them into the DSP's parameter memory, keeps a host-side copy for the response plot and
 * emits code tokens for its kernel. ReceiveData rebuilds everything from a flat list of 13 entries
 * per filter. It writes the filter count to parameter word 0 and five coefficients per filter from
 * word 1, while ReceiveSinglePEQBiQuad later rewrites one filter's five words in place. Both keep
 * gendataarr in step with what was written and finish with CalculateTF, which multiplies the input
 * pin's response by every section. SetFS drops the cached delay terms so the next CalculateTF
 * rebuilds them.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using RALDARENCtrls.Filters;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using Analog.ComplexN;
using WeldeLin;
using Northwoods.Go;

namespace SharcPubLib
{

	[Serializable, AlgFriendlyName("ParametricEQ - Extended Precision (Block)")]
	[TreeToolBoxAtt("Second Order.Extended Precision.Parametric EQ")]
	[PinNameAtt(new string[]{@"Filter Input"}, new string[]{@"Filter Out"})]
	[PinsAttribute(1,1)]

	public class ParamEQEPBlk : BaseSharcAlgorithm, IParamEQ, IIndividualBiQuadPEQ, ISharcDSP, ISharc46xDSP, IBlockAlg
	{
		// Filter count from the last ReceiveData call; ReceiveSinglePEQBiQuad compares it with the
		// cell's current count to detect a change made since that full write.
		private int NoFilters = 1;
	
		// Set once the cell's filter count differs from NoFilters; only ReceiveData clears it, so
		// until then every single-filter update is ignored.
		private	bool ParamLocked;
		// Response work values for CalculateTF: data holds the running product, and the other
		// three are built from the input's frequency grid and cached until SetFS clears them.
		private ComplexArr data;
		private ComplexArr zminusone;
		private ComplexArr zminustwo;
		private ComplexArr result;
		
		public ParamEQEPBlk()
		{
		}

		// Deserialization constructor; field initializers still run, so NoFilters starts at 1 and
		// the coefficient list starts empty until ReceiveData runs.
		public ParamEQEPBlk(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base( info, context )
		{
		}

		#region Sizes

		public override long SizeState32Mem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get{return 0;}
		}
		// Five extended-precision state words per filter per repetition, e.g. 4 filters and
		// RepCount 2 give 40.
		public override long SizeState48Mem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get{return (5*TotalFiltCnt*RepCount);}
		}
		// Word 0 holds the loop count and five coefficients per filter follow, so 4 filters need
		// 21 words, matching the addresses both receive methods write.
		public override long SizeParamMem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get{return (1+TotalFiltCnt*5);}
		}
		public override long SizeCirc32Mem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get{return 0;}
		}
		public override long SizeCirc48Mem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get{return 0;}
		}
		// One scratch word per sample in the block.
		public override long SizeScratchExtPreMem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get{return 1*BlockSize;}
		}
		// Adds one empty coefficient record per reservation, and ReturnResources removes the last
		// one, so calls pair in last-in first-out order; ReceiveData later replaces the whole
		// list.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool ReserveResources(int repNum)
		{
			AlgDataStructure data = new AlgDataStructure();
			gendataarr.Add(data);

			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReturnResources()
		{
			gendataarr.RemoveAt(gendataarr.Count-1);
		}

		#endregion

		#region DataPath
		// Host-side copy of one section for CalculateTF; a1 and a2 keep the filter-math sign,
		// while DSP memory receives them negated.
		private class AlgDataStructure
		{
			public double a1;
			public double a2;
			public double b0;
			public double b1;
			public double b2;
		}


		private FloatPackage [] packcoeff;

		// Builds five fresh packages for one write, one per biquad coefficient; rep is forwarded
		// to FloatPackage as given.
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializePack(int rep)
		{
			packcoeff=new FloatPackage[5];
			packcoeff[0]=new FloatPackage(this,Dsp,"",rep,"circ"); 
			packcoeff[1]=new FloatPackage(this,Dsp,"",rep,"circ"); 
			packcoeff[2]=new FloatPackage(this,Dsp,"",rep,"circ"); 
			packcoeff[3]=new FloatPackage(this,Dsp,"",rep,"circ"); 
			packcoeff[4]=new FloatPackage(this,Dsp,"",rep,"circ");            
		}

		
		// Current filter count read from the cell, which must implement IPEQSelectCell; it drives
		// the memory sizes and can differ from NoFilters between writes.
		protected int TotalFiltCnt
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get{return (this.Cell as IPEQSelectCell).NumberOfFilters;}
		}

		// Recomputes one filter from a settings list laid out like one 13-entry group of
		// ReceiveData, writes only its five words and refreshes the plot. index also indexes
		// gendataarr, so it must be below the count ReceiveData stored.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ReceiveSinglePEQBiQuad(ArrayList arr, int index)
		{
			if(this.TotalFiltCnt!=NoFilters) ParamLocked=true;
			if(!ParamLocked)
			{
				InitializePack(index);
				double [] coeffvalues = new double[5];
				FilterCoefficients fc=null;

				// arr[0] picks the design; for types 1 to 5, arr[2] is 0 for the low form and 1
				// for the high form, with the design parameters after it.
				switch ((int)arr[0])
				{
					case 0:
						fc =FilterMath.Peaking((double)arr[2],(double)arr[3],(double)arr[4],(double)arr[5],FS);
						break;
					case 1:
						if ((int)arr[2]==0)
							fc = FilterMath.LowShelf((double)arr[3],(double)arr[4],(double)arr[5],(double)arr[6],FS);
						if ((int)arr[2]==1)
							fc = FilterMath.HighShelf((double)arr[3],(double)arr[4],(double)arr[5],(double)arr[6],FS);
						break;
					case 2:
						if ((int)arr[2]==0)
							fc = FilterMath.GeneralLowPass((double)arr[3],(double)arr[4],(double)arr[5],FS);
						if ((int)arr[2]==1)
							fc = FilterMath.GeneralHighPass((double)arr[3],(double)arr[4],(double)arr[5],FS);
						break;
					case 3:
						if ((int)arr[2]==0)
							fc = FilterMath.ButterWorthLowPass((double)arr[3],(double)arr[4],FS);
						if ((int)arr[2]==1)
							fc = FilterMath.ButterWorthHighPass((double)arr[3],(double)arr[4],FS);
						break;
					case 4:
						if ((int)arr[2]==0)
							fc = FilterMath.BesselLowPass((double)arr[3],(double)arr[4],FS);
						if ((int)arr[2]==1)
							fc = FilterMath.BesselHighPass((double)arr[3],(double)arr[4],FS);
						break;
					case 5:
						if ((int)arr[2]==0)
							fc = FilterMath.ChebyshevLowPass((double)arr[3],(double)arr[4],(double)arr[5],FS);
						if ((int)arr[2]==1)
							fc = FilterMath.ChebyshevHighPass((double)arr[3],(double)arr[4],(double)arr[5],FS);
						break;
					case 6:
						// First-order section: arr[3] and arr[5] switch the zero and the pole from
						// bilinear to z-transform mapping, and the other entries go to
						// FirstOrderFilters as given.
						FirstOrderType zero;
						FirstOrderType pole;
						zero=FirstOrderType.LowPass;
						pole=FirstOrderType.LowPass;
						if ((bool)arr[3]) zero =FirstOrderType.HighPass;
						if ((bool)arr[5]) pole =FirstOrderType.HighPass;
                        fc = FilterMath.FirstOrderFilters((double)arr[2], zero, (double)arr[4], pole, (double)arr[6], (double)arr[7], (bool)arr[8], (bool)arr[9], FS);
						break;
					// Raw coefficients taken as entered, in the order A1, A2, B0, B1, B2 from
					// arr[2] to arr[6].
					case 7:
						fc= new FilterCoefficients();
						fc.A1=(double)arr[2];
						fc.A2=(double)arr[3];
						fc.B0=(double)arr[4];
						fc.B1=(double)arr[5];
						fc.B2=(double)arr[6];
						break;
				}
				// The last entry is a bypass flag that replaces the section with B0 = 1 and all
				// others 0, a section that passes its input unchanged.
				if ((bool)arr[arr.Count-1])
				{
					fc.B0 = (float)1;
					fc.B1 = (float)0;
					fc.B2 = (float)0;
					fc.A1 = (float)0;
					fc.A2 = (float)0;
				}

				AlgDataStructure data = new AlgDataStructure();
				coeffvalues[0] = fc.B0;
				data.b0 = coeffvalues[0];
				coeffvalues[1] = fc.B1;
				data.b1 = coeffvalues[1];
				coeffvalues[2] = fc.B2;
				data.b2 = coeffvalues[2];
				coeffvalues[3] = -1*fc.A1;
				data.a1 = coeffvalues[3];
				coeffvalues[4] = -1*fc.A2;
				data.a2 = coeffvalues[4];

				// The stored record keeps A1 and A2 in their original sign, because coeffvalues[3]
				// and [4] were negated above and are negated back here.
				AlgDataStructure data1 = gendataarr[index] as AlgDataStructure;
				data1.b0 = coeffvalues[0];
				data1.b1 = coeffvalues[1];
				data1.b2 = coeffvalues[2];
				data1.a1 = -1*coeffvalues[3];
				data1.a2 = -1*coeffvalues[4];
							
				// Addresses mirror ReceiveData's order B2, B1, B0, -A2, -A1 from 1+5*index; for
				// index 2 that puts B2 at 11, B1 at 12, B0 at 13, -A2 at 14 and -A1 at 15.
				packcoeff[0].DoubleValue=fc.B0;
                packcoeff[0].mode = 1;
				packcoeff[0].parameterName=this.Text+"_LoopCnt_"+index.ToString();
				packcoeff[0].address=(uint)(1+5*index+2);

				packcoeff[1].DoubleValue=fc.B1;
				packcoeff[1].mode = 1;
				packcoeff[1].parameterName=this.Text+"_LoopCnt_"+index.ToString();
				packcoeff[1].address=(uint)(5*index+1+1);

				packcoeff[2].DoubleValue=fc.B2;
				packcoeff[2].mode = 1;
				packcoeff[2].parameterName=this.Text+"_LoopCnt_"+index.ToString();
				packcoeff[2].address=(uint)(5*index+1);

				packcoeff[3].DoubleValue=-fc.A1;
				packcoeff[3].mode = 1;
				packcoeff[3].parameterName=this.Text+"_LoopCnt_"+index.ToString();
				packcoeff[3].address=(uint)(5*index+4+1);

				packcoeff[4].DoubleValue=-fc.A2;
				packcoeff[4].mode = 1;
				packcoeff[4].parameterName=this.Text+"_LoopCnt_"+index.ToString();
				packcoeff[4].address=(uint)(5*index+3+1);
				
				// All five words go out in one write before the plot is refreshed.
				Dsp.Write(packcoeff);

				this.CalculateTF();
			}
		}

		// One record per filter in filter order, read by CalculateTF; ReceiveData replaces it
		// wholesale and ReceiveSinglePEQBiQuad patches it by index.
		private ArrayList gendataarr = new ArrayList();
		private FixInt32Package [] packarr;

		// Full rebuild from a flat list of 13 entries per filter; integer division ignores a
		// trailing partial group. Parameter memory does not scale with RepCount, so it is written
		// only for repcount 0, while the record list and the plot are refreshed on every call.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReceiveData(ArrayList rarr, int repcount)
		{
			// A full write restores the layout, so single-filter updates are allowed again.
			ParamLocked=false;	
			gendataarr = new ArrayList();
			NoFilters= rarr.Count/13;
			this.packarr = new FixInt32Package[1];
			// Word 0 receives the filter count as a 32-bit integer, e.g. 26 entries give 2.
			packarr[0]=new FixInt32Package(this,Dsp,this.Text+"_LoopCnt",32,0,-1,"circ");
			packarr[0].DoubleValue=(double)(uint)NoFilters;
            packarr[0].mode = 1;
			packarr[0].address=0;		
			if(repcount==0) Dsp.Write(packarr);
			double [] coeffvalues = new double[5*NoFilters];
			int val=0;		
			ArrayList temparr = new ArrayList();
			FloatArrayPackage AddrParam = new FloatArrayPackage(this,Dsp,this.Text+"_Param",5*NoFilters);
			for(int i=0;i<NoFilters;i++)
			{
				// Starts from a fresh FilterCoefficients, so a type or subtype that matches no
				// branch keeps its constructed values.
				FilterCoefficients fc = new FilterCoefficients();
				AlgDataStructure data = new AlgDataStructure();
				temparr = (rarr.GetRange(i*13,13));
				switch ((int)temparr[0])
				{
					case 0:
						fc = FilterMath.Peaking((double)temparr[2],(double)temparr[3],(double)temparr[4],(double)temparr[5],FS);
						break;
					case 1:
						if ((int)temparr[2]==0)
							fc = FilterMath.LowShelf((double)temparr[3],(double)temparr[4],(double)temparr[5],(double)temparr[6],FS);
						if ((int)temparr[2]==1)
							fc = FilterMath.HighShelf((double)temparr[3],(double)temparr[4],(double)temparr[5],(double)temparr[6],FS);
						break;
					case 2:
						if ((int)temparr[2]==0)
							fc = FilterMath.GeneralLowPass((double)temparr[3],(double)temparr[4],(double)temparr[5],FS);
						if ((int)temparr[2]==1)
							fc = FilterMath.GeneralHighPass((double)temparr[3],(double)temparr[4],(double)temparr[5],FS);
						break;
					case 3:
						if ((int)temparr[2]==0)
							fc = FilterMath.ButterWorthLowPass((double)temparr[3],(double)temparr[4],FS);
						if ((int)temparr[2]==1)
							fc = FilterMath.ButterWorthHighPass((double)temparr[3],(double)temparr[4],FS);
						break;
					case 4:
						if ((int)temparr[2]==0)
							fc = FilterMath.BesselLowPass((double)temparr[3],(double)temparr[4],FS);
						if ((int)temparr[2]==1)
							fc = FilterMath.BesselHighPass((double)temparr[3],(double)temparr[4],FS);
						break;
					case 5:
						if ((int)temparr[2]==0)
							fc = FilterMath.ChebyshevLowPass((double)temparr[3],(double)temparr[4],(double)temparr[5],FS);
						if ((int)temparr[2]==1)
							fc = FilterMath.ChebyshevHighPass((double)temparr[3],(double)temparr[4],(double)temparr[5],FS);
						break;
					case 6:
						FirstOrderType zero;
						FirstOrderType pole;
						zero=FirstOrderType.LowPass;
						pole=FirstOrderType.LowPass;
						if ((bool)temparr[3]) zero =FirstOrderType.HighPass;
						if ((bool)temparr[5]) pole =FirstOrderType.HighPass;
						fc = FilterMath.FirstOrderFilters((double)temparr[2], zero, (double)temparr[4], pole, (double)temparr[6], (double)temparr[7], (bool)temparr[8], (bool)temparr[9],FS);
						break;
					case 7:
						fc.A1=(double)temparr[2];
						fc.A2=(double)temparr[3];
						fc.B0=(double)temparr[4];
						fc.B1=(double)temparr[5];
						fc.B2=(double)temparr[6];
						break;
				}
				if ((bool)temparr[temparr.Count-1])
				{
					fc.B0 = (float)1;
					fc.B1 = (float)0;
					fc.B2 = (float)0;
					fc.A1 = (float)0;
					fc.A2 = (float)0;
				}
				// Memory order is B2, B1, B0, -A2, -A1, so filter i fills coeffvalues[5i] to
				// [5i+4] and words 1+5i to 5+5i; the record stores A2 and A1 un-negated.
				coeffvalues[val] = fc.B2;data.b2=coeffvalues[val];val++;
				coeffvalues[val] = fc.B1;data.b1=coeffvalues[val];val++;
				coeffvalues[val] = fc.B0;data.b0=coeffvalues[val];val++;
				coeffvalues[val] = -1*fc.A2;data.a2=-1*coeffvalues[val];val++;
				coeffvalues[val] = -1*fc.A1;data.a1=-1*coeffvalues[val];val++;
				gendataarr.Add(data);
			}
            AddrParam.mode = 1;
			AddrParam.DoubleValues=coeffvalues;
			// Coefficients start right after the loop-count word at address 0.
			AddrParam.address=1;
			if(repcount==0) Dsp.Write(AddrParam);
			this.CalculateTF();
		}
		#endregion

		
		// For each repetition the input pin is 2*rep and the output 2*rep+1. The input response is
		// multiplied by each section's response in filter order, and the product is passed on
		// through the output pin; a repetition with no input response is skipped.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void CalculateTF()
		{
			for(int rep=0;rep<RepCount;rep++)
			{
				data = ((BasePin)Pins[2*rep]).TFarr;
				if(((BasePin)Pins[2*rep]).TFarr!=null) 
				{				
					// Delay terms come from the first input's frequency grid and are reused across
					// calls and repetitions until SetFS clears them.
					if(zminusone==null||zminustwo==null||result==null)
					{
						zminusone = new ComplexArr(data.WArr,-1);
						zminustwo = new ComplexArr(data.WArr,-2);
						result = new ComplexArr(data.WArr);
					}
					
					for(int i=0;i<gendataarr.Count;i++)
					{
					    data = data * result.Polinomial((gendataarr[i] as AlgDataStructure).a1,(gendataarr[i] as AlgDataStructure).a2,(gendataarr[i] as AlgDataStructure).b0,
						(gendataarr[i] as AlgDataStructure).b1,
						(gendataarr[i] as AlgDataStructure).b2,
						zminusone,zminustwo);
					}
					((BasePin)Pins[2*rep+1]).TFarr=data;
					((BasePin)Pins[2*rep+1]).SendToOpposedPin();
				}
			}
		}
		
		// Clears the cached delay terms so the next CalculateTF rebuilds them for the new sample
		// rate; the base result is returned unchanged.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool SetFS()
		{
			bool SampleFreqChanged=base.SetFS();
			zminusone=null;
			zminustwo=null;
			result=null;
			return SampleFreqChanged;
		}
		// Builds a fresh token list on each read. Most entries are fixed, and those built from
		// Text, RepCount and BlockSize tie the kernel to this block's labels; Text+"_LoopCnt" and
		// Text+"_Param" are the names ReceiveData gives its packages.
		public override ArrayList Code
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				ArrayList sendarr = new ArrayList();
				sendarr.Add("ParamEqEP_1");
				sendarr.Add("loop_cnt_address_in");
				sendarr.Add("datab");
				sendarr.Add("filter_coeff");
				sendarr.Add("circular_delay");
				sendarr.Add(",");
				sendarr.Add("44"+RepCount.ToString()+" "+Text+"_LoopCnt");
				sendarr.Add("circular_man");
				sendarr.Add("code");
				sendarr.Add("pm");
				sendarr.Add("ram");
				sendarr.Add("pm");
				sendarr.Add("imbl");
				sendarr.Add(",");
				sendarr.Add("ENTRY(_"+Text+")");
				sendarr.Add("m6");
				sendarr.Add("m7");
				sendarr.Add("m5");
				sendarr.Add("L_PEQ_KERNEL");
				sendarr.Add("LOOP");
				sendarr.Add("m9");
				sendarr.Add("i12");
				sendarr.Add("i13");
				sendarr.Add("l13");
				sendarr.Add("m12");
				sendarr.Add("0x3F");
				sendarr.Add("i14");
				sendarr.Add("44"+(BlockSize-1).ToString()+" "+Text+"_temp");
				sendarr.Add("r4*r2;");
				sendarr.Add("r2+r0");
				sendarr.Add("MR+r2");
				sendarr.Add("F12");
				sendarr.Add(Text+"_Param");
				sendarr.Add("PUSH");
				sendarr.Add("STS");
				sendarr.Add("SR0.h");
				sendarr.Add("POP");
				sendarr.Add("rti;");
				sendarr.Add("iprog_mem");
				sendarr.Add("JUMP _");
				sendarr.Add("dmda");
				sendarr.Add("ring buffer");
				sendarr.Add("i4");
				sendarr.Add("l4");
				sendarr.Add("i0");
				sendarr.Add("l12");
				sendarr.Add("M4");
				sendarr.Add("DM(0x"+(-1*blockSize).ToString()+"1);");
				sendarr.Add("circular area in data memory - 32 bits");
				sendarr.Add(Text+"_circ32");
				sendarr.Add(Text+"_delay");
				sendarr.Add("0;");
				sendarr.Add("ENDLOOP");
				sendarr.Add("2;");
	
				return sendarr;
			}
		}		
	}
}
