/*
 * Converts one repetition's equaliser settings into five second-order coefficients and can negate
 * the feed-forward ones. It writes them to processor memory, keeps a copy for response display,
 * and builds the block's assembly text. ReceiveData runs once per repetition index. It finds that
 * repetition's UI record by adding up the repeat lengths of earlier UI cells. It then fills the
 * pack array after InitializePack, sends it in one Dsp.Write, and lets CalculateTF refresh the
 * response. Code picks a single-repetition or nested-loop listing from RepCount and sizes its
 * pointer steps from the same per-repetition counts as the memory sizes.
 */
using System;
using System.Runtime.Serialization;
using System.Collections;
using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.Data;
using Analog.BaseLib.IC;

namespace SharcPubLib
{
	/// <summary>
	/// The attributes give the name and toolbox path under which the block is offered.
	/// </summary>
	[Serializable, PinsAttribute(1, 1), AlgFriendlyName("Stereo Single Precision Floating Point (Block)"), TreeToolBoxAtt("Second Order.Single Precision.Stereo")]
	public class GenSecOrderFiltStereoBlk : GenSecOrderFilt2Ch, IBlockAlg
	{
		/// <summary>
		/// gendataarr starts empty. ReceiveData casts gendataarr[repcount], so an entry for that
		/// index must exist first, otherwise the ArrayList indexer throws.
		/// </summary>
		public GenSecOrderFiltStereoBlk()
		{
            gendataarr = new ArrayList();		
		}		
		/// <summary>
		/// gendataarr is not restored by deserialization. It is recreated empty after the base
		/// class restores its fields.
		/// </summary>
		public GenSecOrderFiltStereoBlk(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            gendataarr = new ArrayList();		
        }
        /// <summary>
        /// Six words plus four per repetition. For example, RepCount 3 gives 18. Code also uses
        /// this value to rewind i4.
        /// </summary>
        public override long SizeState32Mem
        {
            get
            {				
				return 6 + this.RepCount * 4;
            }
        }
        public override long SizeSIMDCirc32Mem
        {
            get
            {
                return 0;
            }
        }
		/// <summary>
		/// repcount selects the repetition. Each repetition owns five consecutive coefficient words
		/// starting at 5 * repcount.
		/// </summary>
		public override void ReceiveData(System.Collections.ArrayList rarr, int repcount)
		{
			GenSecOrderFilt2Ch.AlgDataStructure dataStruct = (GenSecOrderFilt2Ch.AlgDataStructure)
				gendataarr[repcount];
			WeldeLin.FilterCoefficients fc;
			// GetCoef runs before the try, so a failure here propagates unwrapped and leaves
			// dataStruct untouched.
			fc = (WeldeLin.FilterCoefficients )
				RALDARENCtrls.EQAlg.GetCoef(rarr, FS);

			// Defaults of no inversion with the sum switch on apply when a toggle entry is not
			// UIData.
			bool enabled = false;
			bool sumswitch = true;
			
			// Locate the UIs
			int uiidx = _algCellIdx;
			int csecidx = 0;
			try
			{
                InitializePack(repcount);

				// Sums the repeat lengths of UI cells before this cell. For example, if cells 0
				// and 1 repeat 2 and 3 times and this cell is index 2, csecidx is 5, so repetition
				// 1 reads UI record 6.
				if (uiidx > 0)
				{
					for (int cidx = 0; cidx < uiidx; cidx++)
					{
						// Get the repeat length
						csecidx += _cell.UIs.RepeatLength(cidx);
					}
				}
				// Locate the 2 toggles
				if (_cell.UIs.GetUIRep(csecidx + repcount)["Invert"]
					is UIData)
				{
					enabled = (bool) 
						(_cell.UIs.GetUIRep(csecidx + repcount)["Invert"]
						as UIData).Data;

				}
				if (_cell.UIs.GetUIRep(csecidx + repcount)["chkSum"]
					is UIData)
				{
					sumswitch = (bool) 
						(_cell.UIs.GetUIRep(csecidx + repcount)["chkSum"]
						as UIData).Data;
				}

				// The B terms are negated only when both toggles are true. Negating every
				// feed-forward term flips output polarity and leaves the poles unchanged.
				if (enabled == true)
				{
					if (sumswitch == true)
					{
						fc.B0 = - fc.B0;
						fc.B1 = - fc.B1;
						fc.B2 = - fc.B2;
					}
				}
				// Per-repetition layout from base 5 * repcount: B2 +0, B1 +1, B0 +2, A2 +3, A1 +4.
				// For example, repcount 1 puts B0 at 7 and A1 at 9.
				packarr[0].DoubleValue = fc.B0;
				packarr[0].mode = 1;
				packarr[0].parameterName = Text + "B0" +
                    (repcount + 1).ToString();
                packarr[0].address = 5 * (uint)repcount + 2;
				// The display copy takes TruncatedValue from the pack entry rather than fc, so it
				// follows the value prepared for writing.
				dataStruct.b0 = packarr[0].TruncatedValue;

				packarr[1].DoubleValue = fc.B1;
				packarr[1].mode = 1;
				packarr[1].parameterName  = Text + "B1" +
					(repcount + 1).ToString();
				packarr[1].address = 5 * (uint)repcount + 1;
				dataStruct.b1 = packarr[1].TruncatedValue;
            
				packarr[2].DoubleValue = fc.B2;
				packarr[2].mode = 1;
				packarr[2].parameterName  = Text + "B2" +
					(repcount + 1).ToString();
                packarr[2].address = 5 * (uint)repcount;
				dataStruct.b2 = packarr[2].TruncatedValue;

				// Feedback terms are written negated. The matching assignments negate
				// TruncatedValue back, so dataStruct keeps A1 and A2 with fc's sign.
				packarr[3].DoubleValue = - fc.A1;
				packarr[3].mode = 1;
				packarr[3].parameterName = Text + "A1" +
					(repcount + 1).ToString();
                packarr[3].address = 5 * (uint)repcount + 4;
				dataStruct.a1 = -packarr[3].TruncatedValue;
                		
				packarr[4].DoubleValue = - fc.A2;
				packarr[4].mode = 1;
				packarr[4].parameterName = Text + "A2" +
					(repcount + 1).ToString();
                packarr[4].address = 5 * (uint)repcount + 3;
				dataStruct.a2 = -packarr[4].TruncatedValue;	

                // All five coefficients go out in a single write, after every entry is filled.
                Dsp.Write(packarr);
			}
			catch
			{
				// something went an exception occurred, what are you gonna do?
                dataStruct.a1 = 0;
                dataStruct.a2 = 0;
                dataStruct.b0 = 0;
                dataStruct.b1 = 0;
                dataStruct.b2 = 0;
				throw new ArgumentOutOfRangeException( "", 
					RALDARENCtrls.Strings.EqDataOut);
			} 
            // Reached only when the whole try block succeeded.
            CalculateTF();

		}

