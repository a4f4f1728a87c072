/*
 * Turns per-stage filter settings into biquad coefficients for one channel of block-processed
 * audio, writes them into the block's parameter memory and emits the block's assembly text.
 * ReceiveData loads a whole repetition's cascade at once, and for repetition 0 also the header
 * words. ReceiveSingleBiQuad rewrites one stage plus that repetition's gain. Both store every
 * stage's B0 in gainsfilt, fold the product into gain and then call CalculateTF. Parameter memory
 * holds two header words, one loop count per repetition, then for each repetition four
 * coefficients per stage followed by one gain word, which is what SizeParamMem totals.
 */
namespace SharcPubLib
{
	using System;
	using Analog.BaseLib.Algorithm;
	using Analog.BaseLib.IC;
	using System.Collections;
	using Analog.BaseLib.Pin;

	[AlgFriendlyName("1Ch ISIMB Filter Float - Extended Precision (Block)"), Serializable()]
	public class ISIMB1ChEPFiltBlk : ISIMB1ChEPFilt, IBlockAlg 
	{
		/// <summary>
		/// Input gain per repetition, the product of the B0 values of that repetition's stages;
		/// there are 16 slots, so a repetition index of 16 or more throws.
		/// </summary>
		private double[] gain;
		/// <summary>
		/// B0 of each stage, in rows of 30 per repetition (rep*30 + stage), 16 rows in all; a stage
		/// whose B0 was never stored reads as 0 and makes the product in gain 0.
		/// </summary>
		private double[] gainsfilt;
		/// <summary>
		/// Holds the last gain package written by ReceiveSingleBiQuad.
		/// </summary>
		private FloatPackage pack;

