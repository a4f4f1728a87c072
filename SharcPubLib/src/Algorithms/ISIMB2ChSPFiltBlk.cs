/*
 * Computes cascaded biquad coefficients for each repeat group of the block and writes them, with a
 * small header, into the processor's parameter memory. ReceiveData rebuilds a whole group from
 * rows of settings with eight entries per filter. When it is called for group 0 it also rewrites
 * the header: the filter start address at word 0, the variable count at word 1 and the per-group
 * loop counts from word 2. ReceiveSingleBiQuad updates one filter of one group in place with the
 * same address formula, so it relies on numLoops matching what ReceiveData wrote. Both methods
 * keep float copies of the coefficients in the per-group arrays of gendataarr and recompute the
 * transfer function after each upload. The Code property refreshes the loop counts and returns C
 * source lines only when the input pin carries floating-point data.
 */
using System;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Northwoods.Go;
using WeldeLin;
using Analog.BaseLib.Pin;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using System.Collections;

namespace SharcPubLib
{
	/// <summary>
	/// The block asks for no 48-bit state and no circular buffers; only its 32-bit state and its
	/// parameter memory grow with the filter settings.
	/// </summary>
	[Serializable]
	[AlgFriendlyName("2Ch ISIMB Filter Float (Block)")]
	public class ISIMB2ChSPFiltBlk : ISIMB2ChSPFilt, IBlockAlg
	{
		/// <summary>
		/// The state holds six fixed words plus four per cascade stage, sized for the largest
		/// cascade, so a MaxCascade of 8 gives 38 words.
		/// </summary>
		public override long SizeState32Mem
		{
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get	
			{
				return 6 + this.MaxCascade*4;
			}
		}
		public override long SizeState48Mem
		{
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return 0;
			}
		}
		/// <summary>
		/// Matches the layout ReceiveData writes: two header words, one loop count per group, then
		/// five coefficients per filter. With RepCount 2 and TotalFiterCount 7 this is 35 + 2 + 2 =
		/// 39 words.
		/// </summary>
		public override long SizeParamMem
		{
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return 5*this.TotalFiterCount+this.RepCount+2;
			}
		}
		public override long SizeCirc32Mem
		{
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return 0;
			}
		}
      	public override long SizeSIMDCirc32Mem
		{
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return 0;
			}
		}
		public override long SizeCirc48Mem
		{
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return 0;
			}
		}
		#region Constructors
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ISIMB2ChSPFiltBlk()
			: base()
		{
            // gendataarr holds one AlgDataStructure array per repeat group. It starts empty, so
            // those arrays must be added before either Receive method indexes it; otherwise the
            // lookup throws before their try blocks.
            gendataarr = new ArrayList();
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ISIMB2ChSPFiltBlk(SerializationInfo info, StreamingContext context): base(info, context)
		{
            // The deserialization path also starts with an empty list, so this constructor does
            // not restore the per-group arrays.
            gendataarr = new ArrayList();
		}
		#endregion Constructors
		#region Methods


		/// <summary>
		/// Recomputes one filter of group rep and uploads only its five words, so a single edit
		/// does not rewrite the group's whole table. arr[0] is the type code and the parameters
		/// follow it.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        /// <summary>
        /// Receives a single biquad setting.
        /// </summary>
        /// <param name="arr">An ArrayList of biquad parameters.</param>
        /// <param name="rep">The repeat count of the biquad boxes.</param>
        /// <param name="index">The index of the biquad settings, WHICH WILL BE OVERWRITTEN</param>
		public override void ReceiveSingleBiQuad(ArrayList arr, int rep, int index)
		{
		    // get genarr for defined rep loop
			AlgDataStructure[] temparr = (AlgDataStructure[])gendataarr[rep];

			FilterCoefficients fc = new FilterCoefficients();

            // Types 0 to 2 take four parameters, so the on flag is the sixth entry; the
            // three-parameter types put it fifth. A list of any other length still has its flag
            // read from arr[4].
            bool onflag = (arr.Count == 6 ? (bool)arr[5] : (bool)arr[4]);

            // The number of filters in all earlier groups, which gives the offset of this group's
            // first filter. With numLoops {3,4} and rep 1 it is 3.
            CascadeFiltCount = 0;
			for(int i =0; i< rep; i++) CascadeFiltCount += (uint)numLoops[i];

			try
			{	
                double[] coeffTemp = {0,0,0,0,0};

				if (onflag)
				{
					switch((int)arr[0])
					{
						case 0:
							fc = FilterMath.Peaking((double)arr[1], (double)arr[2], (double)arr[3], (double)arr[4], this.FS);
							break;
						case 1:
							fc = FilterMath.LowShelf((double)arr[1], (double)arr[2], (double)arr[3], (double)arr[4], this.FS);
							break;
						case 2:
							fc = FilterMath.HighShelf((double)arr[1], (double)arr[2], (double)arr[3], (double)arr[4], this.FS);
							break;
						case 3:
							fc = FilterMath.GeneralLowPass((double)arr[1], (double)arr[2], (double)arr[3], this.FS);
							break;
						case 4:
							fc = FilterMath.GeneralHighPass((double)arr[1], (double)arr[2], (double)arr[3], this.FS);
							break;
						case 5:
							fc = FilterMath.PeakingFilter((double)arr[1], (double)arr[2], (double)arr[3], this.FS);
							break;
					}
				}
				else
				{
					// A switched-off filter becomes b0 = 1 with every other term zero. This passes
					// the signal through unchanged while the cascade length and all addresses stay
					// the same.
					fc.B0 = 1.0;
					fc.B1 = 0.0;
					fc.B2 = 0.0;
					fc.A1 = 0.0;
					fc.A2 = 0.0;
				}

                // swapping b0 and b2
                coeffTemp[0] = fc.B2;
				coeffTemp[1] = fc.B1;
				coeffTemp[2] = fc.B0;
				// The feedback terms are stored negated, so the processor's order is b2, b1, b0,
				// -a2, -a1.
				coeffTemp[3] = -fc.A2;
				coeffTemp[4] = -fc.A1;

                temparr[index].b2 = (float)coeffTemp[0];
				temparr[index].b1 = (float)coeffTemp[1];
				temparr[index].b0 = (float)coeffTemp[2];
                // Negating again keeps the host copy in plain a2 and a1 signs, so it holds the
                // same convention whichever Receive method wrote it.
                temparr[index].a2 = -(float)coeffTemp[3];
				temparr[index].a1 = -(float)coeffTemp[4];

				// write package

                ArrayPack = new FloatArrayPackage(this, Dsp, this.Text + "_UpLoad" + rep.ToString() + index.ToString(), 5);
				ArrayPack.mode = 1;
				// The filter's words follow the header and loop counts, at RepCount + 2 + 5 ×
				// (earlier filters + index). With RepCount 2, numLoops {3,4}, rep 1 and index 2: 4
				// + 5 × 5 = 29.
				ArrayPack.address = (uint)(this.RepCount+2 + 5*(this.CascadeFiltCount+index) );
				ArrayPack.DoubleValues = coeffTemp;
				Dsp.Write(ArrayPack);
		
				// recalc the TF
				CalculateTF();

			}   
			catch
			{
				// Any failure in the try, including a bad cast of a settings entry, is reported as
				// this exception and the original is dropped. A package already written to Dsp
				// stays written.
				throw(new System.ArgumentOutOfRangeException("","One of the values entered is out of range."));
			}		

		}
		/// <summary>
		/// Rebuilds every filter of group repcount from rarr, which holds eight entries per filter,
		/// then uploads them as one contiguous table.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void ReceiveData(ArrayList rarr, int repcount)
		{
            // get genarr for defined rep loop
			AlgDataStructure[] temparr = (AlgDataStructure[])gendataarr[repcount];

			try
			{

				// Only the call for group 0 rewrites the header words, so changed loop counts
				// reach these words only when group 0 is sent again.
				if (repcount == 0) // this is the first call, set up the vars
				{

					FixInt32ArrayPackage Ipack = new FixInt32ArrayPackage(this,
						Dsp,
						this.Text + "_UpLoad" + repcount.ToString(),
						32, 0,
						(int)this.RepCount);

					Ipack.FriendlyName = "Number of Loops";
					Ipack.DoubleValues = numLoops;
					Ipack.mode = 1;
					// The loop counts fill words 2 to RepCount + 1, one per group, just before the
					// first coefficient table.
					Ipack.address = 2;
                    Dsp.Write(Ipack);

					FixInt32Package pack = new FixInt32Package(this, 
						Dsp,
						this.Text + "_UpLoad" + repcount.ToString(),
						32, 0, -1,
						"Filter Start Address");

                    // With TotalFiterCount 7 and RepCount 2 this writes 37 to word 0.
                    pack.DoubleValue = (5 * TotalFiterCount) + RepCount;
					pack.mode = 1;
					pack.address = 0;
					Dsp.Write(pack);

					pack = new FixInt32Package(this, 
						Dsp,
						this.Text + "_UpLoad" + repcount.ToString(),
						32, 0, -1,
						"Number of Vars");
					// With a MaxCascade of 8 this writes 37 to word 1.
					pack.DoubleValue = 5+(MaxCascade*4);
					pack.mode = 1;
					pack.address = 1;
					Dsp.Write(pack);  
				}

                // calc cascade access location
				this.CascadeFiltCount = 0;
				for(int j =0; j< repcount; j++) this.CascadeFiltCount += (uint)numLoops[j];

				// Holds one five-word record per filter in this group, in filter order, so
				// numLoops[repcount] of 3 gives 15 values.
				double[] coeffTemp = new double[5*(int)numLoops[repcount]];
				// set up an array of the data for the SIMD upload
                FilterCoefficients fc = new FilterCoefficients();
				for(int i=0; i<this.numLoops[repcount]; i++)
				{
                    // Each entry is replaced with a fresh AlgDataStructure, so no values from an
                    // earlier upload remain in the host copy.
                    temparr[i] = new AlgDataStructure();

					// rarr is the copy of the data sent to the algoritm
					// - these are values that will be used in calculation
					// (rarr[8*i+7] determines if this filter is ON or OFF)
                    if ((bool)rarr[8 * i + 7])
                    {
                        // Entry 8i+2 is the type code and 8i+3 to 8i+6 are its parameters, of
                        // which types 3 to 5 read only three. Entries 8i and 8i+1 are not read
                        // here.
                        switch ((int)rarr[8 * i + 2])
                        {
                            case 0:
                                fc = FilterMath.Peaking((double)rarr[8 * i + 3], (double)rarr[8 * i + 4], (double)rarr[8 * i + 5], (double)rarr[8 * i + 6], this.FS);
                                break;
                            case 1:
                                fc = FilterMath.LowShelf((double)rarr[8 * i + 3], (double)rarr[8 * i + 4], (double)rarr[8 * i + 5], (double)rarr[8 * i + 6], this.FS);
                                break;
                            case 2:
                                fc = FilterMath.HighShelf((double)rarr[8 * i + 3], (double)rarr[8 * i + 4], (double)rarr[8 * i + 5], (double)rarr[8 * i + 6], this.FS);
                                break;
                            case 3:
                                fc = FilterMath.GeneralLowPass((double)rarr[8 * i + 3], (double)rarr[8 * i + 4], (double)rarr[8 * i + 5], this.FS);
                                break;
                            case 4:
                                fc = FilterMath.GeneralHighPass((double)rarr[8 * i + 3], (double)rarr[8 * i + 4], (double)rarr[8 * i + 5], this.FS);
                                break;
                            case 5:
                                fc = FilterMath.PeakingFilter((double)rarr[8 * i + 3], (double)rarr[8 * i + 4], (double)rarr[8 * i + 5], this.FS);
                                break;
                        }
                    }
                    else
                    {
                        // As in ReceiveSingleBiQuad, a switched-off filter becomes a pass-through
                        // stage, so its slot in the table keeps its place.
                        fc.B0 = 1.0;
                        fc.B1 = 0.0;
                        fc.B2 = 0.0;
                        fc.A1 = 0.0;
                        fc.A2 = 0.0;
                    }

                    // swapping b0 and b2
                    coeffTemp[5 * i + 0] = fc.B2;
                    temparr[i].b2 = (float)coeffTemp[5 * i + 0];
                    coeffTemp[5 * i + 1] = fc.B1;
                    temparr[i].b1 = (float)coeffTemp[5 * i + 1];
                    coeffTemp[5 * i + 2] = fc.B0;
                    temparr[i].b0 = (float)coeffTemp[5 * i + 2];
                    coeffTemp[5 * i + 3] = -fc.A2;
                    temparr[i].a2 = (float)(-coeffTemp[5 * i + 3]);
                    coeffTemp[5 * i + 4] = -fc.A1;
                    temparr[i].a1 = (float)(-coeffTemp[5 * i + 4]);

                }
                ArrayPack = new FloatArrayPackage(this, Dsp, this.Text + "_UpLoad" + repcount.ToString(), 5 * (int)this.numLoops[repcount]);
				ArrayPack.FriendlyName = "Coeff Table: " + repcount.ToString();
				ArrayPack.mode = 1;
				// The group's table starts after the header, the loop counts and the earlier
				// groups' filters. With RepCount 2 and numLoops {3,4}, group 1 fills words 19 to
				// 38, which ends exactly at SizeParamMem.
				ArrayPack.address = (uint)(this.RepCount+2 + 5*this.CascadeFiltCount);
				ArrayPack.DoubleValues = coeffTemp;
				Dsp.Write(ArrayPack);

				// recalc the TF
				CalculateTF();
			}   
			catch
			{
				// Wrapped in the same way as in ReceiveSingleBiQuad. When repcount is 0, the
				// header writes made before a failure remain on Dsp.
				throw(new System.ArgumentOutOfRangeException("","One of the values entered is out of range."));
			}

		}		
		#endregion

		#region Properties
		public override ArrayList Code
		{
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				// Reading this property also sends the current loop counts and refreshes the UI,
				// even when it returns an empty list.
				ArrayList code = new ArrayList();

				// update the loop count
				SendLoops(this._numloops);

				// update the UI
				UpdateLoopCount();

				// Source lines are produced only when pin 0 is an input carrying Float data; any
				// other setting returns the empty list.
				if (	(Pins[0] as BasePin).Direction != BasePin.PinDirection.Input || 
						(Pins[0] as BasePin).Data != BasePin.PinData.Float )
				{
					// no code is generated until the input pin is set to Float
					return(code);
				}
				else
				{
					code.Add("#include <SIMD.h>");
					code.Add("#include <._2ChISIMBSPLib.h>");
					code.Add("#pragma section(\".overlay\")");
					code.Add("#pragma parallel");
					code.Add("#pragma asm(file," + '"' + "filtbiquad.asm" + '"' + ")");
					// The feedover array is declared with one element per repeat group.
					code.Add("._2ChISIMBFiltType_Blk feedover[" + this.RepCount.ToString() + "];");
					code.Add("#pragma section(\"^d_coefs0\")");
					code.Add("");
					code.Add("");
					code.Add("._2ChISIMBSPFiltStates" + this.Text + "  __Overlay48KwData;");
					code.Add("#pragma end_section");
					// The block's Text names the reference to the overlay data declared above, and
					// the lines below reuse it.
					code.Add(this.Text + "& f = __Overlay48KwData;");
					code.Add("void initISIMBblock()");
					code.Add("{");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add("#include <SIMD.h>");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add("");
					// Half of BlockSize is emitted together with the block's Text.
					code.Add("" + (this.BlockSize / 2).ToString() + "" + this.Text + "");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add("" + this.Text + "");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add(this.Text + "");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add("" + this.Text + "");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add(this.Text + "");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add(this.Text + "");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add("");
					code.Add("");

				} // end of the else

				return(code);
			}
		}
		#endregion
	}
}
