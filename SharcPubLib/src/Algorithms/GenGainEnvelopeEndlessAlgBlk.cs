/*
 * Loads an endlessly repeating gain envelope into DSP program memory and builds the assembly text
 * that applies it across a block. ReceiveData builds four packages laid out as the segment count,
 * the start gain, N-1 sample timings and N-1 gains, and writes them only when repcount is zero.
 * ReceiveSingleChime rewrites just the start gain and gains, or just the timings, at the same
 * fixed addresses. The size properties report what this layout and the generated loops occupy, and
 * Code emits per-pin instructions whose loop counts and register names come from BlockSize and
 * RepCount.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;
namespace SharcPubLib

{
	[Serializable]
	[AlgFriendlyName("Gain Envelope Endless (Block)")]
	public class GenGainEnvelopeEndlessAlgBlk : GenGainEnvelopeEndlessAlg, IBlockAlg
	{
		/// <summary>
		/// Holds the segment-count package from the latest ReceiveData call; a new package replaces
		/// it on every call.
		/// </summary>
		FixInt32Package pack;

		public override long SizeState32Mem
		{
			get
			{
				// Fixed count of 32-bit state words, the same for any block size or number of gain
				// points.
				return 3;
			}
		}

		public override long SizeParamMem
		{
			get
			{
                // Count word plus start gain plus two arrays of N-1 entries; with N=5 this is
                // 2+4*2=10 words, addresses 0 to 9.
                return 2 + (NumberOfGainPoints - 1) * 2;
			}
		}

		public override long SizeScratchMemPM
		{
			get
			{
				// With BlockSize 64 and RepCount 1 this is 64+2+1=67 words; RepCount 3 gives 71.
				return BlockSize + RepCount * 2 + 1;
			}
		}

		public GenGainEnvelopeEndlessAlgBlk()
		{
		}

		/// <summary>
		/// Serialization constructor; all restored state comes from the base class.
		/// </summary>
		public GenGainEnvelopeEndlessAlgBlk(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>
		/// No resources are claimed, so this always reports success and ReturnResources has nothing
		/// to release.
		/// </summary>
		public override bool ReserveResources(int b)
		{
			return true;
		}

		public override void ReturnResources()
		{
		}
        /// <summary>
        /// Calculate the gain coefficients and send to the DSP
        /// </summary>
        /// <param name="rarr">The gain sample array, the gain array and the start gain</param>
        /// <param name="repcount">The packages are written to the DSP only when this is 0</param>
        public override void ReceiveData(ArrayList rarr, int repcount)
		{
			// Any exception in this block, whether a bad cast, an array too short for Array.Copy
			// or a failing write, is rethrown as ArgumentOutOfRangeException with the gain-array
			// message, and the original exception type is lost.
			try
			{
				pack = new FixInt32Package(this, Dsp, Text + "_nsamples", 32, 0, -1, "number of gain point samples");
				// Stores the number of envelope segments, one less than the points; 5 points store
				// 4 at address 0.
				pack.DoubleValue = NumberOfGainPoints - 1;
				pack.mode = 1;
				pack.address = 0;
				// The package is built and assigned on every call; only the write is skipped when
				// repcount is nonzero.
				if (repcount==0) Dsp.Write(pack);

				Startgain = new FloatPackage(this, Dsp, Text + "_startgain", -1, "Initial gain");
				Startgain.DoubleValue = (double)rarr[2];
				Startgain.mode = 1;
				Startgain.address = 1;
				if (repcount==0) Dsp.Write(Startgain);

				double[] tempsamples = (double[])rarr[0];
				double[] setsamples = new double[NumberOfGainPoints - 1];
				// Only the first N-1 entries are copied, so longer arrays are cut short and
				// shorter ones make Array.Copy throw.
				Array.Copy(tempsamples, setsamples, NumberOfGainPoints - 1);
				gainpacksamples = new FixInt32ArrayPackage(this, Dsp, Text + "_gainpacksamples", 32, 0, NumberOfGainPoints - 1);
				gainpacksamples.FriendlyName = "Gain envelope sample array";
				gainpacksamples.DoubleValues = setsamples;
				gainpacksamples.mode = 1;
				gainpacksamples.address = 2;
				if (repcount==0) Dsp.Write(gainpacksamples);

				double[] tempgains = (double[])rarr[1];
				double[] setgains = new double[NumberOfGainPoints - 1];
				Array.Copy(tempgains, setgains, NumberOfGainPoints - 1);
				packgain = new FloatArrayPackage(this, Dsp, Text + "_packgain", NumberOfGainPoints - 1);
				packgain.FriendlyName = "Gain envelope gain array";
				packgain.DoubleValues = setgains;
				packgain.mode = 1;
				// Gains start right after the timings at 2+(N-1); with N=5 the timings fill 2 to 5
				// and the gains fill 6 to 9.
				packgain.address = (uint)(NumberOfGainPoints - 1 + 2);
				if (repcount==0) Dsp.Write(packgain);

			}
			catch
			{
				throw new ArgumentOutOfRangeException("", "gain must be an array of double");
			}
		}

        /// <summary>
        /// Writes at once, with no repcount check and no try/catch, so exceptions reach the caller
        /// unchanged. The item order differs from ReceiveData: arr[0] is gains, arr[1] the start
        /// gain and arr[2] the timings.
        /// </summary>
        public override void ReceiveSingleChime(ArrayList arr, string command)
        {
            // Start gain and gains are always rewritten together, at the same addresses
            // ReceiveData uses.
            if (command.StartsWith("StartGain"))
            {
                Startgain = new FloatPackage(this, Dsp, Text + "_startgain", -1, "Initial gain");
                Startgain.DoubleValue = (double)arr[1];
                Startgain.mode = 1;
                Startgain.address = 1;
                Dsp.Write(Startgain);

                // A non-array item becomes null through as, and Array.Copy then throws
                // ArgumentNullException.
                double[] tempgains = arr[0] as double[];
                double[] setgains = new double[NumberOfGainPoints - 1];
                Array.Copy(tempgains, setgains, NumberOfGainPoints - 1);
                packgain = new FloatArrayPackage(this, Dsp, Text + "_packgain", NumberOfGainPoints - 1);
                packgain.FriendlyName = "Gain envelope gain array";
                packgain.DoubleValues = setgains;
                packgain.mode = 1;
                packgain.address = (uint)(NumberOfGainPoints - 1 + 2);
                Dsp.Write(packgain);
            }
            // Commands are matched by prefix; one starting with neither prefix writes nothing.
            if (command.StartsWith("SampleTimings"))
            {
                double[] tempsamples = arr[2] as double[];
                double[] setsamples = new double[NumberOfGainPoints - 1];
                Array.Copy(tempsamples, setsamples, NumberOfGainPoints - 1);
                gainpacksamples = new FixInt32ArrayPackage(this, Dsp, Text + "_gainpacksamples", 32, 0, NumberOfGainPoints - 1);
                gainpacksamples.FriendlyName = "Gain envelope sample array";
                gainpacksamples.DoubleValues = setsamples;
                gainpacksamples.mode = 1;
                gainpacksamples.address = 2;
                Dsp.Write(gainpacksamples);
            }
        }


		public override ArrayList Code
		{
			get
			{
				ArrayList arr = new ArrayList();
				// Code is appended once for each complex input pin, so with no such pin the list
				// stays empty.
				for (int i = 0; i < PinCount; i++)
				{
					if ((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input && (Pins[i] as BasePin).Data == BasePin.PinData.Complex)
					{
						arr.Add("B1");
						arr.Add("=ar");
						arr.Add("DM(_pcur_B1)");
						arr.Add("DM(");
						arr.Add("_gainpackidx_B1)");
						arr.Add("=pm(_packgain_B1 +");
						arr.Add("_gainpackidx_B1)");

						// RepCount 1 takes the single-loop form over BlockSize samples; any other
						// value takes the nested-loop form.
						if (RepCount == 1)
						{
							arr.Add("0),");
							arr.Add("PM(_gainpacksampleidx_B1 +");
							arr.Add("_gainpackidx_B1)");
							arr.Add("f16 = DM(i0, m1), r7 = pm(i8, m9);");
							arr.Add("ar = f16 * se,");
							arr.Add("ast = PM(i12, m13);");
							// Labels carry the Text prefix; with Text "Gain1" and BlockSize 64
							// this emits "CNTR = 64, DO Gain1_GAINLOOP UNTIL;".
							arr.Add("CNTR = " + BlockSize + ", DO " + Text + "_GAINLOOP UNTIL;");

							arr.Add("SE = 0;");
							arr.Add("SR = LSHIFT se (LO);");
							arr.Add("SI = pm(i8, m9);");
							arr.Add("SR = LSHIFT se BY 1 (LO);");
							arr.Add("SR = ASHIFT SR1 BY 6 (LO);");
							arr.Add("SR = LSHIFT SR1 BY 3 (LO);");
							arr.Add("SR = ASHIFT SR0 BY -20 (HI);");
							arr.Add("SR = LSHIFT SR0 BY 1 (LO);");
							arr.Add("se = exp SR1 (hi);");
							arr.Add("SR = LSHIFT SR0 BY 1 (LO);");
							arr.Add("SR = SR OR LSHIFT SR1 BY -15 (LO);");
							arr.Add("SR = SR OR DM(7);");
							arr.Add("SR = ASHIFT SR0 BY -20 (HI);");
							arr.Add("ar = SR0;");
							arr.Add("f7 = PM(i8, m9), f16 = PM(i15, m15);");

							arr.Add("gainpackidx_B1 = gainpackidx_B1 + gainpackidx_B1;");
							arr.Add("pm(0x4000 + i15, m2) = ar;");
							arr.Add(Text + "_GAINLOOP:	DM(i1, m1) = f16, se = ASR 20;");
							arr.Add("f12 = f4 - f3;");
							arr.Add("f11 = f12,");
							arr.Add("f15 = f7 * f12, f7 = PM(i8, m9);");
							arr.Add("DM (i2, m2) = f16, pm(i8, m9) = f7;");
						}
						else
						{
							// The modifier name is built from RepCount; RepCount 3 gives "m7" here
							// and "m-6" on the second read below.
							arr.Add("f16 = pm(i15, m" + (RepCount * 2 + 1) + ");");
							arr.Add("PM(_gainpacksampleidx_B1 + _gainpackidx_B1) = i9;");
							arr.Add("f16 = pm(i15, m" + (-(RepCount * 2)) + ");");
							arr.Add("CNTR = " + BlockSize + ", DO " + Text + "_BLOCKLOOP UNTIL;");

							arr.Add("SE = 0;");
							arr.Add("SR = LSHIFT se (LO);");
							arr.Add("SI = pm(i8, m9);");
							arr.Add("SR = LSHIFT se BY 1 (LO);");
							arr.Add("SR = ASHIFT SR1 BY 6 (LO);");
							arr.Add("SR = LSHIFT SR1 BY 3 (LO);");
							arr.Add("SR = ASHIFT SR0 BY -20 (HI);");
							arr.Add("SR = LSHIFT SR0 BY 1 (LO);");
							arr.Add("se = exp SR1 (hi);");
							arr.Add("SR = LSHIFT SR0 BY 1 (LO);");
							arr.Add("SR = SR OR LSHIFT SR1 BY -15 (LO);");
							arr.Add("SR = SR OR DM(7);");
							arr.Add("SR = ASHIFT SR0 BY -20 (HI);");
							arr.Add("ar = SR0;");
							arr.Add("f7 = PM(i8, m9), f16 = PM(i15, m15);");

							arr.Add("f12=f16-f0;");
							arr.Add(Text + "_BLOCKLOOP:	f0 = f16,");
							// The index register name is built from the negated BlockSize, so
							// BlockSize 64 gives "i-64".
							arr.Add("f3 = PM(i" + (-BlockSize) + ", m0);");
							// The outer loop runs RepCount times around an inner loop of
							// BlockSize/2 iterations; integer division maps both 64 and 65 to 32.
							arr.Add("CNTR = " + RepCount + ", DO " + Text + "_REPLOOP UNTIL;");

							arr.Add("0),");
							arr.Add("f15 = f7 * f12, f14 = PM(i9,m9);");
							arr.Add("f4 = f0 + f15;");
							arr.Add("f16 = DM(i0, m1), r7 = pm(i8, m9);");
							arr.Add("f15 = f7 * f12, f14 = PM(i9,m9);");
							arr.Add("ast = PM(i12, m13);");
							arr.Add("f11 = f4 - f3,");
							arr.Add("CNTR = " + (BlockSize / 2) + ", DO " + Text + "_GAINLOOP UNTIL;");

							arr.Add("f4 = f4 + f15, f16 = DM(i0, m1);");
							arr.Add("se = 0;");
							arr.Add("f7 = PM(i8, m9);");
							arr.Add(Text + "_GAINLOOP:	f3 = f3 * se, f16 = DM(i0, m1), se = ASR 20;");
							arr.Add(Text + "_REPLOOP:	nop;");
							arr.Add("f12 = f4 - f3;");
							arr.Add("f11 = f12,");
							arr.Add("f15 = f7 * f12, f7 = PM(i8, m9);");
							// The modifier here is -(2*RepCount+1), so RepCount 3 gives "m-7".
							arr.Add("f16 = pm(i15, m" + (-(2 * RepCount + 1)) + ");");
							arr.Add("DM (i2, m2) = f16, pm(i8, m9) = f7;");
						}
					}
				}
				// The fragments are returned in the order they were emitted.
				return arr;
			}
		}
	}
}
