/*
 * Converts filter settings into biquad coefficients for a one-channel cascade, writes them to the
 * processor's parameter memory, and emits the lines for block processing. ReceiveData rewrites
 * every stage of one repetition at once, and for repetition 0 it also writes the header words.
 * ReceiveSingleBiQuad rewrites one stage in place. Both keep float copies in the per-repetition
 * arrays held in gendataarr, then call CalculateTF. Parameter memory holds, in order: two header
 * words, RepCount loop counts from word 2, then five words per stage. SizeParamMem reports that
 * same total.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using Analog.BaseLib.Pin;
using Analog.BaseLib;
using Analog.BaseLib.IC;
using SharcPubLib;
using Analog.BaseLib.Algorithm;
using WeldeLin;

namespace SharcPubLib
{
	/// <summary>
	/// Block-processing variant of the one-channel filter; it adds the memory sizes and emitted
	/// code that IBlockAlg asks for.
	/// </summary>
	[AlgFriendlyName("1Ch ISIMB Filter Float (Block)"), Serializable]
	public class ISIMB1ChSPFiltBlk : ISIMB1ChSPFilt,Analog.BaseLib.Algorithm.IBlockAlg
	{
		public ISIMB1ChSPFiltBlk()
		{
			SseDebugVisibile = false;
			// gendataarr starts empty, but both receive methods index it by repetition and cast
			// each entry to an AlgDataStructure array, so an entry must exist for every repetition
			// before they run.
			gendataarr = new ArrayList();

		}
		public ISIMB1ChSPFiltBlk(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			SseDebugVisibile = false;
			gendataarr = new ArrayList();

		}

		//Cascaded Biquad designer
		public override void ReceiveSingleBiQuad(System.Collections.ArrayList arr, int rep, int index)
		{
			if(SharcPubLib.SSE.disableSSE == false)
			{
				AlgDataStructure[] HData = (AlgDataStructure[])gendataarr[rep];
				FilterCoefficients fc = new FilterCoefficients();
				bool filterEnabled;
				// Element 0 is the filter type and elements 1 to 4 are its parameters; the enable
				// flag is element 5 in a six-item list and element 4 otherwise.
				if (arr.Count==6)
					filterEnabled = (bool)arr[5];
				else
					filterEnabled = (bool)arr[4];
				// Adds up the stage counts of all earlier repetitions to find where this
				// repetition's stages begin in the coefficient area.
				CascadeFiltCount = 0;
				for(int i =0;i<rep;i++)
				{
					CascadeFiltCount+= (uint)this.numLoops[i];
				}
				try
				{
					double a2=0, a1=0, b0=0, b1=0, b2=0;
					if (filterEnabled)
					{
						switch ((int)arr[0])
						{
							case 0: //peak
								fc = FilterMath.Peaking(((double)arr[1]), ((double)arr[2]), ((double)arr[3]), ((double)arr[4]), FS);
								break;
							case 1:  //low shelf
								fc = FilterMath.LowShelf(((double)arr[1]), ((double)arr[2]), ((double)arr[3]), ((double)arr[4]), FS);
								break;
							case 2:  //high shelf
								fc = FilterMath.HighShelf(((double)arr[1]), ((double)arr[2]), ((double)arr[3]), ((double)arr[4]), FS);
								break;
							case 3:  //Low pass
								fc = FilterMath.GeneralLowPass(((double)arr[1]), ((double)arr[2]), ((double)arr[3]), FS);
								break;
							case 4:  //High pass                          
								fc = FilterMath.GeneralHighPass(((double)arr[1]), ((double)arr[2]), ((double)arr[3]), FS);
								break;
							case 5:
								fc = FilterMath.PeakingFilter(((double)arr[1]), ((double)arr[2]), ((double)arr[3]), FS);
								break;
							default:
								break;
						}
					}
					else
					{
						// A disabled stage is written as b0 = 1 with all other terms zero, so it
						// passes signal through unchanged instead of being dropped from the
						// cascade.
						fc.B0 = 1;
						fc.B1 = 0;
						fc.B2 = 0;
						fc.A1 = 0;
						fc.A2 = 0;
					}
					b2 = fc.B2;
					b1 = fc.B1;
					b0 = fc.B0;
					// The processor receives the feedback terms negated, while HData keeps them
					// with the sign FilterMath returned, because the second negation below undoes
					// the first.
					a2 = -fc.A2;
					a1 = -fc.A1;
					HData[index].b2 = (float)b2;
					HData[index].b1 = (float)b1;
					HData[index].b0 = (float)b0;
					HData[index].a2 = -((float)a2);
					HData[index].a1 = -((float)a1);
					double [] data = new double[5];
					data[0] = b2;
					data[1] = b1;
					data[2] = b0;
					data[3] = a2;
					data[4] = a1;
					ArrayPack = new Analog.BaseLib.IC.FloatArrayPackage(this,Dsp,this.Text + rep.ToString() + index.ToString(),5);
					ArrayPack.mode = 1;
					// Skips the two header words, the RepCount loop counts and the earlier stages.
					// Example: RepCount 2, numLoops {2,3}, rep 1, index 1 gives 2 + 2 + 5 × (2 +
					// 1) = 19.
					ArrayPack.address = (uint)RepCount + 2 + 5*((uint)CascadeFiltCount + (uint)index);
					ArrayPack.DoubleValues = data;
					Dsp.Write(ArrayPack);
					CalculateTF();
				}
				catch
				{
					// Any failure in the try block, including a bad cast from the list, reaches
					// the caller as this exception.
					throw new System.ArgumentOutOfRangeException(""," Cannot convert to Fixed Float #1 ");
				}
			}
		}

		public override void ReceiveData(ArrayList rarr,int repcount)
		{
			if(SharcPubLib.SSE.disableSSE == false)
			{
				AlgDataStructure[] HData = (AlgDataStructure[])gendataarr[repcount];
				try
				{
					// The header words are written only with repetition 0, so a full update has to
					// include that repetition.
					if(repcount == 0)
					{
						Analog.BaseLib.IC.FixInt32ArrayPackage NumPack = new Analog.BaseLib.IC.FixInt32ArrayPackage(this,Dsp,this.Text + "LoopCount1ChSoftProgMem",32,0,(int)RepCount);
						NumPack.FriendlyName = "Cascade Count 1ChSoftProg";
						NumPack.DoubleValues= this.numLoops;
						NumPack.mode = 1;
						NumPack.address = 2;
						Dsp.Write(NumPack);

						Analog.BaseLib.IC.FixInt32Package BiquadAddPack = new Analog.BaseLib.IC.FixInt32Package(this,Dsp,this.Text + "BiquadAddr1ChBData1ChSoftProgMem",32,0,-1,"Biquad Coeff Data");
						// Header word 0 gets RepCount plus five words per stage across all
						// repetitions.
						BiquadAddPack.DoubleValue = (double)(RepCount+5* TotalFiterCount);
						BiquadAddPack.mode = 1;
						BiquadAddPack.address = 0;
						Dsp.Write(BiquadAddPack);

						Analog.BaseLib.IC.FixInt32Package BiquadDataPtrPack = new Analog.BaseLib.IC.FixInt32Package(this,Dsp,this.Text + "BiquadaDataPtr1ChAData1ChSoftProgMem",32,0,-1,"Biquad Data Base Address");
						// Header word 1 gets five words per stage of the largest cascade, the same
						// as SizeState32Mem.
						BiquadDataPtrPack.DoubleValue = (double)(5* MaxCascade);
						BiquadDataPtrPack.mode = 1;
						BiquadDataPtrPack.address = 1;
						Dsp.Write(BiquadDataPtrPack);

					}
					CascadeFiltCount = 0;
					for(int i =0;i<repcount;i++)
					{
						CascadeFiltCount+= (uint)this.numLoops[i];
					}

				
					// Holds five values per stage of this repetition, written to the processor in
					// one package.
					double []data = new double[5*(int)numLoops[repcount]];

					FilterCoefficients fc = new FilterCoefficients();
				
					for(int i=0;i<this.numLoops[repcount];i++)
					{
						HData[i] = new AlgDataStructure();		
					
						// Each stage takes eight list items: the type at offset 2, parameters at
						// offsets 3 to 6, and the enable flag at offset 7. Offsets 0 and 1 are not
						// read here.
						if ((bool)rarr[8*i+7])
						{
							switch ((int)rarr[8*i+2])
							{
								case 0: //peak
									fc = FilterMath.Peaking(((double)rarr[8*i+3]), ((double)rarr[8*i+4]), ((double)rarr[8*i+5]), ((double)rarr[8*i+6]), FS);
									break;
								case 1:  //low shelf
									fc = FilterMath.LowShelf(((double)rarr[8*i+3]), ((double)rarr[8*i+4]), ((double)rarr[8*i+5]), ((double)rarr[8*i+6]), FS);
									break;
								case 2:  //high shelf
									fc = FilterMath.HighShelf(((double)rarr[8*i+3]), ((double)rarr[8*i+4]), ((double)rarr[8*i+5]), ((double)rarr[8*i+6]), FS);
									break;
								case 3:  //Low pass
									fc = FilterMath.GeneralLowPass(((double)rarr[8*i+3]), ((double)rarr[8*i+4]), ((double)rarr[8*i+5]), FS);
									break;
								case 4:  //High pass                          
									fc = FilterMath.GeneralHighPass(((double)rarr[8*i+3]), ((double)rarr[8*i+4]), ((double)rarr[8*i+5]), FS);
									break;
								case 5:
									fc = FilterMath.PeakingFilter(((double)rarr[8*i+3]), ((double)rarr[8*i+4]), ((double)rarr[8*i+5]), FS);
									break;
								default:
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
						// Stage i fills data[5i] to data[5i+4] in the order b2, b1, b0, −a2, −a1,
						// matching the layout ReceiveSingleBiQuad uses for one stage.
						data[5*i+0] = fc.B2;
						HData[i].b2 = (float)data[5*i+0];
						data[5*i+1] = fc.B1;
						HData[i].b1 = (float)data[5*i+1];
						data[5*i+2] = fc.B0;
						HData[i].b0 = (float)data[5*i+2];
						data[5*i+3] = -fc.A2;
						HData[i].a2 = (float)(-data[5*i+3]);
						data[5*i+4] = -fc.A1;
						HData[i].a1 = (float)(-data[5*i+4]);
					}
				
					ArrayPack = new Analog.BaseLib.IC.FloatArrayPackage(this,Dsp,this.Text + "Biquad" + repcount.ToString(), 5*(int)numLoops[repcount]);
					ArrayPack.FriendlyName = "Biquad Data" + repcount.ToString();
					ArrayPack.mode = 1;
					// Matches the single-stage address with index 0, so the block for this
					// repetition starts at its first stage.
					ArrayPack.address = (uint)(RepCount+2+5*CascadeFiltCount);
					ArrayPack.DoubleValues = data;
					Dsp.Write(ArrayPack);
					CalculateTF();
				}
				catch
				{
					throw new System.ArgumentOutOfRangeException(""," Cannot convert to Fixed Float #1 ");
				}
			}
		
		}


		public override long SizeState32Mem 
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get
			{
				// Five state words for each stage of the largest cascade.
				return 5*this.MaxCascade;
			}
		}

		public override long SizeState48Mem 
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get
			{
				return 0;
			}
		}

		public override long SizeParamMem 
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get
			{
				// Five words per stage in all repetitions, plus one loop count per repetition,
				// plus the two header words.
				return this.TotalFiterCount*5 + this.RepCount+2;
			}
		}


		public override long SizeCirc32Mem 
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get
			{
				return 0;
			}
		}


		public override long SizeCirc48Mem 
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get
			{
				return 0;
			}
		}


		public override ArrayList Code 
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get
			{
				if(SharcPubLib.SSE.disableSSE == true)
				{
					return new ArrayList();
				}
				ArrayList c = new ArrayList();
				// Loop counts are sent and refreshed before any lines are built, so the header
				// values match the current cascade sizes.
				SendLoops(_numloops);
				UpdateLoopCount();
				// Lines are emitted only when the first pin is an input that carries Control
				// data; in every other case the list comes back empty.
				if(((BasePin)Pins[0]).Direction == BasePin.PinDirection.Input && ((BasePin)Pins[0]).Data == Analog.BaseLib.Pin.BasePin.PinData.Control)
				{	
					c.Add("#define NUMCHAN1CHSOFTPROG 1");
					c.Add("#define DATUM_WIDTH 4");
					c.Add("L0CthUewFbJA = dm(LoopCount1ChSoftProgMem);");
					c.Add("L1CthUewFbJA = pm(BiquadAddr1ChBSoftProgMem0);");
					c.Add("L8VWtdgwCwdQ = dm(BiquadDataPtr1ChASoftProgMem);");
					c.Add("L9FbBnLcfOoe = pm(Biquad1ChBSoftProgMem0);");
					c.Add("#define DO_FLOAT2FIX");
					// I15 is saved here and restored after the include, so the included code can
					// use it as a counter set to BlockSize − 1.
					c.Add("SrPZxrortOsL = I15;");
					c.Add("I15 = " + (BlockSize-1).ToString() + ";");
					c.Add("#include \"" + this.Text + "ISIMB1ChFilt.h\"");
					c.Add("SPto32();");
				
					c.Add("SC2gvGtCevMi = dm(StatusRegs0ChPData4Mem);");
					c.Add("I15 = SrPZxrortOsL;");
				}

				return c;
			

			}
		}

		
	}
}