		public override long SizeState48Mem
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				// Two state words per stage for the maximum cascade length; ReceiveData writes the
				// same MaxCascade*2 value to parameter word 1.
				return MaxCascade * 2u;
			}
		}

		public override long SizeParamMem
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				// Example: with RepCount 2 and loops {3, 2}, and if TotalFiterCount is the sum of
				// the loop counts (5), this gives 5*4 + 2*2 + 2 = 26 words: header at 0-1, loop
				// counts at 2-3, repetition 0 at 4-16 (12 coefficients plus gain) and repetition 1
				// at 17-25.
				return TotalFiterCount * 4u + 2L * this.RepCount + 2L;
			}
		}

		public override long SizeCirc48Mem
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				// No circular buffer, which matches cirbuflen being set to 0 in the emitted code.
				return 0L;
			}
		}

		public override long SizeScratchExtPreMem
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				// One scratch word per sample of the block.
				return this.BlockSize;
			}
		}

		public override long SizeState32Mem
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return 0L;
			}
		}

		public override long SizeCirc32Mem
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return 0L;
			}
		}

		public ISIMB1ChEPFiltBlk() 
		{
			// 16 repetitions by 30 stages; gendataarr starts empty, so it must hold an
			// AlgDataStructure array for a repetition before ReceiveData or ReceiveSingleBiQuad
			// casts gendataarr[rep].
			gain = new double[16];
			this.gainsfilt = new double[480];
			gendataarr = new System.Collections.ArrayList();
		}

		//deserialization constructor
		public ISIMB1ChEPFiltBlk(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
			// The gain tables are not read from the stream but reallocated as zeros, so gains read
			// as 0 until ReceiveData reloads each repetition.
			gain = new double[16];
			this.gainsfilt = new double[480];
			gendataarr = new System.Collections.ArrayList();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void ReceiveSingleBiQuad(ArrayList arr, int rep, int index)
		{
			// Keeps the unnormalized coefficients of each stage of this repetition.
			AlgDataStructure[] arr1 = (AlgDataStructure[]) gendataarr[rep];
			WeldeLin.FilterCoefficients fc = new WeldeLin.FilterCoefficients();
			// The enable flag is the last element: index 5 for six-element lists (type plus four
			// settings), index 4 for five-element lists.
			bool sel = (arr.Count == 6 ? (bool) arr[5] : (bool) arr[4]);
			
			//the cascade filter count is what index the coefficient begins at
			this.CascadeFiltCount = 0;
			// Sums the loop counts of earlier repetitions; for loops {3, 2} and rep 1 the result
			// is 3.
			for (int i=0; i<rep; i++)
				this.CascadeFiltCount += (uint) numLoops[i];

			try 
			{
				//dynamic coefs filter,q,g
				double[] tmpcoef = new double[4];
				if (sel) 
				{
					// arr[0] picks the filter shape; a value with no case leaves fc as it was
					// constructed.
					switch((int) arr[0]) 
					{
						case 0://peaking
							fc = WeldeLin.FilterMath.Peaking((double) arr[1], (double) arr[2], (double) arr[3], (double) arr[4], this.FS);
							break;
						case 1://lowshelf
							fc = WeldeLin.FilterMath.LowShelf((double) arr[1], (double) arr[2], (double) arr[3], (double) arr[4], this.FS);
							break;
						case 2://highshelf
							fc = WeldeLin.FilterMath.HighShelf((double) arr[1], (double) arr[2], (double) arr[3], (double) arr[4], this.FS);
							break;
						case 3://lowpass
							fc = WeldeLin.FilterMath.GeneralLowPass((double) arr[1], (double) arr[2], (double) arr[3], this.FS);
							break;
						case 4://highpass
							fc = WeldeLin.FilterMath.GeneralHighPass((double) arr[1], (double) arr[2], (double) arr[3], this.FS);
							break;
						case 5://peakingfilter
							fc = WeldeLin.FilterMath.PeakingFilter((double) arr[1], (double) arr[2], (double) arr[3], this.FS);
							break;
					}
				}
				//static coeffs
				else 
				{
					// A disabled stage passes the signal through: B0 = 1 and the rest 0, so it
					// adds a factor of 1 to the gain.
					fc.B0 = 1;
					fc.B1 = 0;
					fc.B2 = 0;
					fc.A1 = 0;
					fc.A2 = 0;
				}

				// The feedback terms are stored negated and the numerator is divided by B0, so the
				// chip sees a leading numerator term of 1 and B0 is applied once through the
				// repetition gain; a B0 of 0 gives infinite or NaN values here rather than an
				// exception.
				tmpcoef[0] = -fc.A2;
				tmpcoef[1] = -fc.A1;
				tmpcoef[2] = fc.B2 / fc.B0;
				tmpcoef[3] = fc.B1 / fc.B0;

				//determine gain
				this.gain[rep] = 1;
				// Only this stage's B0 changes; the product still uses the stored B0 of every
				// other stage, so those must already be filled by ReceiveData or the gain comes
				// out 0.
				this.gainsfilt[rep*30 + index] = fc.B0;
				for (int i=0; i < (uint) numLoops[rep]; i++)
					this.gain[rep] *= this.gainsfilt[rep*30 + i];

				arr1[index].b2 = fc.B2;
				arr1[index].b1 = fc.B1;
				arr1[index].b0 = fc.B0;
				arr1[index].a2 = fc.A2;
				arr1[index].a1 = fc.A1;

				//send the biquad numbers
				ArrayPack = new FloatArrayPackage(this, Dsp, this.Text + "1Ch_ISIMB_Param_EP_Filt_ArrayPack_"+rep.ToString()+index.ToString(), 4);
				ArrayPack.mode = 1;
				// Each earlier repetition adds one gain word, hence + rep; with RepCount 2, loops
				// {3, 2}, rep 1 and index 1 this is 2 + 2 + 4*(3 + 1) + 1 = 21.
				ArrayPack.address = (uint) (this.RepCount + 2 + ( 4* ((long) CascadeFiltCount + index) ) + rep);

				//load up the biquad values
				ArrayPack.DoubleValues = tmpcoef;
				Dsp.Write(ArrayPack);

				//assign input gain
				pack = new FloatPackage(this, Dsp, this.Text + "1Ch_ISIMB_Param_EP_Filt_Gain_", -1, "Reg Gain Val");
				pack.mode = 1;
				// The gain word follows the repetition's last stage: in the same example, 4 + 4*(3
				// + 2) + 1 = 25.
				pack.address = (uint) RepCount + 2 + (4* ((uint) CascadeFiltCount + (uint) numLoops[rep])) + (uint) rep;
				pack.DoubleValue = this.gain[rep];
				Dsp.Write(pack);

				// Runs only after both writes have succeeded.
				this.CalculateTF();
			}
			catch 
			{
				// Any failure, including a bad cast of an element of arr or an index past the
				// tables, comes out as this one exception and the original exception is dropped.
				throw new ArgumentOutOfRangeException("", "Reg Gain Val out of range!");
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void ReceiveData(ArrayList rarr, int repcount)
		{
			// This cast runs outside the try, so a missing entry throws its own exception rather
			// than the range error below.
			AlgDataStructure[] arr1 = (AlgDataStructure[]) gendataarr[repcount];
			
			try 
			{
				//number of loops
				if (repcount == 0) 
				{
					// The header is written only while loading repetition 0: loop counts from word
					// 2 onward, the offset at word 0 and the stage count at word 1.
					FixInt32ArrayPackage pack = new FixInt32ArrayPackage(this, Dsp, this.Text + "1Ch_ISIMB_Param_EP_Filt_IntArrPack", 32, 0, (int) this.RepCount);
					pack.FriendlyName = "Reg Loops";
					pack.DoubleValues = numLoops;
					pack.mode = 1;
					pack.address = 2;
					Dsp.Write(pack);

					//offset of fixed data
					FixInt32Package pack1 = new FixInt32Package(this, Dsp, Text + "1Ch_ISIMB_Param_EP_Filt_Int32Pack1", 32, 0, -1, "Reg Normal");
					// Offset just past all coefficient and gain words; for the example layout this
					// is 5*4 + 2*2 = 24.
					pack1.DoubleValue = (uint) (TotalFiterCount*4 + RepCount * 2);
					pack1.mode = 1;
					pack1.address = 0;
					Dsp.Write(pack1);

					FixInt32Package pack2 = new FixInt32Package(this, Dsp, Text + "1Ch_ISIMB_Param_EP_Filt_Int32Pack2", 32, 0, -1, "const_numFilters");
					pack2.DoubleValue = MaxCascade*2;
					pack2.mode = 1;
					pack2.address = 1;
					Dsp.Write(pack2);
				}

				this.CascadeFiltCount = 0;
				for (int i=0; i<repcount; i++)
					this.CascadeFiltCount += (uint) numLoops[i];
				
				//put cascade biquad on chip
				double[] arrToBeSent = new double[4*(int) numLoops[repcount] + 1];

				//dynamic coefs filter,q,g
				WeldeLin.FilterCoefficients fc = new WeldeLin.FilterCoefficients();
				// Each stage takes eight rarr entries: type at +2, settings at +3 to +6 and the
				// enable flag at +7; entries +0 and +1 are not read here.
				for (int i=0; i < numLoops[repcount]; i++) 
				{
					arr1[i] = new AlgDataStructure();
					if ((bool) rarr[i*8 + 7]) 
					{
						// fc is reused across stages, so a type value with no case repeats the
						// previous stage's coefficients.
						switch((int) rarr[i*8 + 2]) 
						{
							case 0://peaking
								fc = WeldeLin.FilterMath.Peaking((double) rarr[i*8 + 3], (double) rarr[i*8+4], (double) rarr[i*8+5], (double) rarr[i*8+6], this.FS);
								break;
							case 1://lowshelf
								fc = WeldeLin.FilterMath.LowShelf((double) rarr[i*8 + 3], (double) rarr[i*8+4], (double) rarr[i*8+5], (double) rarr[i*8+6], this.FS);
								break;
							case 2://highshelf
								fc = WeldeLin.FilterMath.HighShelf((double) rarr[i*8 + 3], (double) rarr[i*8+4], (double) rarr[i*8+5], (double) rarr[i*8+6], this.FS);
								break;
							case 3://lowpass
								fc = WeldeLin.FilterMath.GeneralLowPass((double) rarr[i*8 + 3], (double) rarr[i*8+4], (double) rarr[i*8+5], this.FS);
								break;
							case 4://highpass
								fc = WeldeLin.FilterMath.GeneralHighPass((double) rarr[i*8 + 3], (double) rarr[i*8+4], (double) rarr[i*8+5], this.FS);
								break;
							case 5://peakingfilter
								fc = WeldeLin.FilterMath.PeakingFilter((double) rarr[i*8 + 3], (double) rarr[i*8+4], (double) rarr[i*8+5], this.FS);
								break;
						}
					}
					else 
					{
						fc.B0 = 1;
						fc.B1 = 0;
						fc.B2 = 0;
						fc.A1 = 0;
						fc.A2 = 0;
					}

					//determine gain
					this.gain[repcount] = 1;
					// The gain is recomputed after every stage, but only the pass for the last
					// stage sees new B0 values for all stages; earlier passes still mix in values
					// left from the previous load.
					this.gainsfilt[repcount*30 + i] = fc.B0;
					for (int j=0; j < (uint) numLoops[repcount]; j++)
						this.gain[repcount] *= this.gainsfilt[repcount*30 + j];

					//fill input parameters
					arrToBeSent[4*i] = -fc.A2;
					arrToBeSent[4*i+1] = -fc.A1;
					arrToBeSent[4*i+2] = fc.B2 / fc.B0;
					arrToBeSent[4*i+3] = fc.B1 / fc.B0;
					// The gain goes in the last slot, for example index 12 for three stages.
					arrToBeSent[4*(uint) numLoops[repcount]] = this.gain[repcount];

					arr1[i].b2 = fc.B2;
					arr1[i].b1 = fc.B1;
					arr1[i].b0 = fc.B0;
					arr1[i].a2 = fc.A2;
					arr1[i].a1 = fc.A1;
				}

				//send the biquad numbers
				ArrayPack = new FloatArrayPackage(this, Dsp, this.Text + "1Ch_ISIMB_Param_EP_Filt_ArrayPack_"+repcount.ToString(), 4*(int) numLoops[repcount] + 1);
				ArrayPack.FriendlyName = "Reg Cascade_Biquad_EP_" + repcount.ToString();
				ArrayPack.mode = 1;
				// Same start address that ReceiveSingleBiQuad uses for index 0; the 4n+1 words
				// cover the whole repetition block, gain included.
				ArrayPack.address = (uint) this.RepCount + 2 + 4*(uint) CascadeFiltCount + (uint) repcount;

				//load up the biquad values
				ArrayPack.DoubleValues = arrToBeSent;
				Dsp.Write(ArrayPack);

				this.CalculateTF();
			}
			catch 
			{
				throw new ArgumentOutOfRangeException("", "Reg Gain Val out of range!");
			}
		}

		public override ArrayList Code
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				ArrayList Lines = new ArrayList();

				//limit the allowable biquads
				SendLoops( _numloops);
				// Both calls run before any text is emitted, so the loop counts are refreshed even
				// when the pin check below returns an empty list.
				this.UpdateLoopCount();

				//SET ALGORITHM PARAMETERS
				//only 1 channel so no circular buffers and no clearing channel loop
				if (((this.Pins[0] as BasePin).Direction == BasePin.PinDirection.Input) && ((this.Pins[0] as BasePin).Data == BasePin.PinData.Float)) 
				{
					Lines.Add("SET_PARAM eplen_"+this.Text+"           1;");
					Lines.Add("SET_PARAM normal          0;");
					Lines.Add("SET_PARAM loops           @const_loops;");
					Lines.Add("SET_PARAM len_1chisimb    @const_len_1chisimb;");
					Lines.Add("SET_PARAM cirbuflen_"+this.Text+"       0;\n");

					Lines.Add("SET_PARAM Count         @const_len_1chisimb + "+this.RepCount.ToString()+";");
					Lines.Add("SET_PARAM In_1d          @Count + (loops-2)*5 + 2;\n");

					Lines.Add("SET_PARAM Out           (@Out_1d+14)*(1-equal(decidelay, 0 )) + (@start_sub)*equal(decidelay, 0);\n");              
                
					Lines.Add("SET_PARAM start_main     @const_start;");
					Lines.Add("SET_PARAM start_sub      @const_start;                      //start of algorithm for subroutine call");
					Lines.Add("SET_PARAM start          start_main*equal(decidelay, 0) + start_sub*(1-equal(decidelay, 0));\n");

					// buff1 takes the block's Text as a suffix, as do eplen, cirbuflen and the In_
					// pointer below, so those names differ between instances with different Text.
					Lines.Add("SET_PARAM buff1_"+this.Text+"          30758;              //working memory buffer");
					Lines.Add("SET_PARAM buff2          33559;              //1st output");
					Lines.Add("SET_PARAM buff3          36360;              //2nd output");

					//ALGORITHM
					//main algorithm call
					Lines.Add("\nreset(am);");
					Lines.Add("ar = dm(@In);");
					Lines.Add("pm(@Out) = ar;                 //I/O for function test\n");
					Lines.Add("if gt ar = pass ar;");
					Lines.Add("jmp start;");
					Lines.Add("ST = ar;                                    //saves status");
					Lines.Add("stk = sr0;                                  //saves params \n");

					Lines.Add("b0 = @buff1_" + Text + ";                   //extract buffer pointers");
					Lines.Add("b1 = @buff2;");
					Lines.Add("b2 = @buff3;");
					Lines.Add("b3 = @In;");
					Lines.Add("i0 = @In_" + Text + ";                      //load input pointer");

					// The modifiers come from the block size: for BlockSize 64, m0 = -63 and m2 =
					// -64.
					Lines.Add("m0 = " + (1-this.BlockSize).ToString() + ";");
					Lines.Add("m2 = " + (-this.BlockSize).ToString() + ";");
					Lines.Add("l2 = 0;\n");

					Lines.Add("sr0 = DM(@eplen_"+Text+");");
					Lines.Add("i1 = @const_len_1chisimb;               //load address of function length");
					Lines.Add("dm(i7,m7) = 0;");
					Lines.Add("dm(i1,m5) = sr1;");
				}
				else
					return Lines;

				Lines.Add("dm(i1,m1) = sr0;\n");
				Lines.Add("call invect_corr_sh_float;\n");

				//CLEARING SUB ROUTINE STARTS
				Lines.Add("m3 = 1;");
				// The circular length is one less than the block size, 63 for a block of 64; the
				// same value is emitted again further down.
				Lines.Add("l3 = "+(this.BlockSize - 1).ToString()+";\nar = DM(@cirbuflen_"+Text+");");
				Lines.Add("se = ar;\n");
				Lines.Add("ST = 0;");
				Lines.Add("LCNTR  = @EQ_CHAN;");
				// Labels carry the Text prefix, so two blocks with different Text emit different
				// labels in one program.
				Lines.Add(Text+"_subfirstpass:");
				Lines.Add("L4 = 0;");
				Lines.Add("L5 = 0;\n");
				Lines.Add("M4 = 1;");
				Lines.Add(Text+"_clearSingleBiquadEnd: nop;");
				Lines.Add(Text+"_clearLoopEnd: nop;");
				Lines.Add("NOP;");
				Lines.Add("sr1 = PASS SE;");

				Lines.Add("dm(i7,m7) = 0;");
				Lines.Add("dm(i1,m5) = sr1;");
				Lines.Add("dm(i1,m1) = sr0;\n");
				Lines.Add("call invect_corr_sh_float;\n");
				Lines.Add("m3 = 1;");
				Lines.Add("AR=M4;");
				Lines.Add("l3 = "+(this.BlockSize - 1).ToString()+";\nar = DM(@cirbuflen_"+Text+");\n");
				Lines.Add("se = ar;\n");
				Lines.Add("AR=DM(I0,M0);                   //drop AR in delay and increment circular buffer");
				Lines.Add("ST = 0;");
				Lines.Add("LCNTR  = @EQ_CHAN;");
				Lines.Add(Text+"_passendbiquad:");
				Lines.Add("L4 = 0;");
				Lines.Add("F12 = DM(I5, M4);                                                 //read gain coeff");
				Lines.Add("F0 = DM(I6, M5);");
				Lines.Add("F0 = F0*F12 (SSFR), F12=DM(I1, M1);");
				Lines.Add("DM(I6,M5) = F0;");

				Lines.Add("sr0 = dm(@ST);                        //restores status");
				Lines.Add(" DM(@cirbuflen_"+Text+") = sr1;\n");
				Lines.Add("MR = BCLR;");

				Lines.Add(Text+"_End: nop;\n");

				return Lines;
			}
		}
	}
}