        /// <summary>
        /// Each string is one assembly line. Text prefixes the loop labels, so separate instances
        /// get distinct labels.
        /// </summary>
        public override ArrayList Code
        {
            get
            {
                ArrayList arr = new ArrayList();

                arr.Add("// Push state regs, the Delay state, and loop counter into the SSTACK");
                arr.Add("leaf_entry;");
                arr.Add("dm(i8, m8) = mx0;");
                arr.Add("dm(i8, m8) = mx1;");
                arr.Add("dm(i8, m8) = ax0;");
                arr.Add("dm(i8, m8) = ar;");

                // RepCount 1 emits a single loop with no inner repetition loop.
                if (1 == RepCount)
                {
                    arr.Add("mx0 = dm(i2, m1);");  // C0
                    arr.Add("mx1 = dm(i2, m2);");  // C1
                    arr.Add("ax0 = dm(i2, m1);");  // B2
                    arr.Add("ar = dm(i2, m2);");  // A2
                    arr.Add("my1 = dm(i4, m0);");  // Delay 1
                    arr.Add("my0 = pm(i0, m0);");  // Input  1
                    arr.Add("af = pm(i9, m9);");  // Output 1
                    arr.Add("if ne ar = pass ay1;");
                    arr.Add("cntr = pass ay1, mf = mf-mf, af = af-af;");
                    arr.Add("af0 = dm(i0, m1), af = dm(i9, m1), ar = pass my0;");
                    arr.Add("af1 = dm(i8, m1);");
                    arr.Add("my0 = dm(i0, m1), f13 = f13 + f6;");
                    arr.Add("mrf = mrf + mx1 * my1, ar = ax0 * ar;");
                    arr.Add("mrb = mrb + mx0 * my0, dm(i8, m2) = mf, mf = mr0;");
                    arr.Add("mrf = mrf + mx0 * my0, ar = ar + f13;");
                    // BlockSize / 2 - 1 iterations with integer division. For example, BlockSize
                    // 64 gives 31, and 65 also gives 31.
                    arr.Add("lcntr = " + (this.BlockSize / 2 - 1).ToString() + ", do " + Text + "_MAIN_LOOP UNTIL LCE;");
                    arr.Add("mx0 = dm(i2, m1), af = ar + af;");
                    arr.Add("ar = pass mrf1, mx1 = dm(i2, m1), dm(i9, m1) = af;");
                    arr.Add("ar = ar + mrf0, mrf = 0, dm(i4, m2) = ar;");
                    arr.Add("mrf = mrf + mx1 * my1, ar = ax0 * ar;");
                    arr.Add("mrb = mrb + mx0 * my0, dm(i8, m2) = mf, mf = mr0;");
                    arr.Add(Text + "_MAIN_LOOP: NOP;");
                    arr.Add("af = ar + af, mrf0 = 0;");
                    arr.Add("ar = dm(i4, m2);");
                    arr.Add("dm(i4, m3) = ar;");
                    arr.Add("ax0 = dm(i2, m1), mrb = 0;");
                    // With RepCount 1, SizeState32Mem is 10, so i4 steps back by 10.
                    arr.Add("modify(i4, -" + SizeState32Mem.ToString() + ");");
                }
                else
                {
                    // i2 steps back by 5 * RepCount + 2. For example, RepCount 3 gives -17.
                    arr.Add("modify(i2, " + (-(5 * this.RepCount + 2)).ToString() + ");");
                    arr.Add("mx0 = dm(i2, m1);");  // C0  
                    arr.Add("mx1 = dm(i2, m2);");  // C1
                    arr.Add("ax0 = dm(i2, m1);");  // B2  
                    arr.Add("ar = dm(i2, m2);");  // A2
                    arr.Add("my1 = dm(i4, m0);");  // Delay 1
                    arr.Add("ay1 = lcntr;");
                    // i4 moves forward 4 + 4 * RepCount, which is 16 for RepCount 3.
                    arr.Add("modify(i4, " + (4 + this.RepCount * 4).ToString() + ");");
                    // The outer loop runs BlockSize / 2 times. The inner loop below runs RepCount
                    // times per outer pass and ends at the _LOOP label.
                    arr.Add("lcntr = " + (this.BlockSize / 2).ToString() + ", do " + Text + "_MAIN_LOOP UNTIL LCE;");
                    arr.Add("af0 = dm(i0, m1), af = dm(i9, m1), ar = pass my0;");
                    arr.Add("af = pm(i9, m9);");
                    arr.Add("my0 = dm(i0, m1);");
                    arr.Add("lcntr = " + this.RepCount.ToString() + ", do " + Text + "_LOOP UNTIL LCE;");
                    arr.Add("mrb = mrb + mx0 * my0, ay0 = dm(i8, m1);");
                    arr.Add("af1 = dm(i8, m1);");
                    arr.Add("mrf = mrf + mx0 * my0, my1 = dm(i4, m0), my0 = mr0;");
                    arr.Add("dm(i4, m3) = ar, ar = dm(i2, m2);");
                    arr.Add(Text + "_LOOP: NOP;");
                    arr.Add("af = pass ar, ar = dm(i8, m1);");
                    arr.Add(Text + "_MAIN_LOOP: NOP;");
                    arr.Add("ar = dm(i4, m2);");
                    arr.Add("sstat = dm(i8, m1);");
                    arr.Add("mf = dm(i8, m1);");
                    arr.Add("ay0 = dm(i8, m1);");
                    // For RepCount 3, i2 rewinds 15 here and i4 rewinds 17 below.
                    arr.Add("modify(i2, -" + (5 * this.RepCount).ToString() + ");");
                    arr.Add("px2 = dm(i8, m1);");
                    arr.Add("modify(i4, -" + (SizeState32Mem - 1).ToString() + ");");
                    arr.Add("dm(i4, m3) = ar;");
                }

                // The list is rebuilt on every read, so it reflects the current RepCount,
                // BlockSize and Text.
                return arr;
            }
        }
	}
}
