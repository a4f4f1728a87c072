/*
 * Turns equalizer settings into second-order filter coefficients for each stage, writes them to
 * DSP parameter memory, and sends the resulting frequency response from each input pin to its
 * paired output pin. Each stage's state lives in gendataarr, one entry per repeat index, added by
 * ReserveResources and filled by ReceiveData; CalculateTF then reads every entry. SetFS clears the
 * cached delay arrays so the next response is built on the new frequency grid. The memory-size
 * properties and the three code generators both split the channels the same way: pairs of
 * channels, plus one single-channel section when the channel count is odd.
 */
using System;
using Analog.BaseLib.Algorithm;
using System.Collections;
using Analog.BaseLib.IC;
using Analog.ComplexN;
using System.Runtime.Serialization;

namespace SharcPubLib
{
	/// <summary>
	/// Declares one input and one output pin, with names for up to sixteen of each, and puts the
	/// block in the tool box under the second-order, single-precision, multi-channel branch.
	/// </summary>
	[ Serializable(), AlgFriendlyName("Multi Channel Single Precision Floating Point"),TreeToolBoxAtt("Second Order.Single Precision.Multi Ch"),Pins(1,1),PinNameAtt(new string[]{"Filter In1","Filter In2","Filter In3","Filter In4","Filter In5","Filter In6","Filter In7","Filter In8","Filter In9","Filter In10","Filter In11","Filter In12","Filter In13","Filter In14","Filter In15","Filter In16"}, new string[] {"Filter Out1","Filter Out2","Filter Out3","Filter Out4","Filter Out5","Filter Out6","Filter Out7","Filter Out8","Filter Out9","Filter Out10","Filter Out11","Filter Out12","Filter Out13","Filter Out14","Filter Out15","Filter Out16"}) ]
	public class MChSecOrdFilt : MultiBaseSharcAlgorithm, RALDARENCtrls.IMultiEQ, ISharcDSP, ISharc46xDSP, IBlockAlg
	{
#region Declarations
		// Five coefficient packages for the stage being written; ReceiveData replaces the whole
		// array on every call.
		protected FloatPackage[] packarr;
		// One AlgDataStructure per stage, indexed by repeat index; ReceiveData and CalculateTF
		// both cast entries by that index, so the list must already hold the entry before either
		// one reads it.
		protected ArrayList gendataarr;
		// Keeps the truncated coefficients in the sign convention GetCoef returns, so the A terms
		// here have the opposite sign to the A values written to the chip.
		protected class AlgDataStructure
		{
			public double a1;
			public double a2;
			public double b0;
			public double b1;
			public double b2;
		}
		// Working response array, reassigned from each input pin in turn during CalculateTF.
		ComplexArr data;
		// z^-1 and z^-2 arrays and the polynomial evaluator, built on the first frequency grid
		// seen and reused until SetFS clears them.
		ComplexArr zminusone;
		ComplexArr zminustwo;
		ComplexArr result;
#endregion Declarations
		public override long SizeState32Mem
		{
			get
			{
				// One channel needs 5 words per stage, e.g. RepCount 3 gives 15.
				if(IOCount == 1)
					return ((long)this.RepCount) * ((long)5);
				// Each channel pair needs 4 + 4*RepCount words plus one shared word, or a flat 10
				// per pair for a single stage; e.g. IOCount 4 and RepCount 3 give 16*2+1 = 33.
				if((IOCount % 2) == 0)
				{
					if(RepCount == 1)
						return ((IOCount) / 2) * 10;
					else
						return (4 + RepCount * 4) * (IOCount / 2) + 1;
				}
				// An odd count is the pair layout for IOCount-1 channels plus the single-channel
				// 5*RepCount for the leftover channel; e.g. IOCount 5 and RepCount 3 give
				// 16*2+1+15 = 48, and RepCount 1 gives 2*10+5 = 25.
				if(RepCount == 1)
					return (((IOCount - 1) / 2) * 10 + 5);
				else
					return (4 + RepCount * 4) * ((IOCount - 1) / 2) + 1 + RepCount * ((long)5);
			}
		}
		public override long SizeState48Mem
		{
			get
			{
				return 0;
			}
		}
		public override long SizeParamMem
		{
			get
			{
				// Five coefficients per stage, matching the addresses 5*rep to 5*rep+4 that
				// ReceiveData writes.
				return ((long)RepCount)*((long)5);
			}
		}
		public override long SizeCirc32Mem
		{
			get
			{
				return 0;
			}
		}
		public override long SizeCirc48Mem
		{
			get
			{
				return 0;
			}
		}
		// The list starts empty with either constructor; entries come only from ReserveResources.
		public MChSecOrdFilt():base()
		{
			gendataarr = new ArrayList();
		}
		public MChSecOrdFilt(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			gendataarr = new ArrayList();
		}
		// Appends one empty stage per call, so stage n can be addressed only after n+1 calls.
		public override bool ReserveResources(int b)
		{
			AlgDataStructure gendata = new AlgDataStructure();
			gendataarr.Add(gendata);
			return true;
		}
		// Removes at most one stage per call, and only while the list holds more entries than
		// RepCount.
		public override void ReturnResources() { if(gendataarr.Count == 0)return; if(gendataarr.Count > RepCount) gendataarr.RemoveAt(gendataarr.Count - 1); }
		// The package names end in 0 to 4 for B0, B1, B2, A1 and A2, and the rep argument ties
		// each package to the stage being written.
		protected void InitializePack(int rep) 
		{ 
			packarr = new FloatPackage[5];
			packarr[0] = new FloatPackage(this,this.Dsp, "",rep,"0");
			packarr[1] = new FloatPackage(this,this.Dsp, "",rep,"1");
			packarr[2] = new FloatPackage(this,this.Dsp, "",rep,"2");
			packarr[3] = new FloatPackage(this,this.Dsp, "",rep,"3");
			packarr[4] = new FloatPackage(this,this.Dsp, "",rep,"4");
		}
		public override void ReceiveData(ArrayList rarr, int repcount)
		{
			// Throws if ReserveResources has not yet created an entry for this repeat index.
			AlgDataStructure gendata = (AlgDataStructure)gendataarr[repcount];
			WeldeLin.FilterCoefficients coef = RALDARENCtrls.EQAlg.GetCoef(rarr, this.FS);
			// NegativeB0B1B2 defaults to true, so spectral inversion negates the numerator even
			// when that UI entry is missing.
			bool spectinv=false, negB0NegB1NegB2 = true;
			try
			{
				InitializePack(repcount);
				if(this._cell.UIs.GetUIRep(repcount)["Invert"] is Analog.Data.UIData) spectinv = (bool)(this._cell.UIs.GetUIRep(repcount)["Invert"] as Analog.Data.UIData).Data;
				if(this._cell.UIs.GetUIRep(repcount)["NegativeB0B1B2"] is Analog.Data.UIData) negB0NegB1NegB2 = (bool)(this._cell.UIs.GetUIRep(repcount)["NegativeB0B1B2"] as Analog.Data.UIData).Data;
				// The numerator is negated only when both flags are set; the denominator is never
				// changed here.
				if(spectinv)
					if(negB0NegB1NegB2)
					{
						coef.B0 = -coef.B0;
						coef.B1 = -coef.B1;
						coef.B2 = -coef.B2;
					}
				packarr[0].DoubleValue = coef.B0;
				packarr[0].mode = 1;
				// Parameter names are one-based, e.g. Text "EQ1" and repcount 0 give "EQ1_B0_1".
				packarr[0].parameterName = Text + "_B0_" + (repcount + 1).ToString();
				// Within a stage's five words the order is B2, B1, B0, A2, A1; e.g. repcount 2
				// puts B2 at 10, B0 at 12 and A1 at 14.
				packarr[0].address = (uint)(5*repcount + 2);
				// Stores the truncated value instead of the raw double, so the computed response
				// uses the value held by the package written to the chip.
				gendata.b0 = packarr[0].TruncatedValue;

				packarr[1].DoubleValue = coef.B1;
				packarr[1].mode = 1;
				packarr[1].parameterName = Text + "_B1_" + (repcount + 1).ToString();
				packarr[1].address = (uint)(5*repcount + 1);
				gendata.b1 = packarr[1].TruncatedValue;

				packarr[2].DoubleValue = coef.B2;
				packarr[2].mode = 1;
				packarr[2].parameterName = Text + "_B2_" + (repcount + 1).ToString();
				packarr[2].address = (uint)(5*repcount);
				gendata.b2 = packarr[2].TruncatedValue;

				// The chip receives -A1, and the stored a1 negates the truncated result again,
				// which restores GetCoef's sign.
				packarr[3].DoubleValue = -coef.A1;
				packarr[3].mode = 1;
				packarr[3].parameterName = Text + "_A1_" + (repcount + 1).ToString();
				packarr[3].address = (uint)(5*repcount + 4);
				gendata.a1 = -packarr[3].TruncatedValue;

				packarr[4].DoubleValue = -coef.A2;
				packarr[4].mode = 1;
				packarr[4].parameterName = Text + "_A2_" + (repcount + 1).ToString();
				packarr[4].address = (uint)(5*repcount + 3);
				gendata.a2 = -packarr[4].TruncatedValue;
				// All five packages go out in one write, after every address and name has been
				// set.
				Dsp.Write(packarr);	
			}
			catch
			{
				// Any failure in reading the UI, building packages or writing zeroes the whole
				// stage and rethrows as ArgumentOutOfRangeException, so CalculateTF is not reached
				// for that call.
				gendata.a1 = 0.0;
				gendata.a2 = 0.0;
				gendata.b0 = 0.0;
				gendata.b1 = 0.0;
				gendata.b2 = 0.0;
				throw new ArgumentOutOfRangeException("","Invalid parameters by the user");
			}
			
			// Recomputes every pin pair after each stage update, not only the stage just changed.
			this.CalculateTF();
		}
		public override void CalculateTF()
		{
			// Pins are taken in pairs, the even index as input and the next index as its output;
			// PinCount must be even for pinInd+1 to exist.
			for(int pinInd=0;pinInd<this.PinCount;pinInd+=2)
			{
				data = ((Analog.BaseLib.Pin.BasePin)this.Pins[pinInd]).TFarr;
				// Input pins without a response are skipped, and their output pins keep whatever
				// they held before.
				if(((Analog.BaseLib.Pin.BasePin)this.Pins[pinInd]).TFarr!=null)
				{
					// The delay arrays are built from the first available grid and then shared by
					// every pin pair until SetFS clears them.
					if(zminusone==null || zminustwo==null || result == null)
					{
						zminusone = new ComplexArr(data.WArr,-1);
						zminustwo = new ComplexArr(data.WArr,-2);
						result = new ComplexArr(data.WArr);
					}
					// The stages are chained by multiplying their responses, so gendataarr must
					// hold at least FilterCount entries.
					for(int i=0;i<this.FilterCount;i++)
					{
						data *= result.Polinomial(
							((AlgDataStructure)gendataarr[i]).a1, 
							((AlgDataStructure)gendataarr[i]).a2, 
							((AlgDataStructure)gendataarr[i]).b0, 
							((AlgDataStructure)gendataarr[i]).b1, 
							((AlgDataStructure)gendataarr[i]).b2, 
							zminusone,
							zminustwo);
					}
					((Analog.BaseLib.Pin.BasePin)this.Pins[pinInd+1]).TFarr = data;
					((Analog.BaseLib.Pin.BasePin)this.Pins[pinInd+1]).SendToOpposedPin();
				}
			}
		}
		// Clearing the caches after the base update makes the next CalculateTF rebuild z^-1 and
		// z^-2 on the new frequencies.
		public override bool SetFS()
		{
			bool returnValue = base.SetFS();
			zminusone = null;
			zminustwo = null;
			result = null;
			return returnValue;
		}
		public int IOCount
		{
			get
			{
				// Channel count is one more than the M repeat count, e.g. RepeatCount 4 gives 5
				// channels.
				return (int)RepeaterM.RepeatCount + 1;
			}
		}
		public int FilterCount
		{
			get
			{
				return (int)RepeaterN.RepeatCount;
			}
		}


		public override ArrayList Code
		{
			get
			{
				// The choice follows the same split as SizeState32Mem: IOCount 1 uses the
				// single-channel body, 4 uses the even body, and 5 uses the odd body.
				if(IOCount == 1)
					return this.OneChannelCode;
				else if((this.IOCount % 2) == 0)
					return EvenCode;
				return OddCode;
			}
		}
		public ArrayList OneChannelCode
		{
			get
			{
				ArrayList code = new ArrayList();
				code.Add("ustat1 = [%dm]");
				code.Add("dm(7,m6)=ustat1");
				code.Add("dm(6,m5)=ar");
				code.Add("cntr = F * (-1)");
				code.Add("i0 = i0 -m2 ;");
				code.Add("r15 = DM(i0, m6)"+ "|| r14 = PM(i12, m12);");
				code.Add("r1= dm(i8,m8);");
				// With several stages, a loop of RepCount iterations wraps the body and ends at
				// the line labelled with Text.
				if(RepCount != 1)
				{
					code.Add("lcntr = " + RepCount + ", do " + Text + " until lce;");
				}
				code.Add("r15 = DM(i4, m6)"+ "|| r13 = PM(i12, m12)" + "|| mr=r1*r15 (ss)" + "|| r6 = pm(i9,m9);");
				code.Add("r15 = r14 + r13, r11=dm(i8,m8);");
				code.Add("r12 = r12 - r15, mr0 = mr1;");
				code.Add("r2 = r11 - r10;");
				code.Add("r4 = r2, mr1 = r1;");
				code.Add("mr = r4 * r6 (ss),dm(i8,m8)=r2;");
				code.Add("r5 = mr1;");
				code.Add("mr = mr2 + r1 * r5 (su);");
				code.Add("r15 = dm('result_32LSB' ,mod3 );");
				code.Add("mr = mr0 + r15 * r5 (uu), r15 = dm('result',mod3);");
				// The sample loop runs BlockSize - 1 times, e.g. 63 for a block of 64; the
				// remaining sample is handled by the lines after the label.
				code.Add("lcntr = " + (BlockSize - 1) + ", do " + Text + " UNTIL CE");
				code.Add("r14 = mr0, sr0 = mr2;");
				code.Add("r7 = sr0, r15 = dm('result_32LSB',mod3);");
				code.Add("r13 = norm r15, dm('result',mod3) = r2;");
				code.Add("dm(i1,1)=r15, r8 = exps r14 (hi);");
				code.Add(Text+ ": r10 = ashift r15 by -3 (hi), pm(i9,m9) = r12 ;");
				code.Add("ax0 = r13 ;");
				code.Add("ax1 = r8;");
				code.Add("ureg_norm(ureg_naux0(naux2), ureg_naux1(naux2))=ax0;");
				code.Add("r12 = r12 - r15;");
				code.Add("mr = mr2 + r1 * r5 (su), r15 = dm('result_32LSB',mod3);");
				code.Add("mr = mr0 + r15 * r5 (uu), r15 = dm('result',mod3);");
				code.Add("r14 = mr0, sr0 = mr2;");
				code.Add("r7 = ashift r7 by -4 (hi);");
				code.Add("r7 = sr0 or r7(lo), r15 = dm('result_32LSB',mod3);");
				code.Add("r13 = norm r15, dm(i1,2) = sr0;");
				code.Add("DM(i11, m12) = r15, r8 = exps r14 (hi);");
				code.Add("ax0 = r13;");
				code.Add("ax1 = r8;");
				code.Add("ureg_norm(ureg_naux0(naux4), ureg_naux1(naux4))=ax0;");
				// The counter reset and extra read are emitted only when there are several stages,
				// in step with the stage loop above.
				if(RepCount != 1)
				{
					code.Add("cntr = " + (-1 * blockSize) + ";");
					code.Add("r10 = r10 + r15, r15 = pm(i12, m12);");
				}
				code.Add("mr = mr0 + r15* r5 (uu),dm('result',mod3) = r7;");
				code.Add(Text+ ": mr=r1*r3o (ss),r15 = ashift r15 by -1 (hi);");

				return code;
			}
		}
		public ArrayList EvenCode
		{
			get
			{
				ArrayList code = new ArrayList();
				if(RepCount != 1)
				{
					code.Add("lcntr = 0x10; do aaa until lce; ");
				}
				// One outer iteration per channel pair, e.g. IOCount 6 gives 3.
				int m = (IOCount) / 2;
				code.Add("lcntr = " + m + ", do " + Text + " until lce;");
				code.Add("ustat1 = [%dm]");
				code.Add("dm(7,m6) = ustat1;");
				code.Add("r1 = 0xF427;");
				code.Add("dm(i8,m8) = r1;");
				code.Add("pm(i9,m9) = r1;");
				code.Add("pm(i8,m8) = r1;");
				code.Add("dm(6,m5)=ar");
				code.Add("cntr = F * (-1)");
				code.Add("dm(i9,m9) = r1;");
				code.Add("sb = 0;");
				code.Add("dm(i8,m8) = r1;");
				code.Add("pm(i9,m9) = r1;");
				code.Add("r1 = 0;");
				code.Add("r15 = DM(i0, m6)"+ "|| r14 = PM(i12, m12);");
				// The single-stage path writes fixed registers and addresses and depends on
				// RepCount only through the branch itself.
				if(RepCount == 1)
				{
					code.Add("r2 = 0;");
					code.Add("r3 = 0;");
					code.Add("r4 = 0;");
					code.Add("r15 = DM(i4, m6)"+ "|| r13 = PM(i12, m12)" + "|| mr=r1*r15 (ss)" + "|| r6 = pm(i9,m9);");
					code.Add("r5 = 0;");
					code.Add("r6 = 0;");
					// Pairs advance two samples per iteration, so the loop count is half the block
					// size, e.g. 32 for 64.
					code.Add("lcntr = " + (BlockSize / 2) + ", do " + Text + " UNTIL CE");
					code.Add("r7 = 0;");
					code.Add("r8 = 0;");
					code.Add("r9 = 0;");
					code.Add("r10 = 0;");
					code.Add("r11 = 0;");
					code.Add("r12 = 0;");
					code.Add("r13 = 0;");
					code.Add("r14 = 0;");
					code.Add("r15 = 0;");
					code.Add("ax0 = r13 ;");
					code.Add("sr0 = 0;");
					code.Add("r11 = 0;");
					code.Add("sr1 = 0;");
					code.Add("ar = 0;");
					code.Add("af = 0;");
					code.Add("ax0 = 0;");
					code.Add("ax1 = 0;");
					code.Add("ay0 = 0;");
					code.Add("ay1 = 0;");
					code.Add("mr0 = 0;");
					code.Add(Text+ ":r0 = dm(i2,m3),r2 = dm(i0,m7);");
					code.Add("mr1 = 0;");
					code.Add("mr2 = 0;");
					code.Add("dm(0x3F00) = r5;");
					code.Add("dm(0x3F01) = r6;");
					code.Add("dm(0x3F02) = r4;");
					code.Add("dm('x1',m5) = r4;");
					code.Add("dm('x2',m5) = r4;");
					code.Add("dm('x3',m5) = r4;");
					code.Add("dm('x4',m5) = r4;");
					code.Add(Text+ ":dm(i6,1) = r4;");
					code.Add("dm('x5',m5) = r4;");
					code.Add("mr = mr0 + r15* r5 (uu),dm('result',mod3) = r7;");
					code.Add("dm('x6',m5) = r4;");
					code.Add("r4 = " + (-1 * (IOCount * 2)) + ";");
				}
				else
				{
					// With RepCount 3 this emits -16 here and 16 for the per-pair stride below,
					// which is the same 4 + 4*RepCount that SizeState32Mem reserves per pair.
					code.Add("r1 = " + (-(5 * RepCount + 1)) + ";");
					code.Add("r4 = 0x0001;");
					code.Add("r4 = 0;");
					code.Add("r15 = DM(i4, m6)"+ "|| r13 = PM(i12, m12)" + "|| mr=r1*r15 (ss)" + "|| r6 = pm(i9,m9);");
					code.Add("r5 = 0;");
					code.Add("pm('x6',m5) = r4;");
					code.Add("r5 = " + (4 + RepCount * 4) + ";");
					code.Add("dm(i5,1) = r5;");
					code.Add("lcntr = " + (BlockSize / 2) + ", do " + Text + " UNTIL CE");
					code.Add("r7 = 0;");
					code.Add("r8 = 0;");
					code.Add("r9 = 0;");
					code.Add("r10 = 0;");
					code.Add("r4 = dm('result',mod3);");
					code.Add("lcntr = " + RepCount + ", do " + Text + " until lce;");
					code.Add("r5 = dm('result_32LSB',mod3);");
					code.Add("r12 = 0;");
					code.Add("dm(i2,1) = r4;");
					code.Add("r4 = exps r5 (hi);");
					code.Add("dm(i3,1) = r5;");
					code.Add(Text+ ":af = pm('x6',m5);");
					code.Add("dm('result',mod3) = af;");
					code.Add("r10 = 0;");
					code.Add("r4 = dm('result',mod3);");
					code.Add("lcntr = " + RepCount + ", do " + Text + " until lce;");
					code.Add("r5 = dm('result_32LSB',mod3);");
					code.Add("sr1 = 0;");
					code.Add("r4 = dm(i2,1);");
					code.Add("r4 = exps r5 (hi);");
					code.Add("dm(i3,1) = r5;");
					code.Add(Text+ ":r8 = pm('x3',mod5),af = dm('result_32LSB',mod3);");
					code.Add("ay0 = r2,r12 = ashift r5 by -3 (lo),r1 = dm('xsr1',mod0);");
					code.Add("r9 = 0;");
					code.Add("ay1 = dm('xsc',mod1),r14 = ashift r14 by -4(hi);");
					code.Add(Text+ ":r0 = dm(i2,m3),r2 = dm(i0,m7);");
					code.Add(Text+ ":r0 = " + (4 + RepCount * 4) + ";");
					code.Add("dm('x5',m5) = r4;");
					code.Add("r6 = " + (-(4 + RepCount * 4)) + ";");
					code.Add("r14 = r14 or r12(lo);");
					code.Add("af = af or ay0(lo);");
					code.Add("r10 = norm r4, dm(i2,m3) = r14;");
					code.Add("r6 = " + (4 + RepCount * 4) + ";");
					code.Add("r7 = " + (5 * RepCount) + ";");
					// Equals minus the even-case state size, e.g. RepCount 3 and 3 pairs give
					// -(16*3+1) = -49, matching SizeState32Mem for IOCount 6.
					code.Add("r8 = " + (-((4 + RepCount * 4) * m + 1)) + ";");
					code.Add("mr = mr0 + r15* r5 (uu),dm('result',mod3) = r7;");
					// Twice the channel count, negated, e.g. IOCount 6 gives -12.
					code.Add("r4 = " + (-1 * (IOCount * 2)) + ";");
				}
				// Both closing stores are emitted for either branch, after the branch-specific
				// values have been set.
				code.Add("pm(i16,15) = r4;");
				code.Add("pm('x6',m5) = r8;");

				return code;
			}
		}//EvenCode
		public ArrayList OddCode
		{
			get
			{
				ArrayList code = new ArrayList();
				if(RepCount != 1)
				{
					code.Add("lcntr = 0x10; do aaa until lce; ");
				}
				// The leftover channel is excluded from the pair count, e.g. IOCount 5 gives 2
				// pairs.
				int m = (IOCount - 1) / 2;
				code.Add("lcntr = " + m + ", do " + Text + " until lce;");
				code.Add("ustat1 = [%dm]");
				code.Add("dm(7,m6) = ustat1;");
				code.Add("r1 = 0xF427;");
				code.Add("dm(i8,m8) = r1;");
				code.Add("pm(i9,m9) = r1;");
				code.Add("pm(i8,m8) = r1;");
				code.Add("dm(6,m5)=ar");
				code.Add("cntr = F * (-1)");
				code.Add("dm(i9,m9) = r1;");
				code.Add("sb = 0;");
				code.Add("dm(i8,m8) = r1;");
				code.Add("pm(i9,m9) = r1;");
				code.Add("r1 = 0;");
				code.Add("r15 = DM(i0, m6)"+ "|| r14 = PM(i12, m12);");
				if(RepCount == 1)
				{
					code.Add("r2 = 0;");
					code.Add("r3 = 0;");
					code.Add("r4 = 0;");
					code.Add("r15 = DM(i4, m6)"+ "|| r13 = PM(i12, m12)" + "|| mr=r1*r15 (ss)" + "|| r6 = pm(i9,m9);");
					code.Add("r5 = 0;");
					code.Add("r6 = 0;");
					code.Add("lcntr = " + (BlockSize / 2) + ", do " + Text + " UNTIL CE");
					code.Add("r7 = 0;");
					code.Add("r8 = 0;");
					code.Add("r9 = 0;");
					code.Add("r10 = 0;");
					code.Add("r11 = 0;");
					code.Add("r12 = 0;");
					code.Add("r13 = 0;");
					code.Add("r14 = 0;");
					code.Add("r15 = 0;");
					code.Add("ax0 = r13 ;");
					code.Add("sr0 = 0;");
					code.Add("r11 = 0;");
					code.Add("sr1 = 0;");
					code.Add("ar = 0;");
					code.Add("af = 0;");
					code.Add("ax0 = 0;");
					code.Add("ax1 = 0;");
					code.Add("ay0 = 0;");
					code.Add("ay1 = 0;");
					code.Add("mr0 = 0;");
					code.Add(Text+ ":r0 = dm(i2,m3),r2 = dm(i0,m7);");
					code.Add("mr1 = 0;");
					code.Add("mr2 = 0;");
					code.Add("dm(0x3F00) = r5;");
					code.Add("dm(0x3F01) = r6;");
					code.Add("dm(0x3F02) = r4;");
					code.Add("dm('x1',m5) = r4;");
					code.Add("dm('x2',m5) = r4;");
					code.Add("dm('x3',m5) = r4;");
					code.Add("dm('x4',m5) = r4;");
					code.Add(Text+ ":dm(i6,1) = r4;");
					code.Add("dm('x5',m5) = r4;");
					code.Add("mr = mr0 + r15* r5 (uu),dm('result',mod3) = r7;");
				}
				else
				{
					code.Add("r1 = " + (-(5 * RepCount + 1)) + ";");
					code.Add("r4 = 0x0001;");
					code.Add("r4 = 0;");
					code.Add("r15 = DM(i4, m6)"+ "|| r13 = PM(i12, m12)" + "|| mr=r1*r15 (ss)" + "|| r6 = pm(i9,m9);");
					code.Add("r5 = 0;");
					code.Add("pm('x6',m5) = r4;");
					code.Add("r5 = " + (4 + RepCount * 4) + ";");
					code.Add("dm(i5,1) = r5;");
					code.Add("lcntr = " + (BlockSize / 2) + ", do " + Text + " UNTIL CE");
					code.Add("r7 = 0;");
					code.Add("r8 = 0;");
					code.Add("r9 = 0;");
					code.Add("r10 = 0;");
					code.Add("r4 = dm('result',mod3);");
					code.Add("lcntr = "+ RepCount + ", do "+Text + " until lce;");
					code.Add("r5 = dm('result_32LSB',mod3);");
					code.Add("r12 = 0;");
					code.Add("dm(i2,1) = r4;");
					code.Add("r4 = exps r5 (hi);");
					code.Add("dm(i3,1) = r5;");
					code.Add(Text+ ":af = pm('x6',m5);");
					code.Add("dm('result',mod3) = af;");
					code.Add("r10 = 0;");
					code.Add("r4 = dm('result',mod3);");
					code.Add("lcntr = "+ RepCount + ", do "+Text + " until lce;");
					code.Add("r5 = dm('result_32LSB',mod3);");
					code.Add("sr1 = 0;");
					code.Add("r4 = dm(i2,1);");
					code.Add("r4 = exps r5 (hi);");
					code.Add("dm(i3,1) = r5;");
					code.Add(Text+ ":r8 = pm('x3',mod5),af = dm('result_32LSB',mod3);");
					code.Add("ay0 = r2,r12 = ashift r5 by -3 (lo),r1 = dm('xsr1',mod0);");
					code.Add("r9 = 0;");
					code.Add("ay1 = dm('xsc',mod1),r14 = ashift r14 by -4(hi);");
					code.Add(Text+ ":r0 = dm(i2,m3),r2 = dm(i0,m7);");
					code.Add(Text+ ":r0 = " + (4 + RepCount * 4) + ";");
					code.Add("dm('x5',m5) = r4;");
					code.Add("r6 = " + (-(4 + RepCount * 4)) + ";");
					code.Add("r14 = r14 or r12(lo);");
					code.Add("af = af or ay0(lo);");
					code.Add("r10 = norm r4, dm(i2,m3) = r14;");
					code.Add("r6 = " + (4 + RepCount * 4) + ";");
					// Covers only the pair part of the state, e.g. IOCount 5 and RepCount 3 give
					// -33, while the odd channel's 15 words are added by the single-channel
					// section below.
					code.Add("r8 = " + (-((4 + RepCount * 4) * m + 1)) + ";");
					code.Add("mr = mr0 + r15* r5 (uu),dm('result',mod3) = r7;");
				}
				code.Add("r4 = " + (-1 * (IOCount * 2)) + ";");
				code.Add("pm(i16,15) = r4;");
				code.Add("pm('x6',m5) = r8;");
				// The single-channel body for the leftover channel follows the pair section,
				// mirroring the odd formula in SizeState32Mem.
				code.Add("ustat1 = [%dm]");
				code.Add("dm(7,m6) = ustat1;");
				code.Add("pm(i9,m9) = r1;");
				code.Add("dm(6,m5)=ar");
				code.Add("cntr = F * (-1)");
				code.Add("dm(7,m6) = ustat1;");
				code.Add("pm(i9,m9) = r1;");
				code.Add("r15 = DM(i0, m6)"+ "|| r14 = PM(i12, m12);");
				code.Add("r1= dm(i8,m8);");
				if(RepCount != 1)
				{
					code.Add("lcntr = "+ RepCount + ", do "+Text + " until lce;");
				}
				code.Add("r15 = DM(i4, m6)"+ "|| r13 = PM(i12, m12)" + "|| mr=r1*r15 (ss)" + "|| r6 = pm(i9,m9);");
				code.Add("r15 = r14 + r13, r11=dm(i8,m8);");
				code.Add("r12 = r12 - r15, mr0 = mr1;");
				code.Add("r2 = r11 - r10;");
				code.Add("r4 = r2, mr1 = r1;");
				code.Add("mr = r4 * r6 (ss),dm(i8,m8)=r2;");
				code.Add("r5 = mr1;");
				code.Add("mr = mr2 + r1 * r5 (su);");
				code.Add("r15 = dm('result_32LSB' ,mod3 );");
				code.Add("mr = mr0 + r15 * r5 (uu), r15 = dm('result',mod3);");
				// Runs BlockSize - 1 times like the one-channel body, with the final sample
				// handled after the label.
				code.Add("lcntr = " + (BlockSize - 1) + ", do " + Text + " until lce;");
				code.Add("r14 = mr0, sr0 = mr2;");
				code.Add("r7 = sr0, r15 = dm('result_32LSB',mod3);");
				code.Add("r13 = norm r15, dm('result',mod3) = r2;");
				code.Add("dm(i1,1)=r15, r8 = exps r14 (hi);");
				code.Add(Text+ ":r11 = ashift r4 by -16(hi),dm(i2,1) = af;");
				code.Add("ax0 = r13 ;");
				code.Add("ax1 = r8;");
				code.Add("ureg_norm(ureg_naux0(naux2), ureg_naux1(naux2))=ax0;");
				code.Add("r12 = r12 - r15;");
				code.Add("mr = mr2 + r1 * r5 (su), r15 = dm('result_32LSB',mod3);");
				code.Add("mr = mr0 + r15 * r5 (uu), r15 = dm('result',mod3);");
				code.Add("r14 = mr0, sr0 = mr2;");
				code.Add("r7 = ashift r7 by -4 (hi);");
				code.Add("r7 = sr0 or r7(lo), r15 = dm('result_32LSB',mod3);");
				code.Add("r13 = norm r15, dm(i1,2) = sr0;");
				code.Add("DM(i11, m12) = r15, r8 = exps r14 (hi);");
				code.Add("ax0 = r13;");
				code.Add("ax1 = r8;");
				code.Add("ureg_norm(ureg_naux0(naux4), ureg_naux1(naux4))=ax0;");
				if(RepCount != 1)
				{
					code.Add("cntr = " + (-1 * blockSize) + ";");
					code.Add("r10 = r10 + r15, r15 = pm(i12, m12);");
				}
				code.Add("mr = mr0 + r15* r5 (uu),dm('result',mod3) = r7;");
				code.Add(Text+ ": mr=r1*r3o (ss),r15 = ashift r15 by -1 (hi);");

				return code;
			}
		}//OddCode
	}
}
