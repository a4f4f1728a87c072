/*
 * Keeps an N-by-M cross-mixer gain matrix in two places: a local copy in multipliers and a copy on
 * the DSP. ReceiveData takes a whole matrix in m-major order, transposes it into an n-major layout
 * and writes it in one package. ReceiveSingleChannel writes one gain at the matching offset. Both
 * then call CalculateTF, which for each output m weights each connected input response by a row m
 * gain, sums the results and pushes the sum to output pin m. The memory sizes and the Code listing
 * are both derived from NCount and MCount, which follow the repeater counts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Windows.Forms;
using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.ComplexN;
using Analog.BaseLib.IC;
using RALDARENCtrls;
using SharcPubLib;

// FriendlyName has no meaning but must be unique
namespace SharcPubLib {
	// Attributes: Pins, height of algorithm in 10's of pixels
	[Serializable, Pins(1,1), TreeToolBoxAtt("Mixers.Cross Mixer.N Ch.Clickless SW Slew"), AlgFriendlyName("N-Channel Cross Mixer with slew (Block)")]
	public class MxNSlewMxrAlgoBlk : MultiBaseSharcAlgorithm, INxMMixer16Alg, ISharcDSP, ISharc46xDSP, IBlockAlg {
		/// <summary>
		/// Local gains, outer key m and inner key n; CalculateTF reads row m for output m.
		/// </summary>
		private Dictionary<int, Dictionary<int, double>> multipliers;
		/// <summary>
		/// Summed response built by CalculateTF; it stays null when no input pin has a response.
		/// </summary>
		private ComplexArr data;


		public MxNSlewMxrAlgoBlk() {
			multipliers = new Dictionary<int, Dictionary<int, double>>();
		}
		/// <summary>
		/// multipliers starts empty here as well, so row 0 is absent until gains are received.
		/// </summary>
		public MxNSlewMxrAlgoBlk(SerializationInfo info, StreamingContext context) : base(info, context) {
			multipliers = new Dictionary<int, Dictionary<int, double>>();
		}

		#region Memory Allocations
		public override long SizeState32Mem { get { return 0; } }
		/// <summary>
		/// State and parameter memory hold one word per matrix entry, NCount * MCount; scratch
		/// holds NCount words in data memory and MCount in program memory.
		/// </summary>
		public override long SizeState48Mem { get { return NCount * MCount; } }
		public override long SizeCirc48Mem { get { return 0; } }
		public override long SizeCirc32Mem { get { return 0; } }
		public override long SizeParamMem { get { return NCount * MCount; } }
		public override long SizeScratchMem { get { return NCount; } }
		public override long SizeScratchMemPM { get { return MCount; } }
		#endregion
		#region Overridden Methods

		// Because the repeater expects dimensions swapped:
		// MxR Device multiplier coordinates: row = n, column = m
		// TF Library multiplier coordinates: row = m, column = n
		public override void ReceiveData(ArrayList arra, int repcount) {
			// Any exception in here, such as an element that is not a boxed double or a list
			// shorter than nMax * mMax, lands in the catch. The catch zeroes
			// multipliers[repcount][0] and throws, so CalculateTF is not reached.
			try {
				// Destructure variables into more intuitive names.
				int nMax = (int) RepeaterN.RepeatCount;
				// One more than the repeat count, matching MCount.
				int mMax = (int) (RepeaterM.RepeatCount + 1);

				// Store the received array for restoration.
				double[] arrStore = new double[mMax * nMax];

				// Create the float array package, assigning it input 
				// array, algorithm name and destination hw address.
				FloatArrayPackage value = new FloatArrayPackage(
					this, Dsp, Text + "DM", nMax * mMax);

				// index walks the incoming list in m-major order, so index = m * nMax + n.
				int index = 0;
				for(int m = 0; m < mMax; m++) {
					// Each entry moves to i = m + n * mMax. For example, with mMax 3 and nMax 2,
					// index 1 (m 0, n 1) goes to i 3 and index 2 (m 1, n 0) goes to i 1.
					for(int n	 = 0; n < nMax; n++, index++) {
						// Place the value into column-row format.
						int i = m + n * mMax;

						// Store the value into the placed location.
						arrStore[i] = (double) arra[index];

						// Update the local copy of the multipliers.
						if(multipliers.ContainsKey(m))
							multipliers[m][n] = (float) arrStore[i];
						else {
							// The gain is rounded to float precision before it is kept, so the
							// local copy can differ slightly from arrStore.
							multipliers[m] = new Dictionary<int, double>();
							multipliers[m][n] = (float) arrStore[i];
						}
					}
				}

				// Restore the array, now in column-row format, and
				// write it to the hw.
				value.DoubleValues = arrStore;
				// Mode 0 with address 0 sends the full array from the start; ReceiveSingleChannel
				// uses mode 1 with an offset instead.
				value.FriendlyName = "DM";
				value.mode = 0;
				value.address = 0;
				// Only the call with repcount 0 writes to the hardware; other calls just refresh
				// the local copy and the response.
				if(repcount == 0)
					Dsp.Write(value);
			} catch {
				// Update the local copy of the multipliers.
				if(multipliers.ContainsKey(repcount))
					multipliers[repcount][0] = 0;
				else {
					multipliers[repcount] = new Dictionary<int, double>();
					multipliers[repcount][0] = 0;
				}

				// Throw an exception.
				throw new ArgumentOutOfRangeException("", 
					"The user input is not a valid numerical value");
			}

			// Update the global multipliers.
			CalculateTF();
		}

		// Separate function to update an individual multiplier.
		// Used primarily by an algorithm's GUI.
		public void ReceiveSingleChannel(double gain, int n, int m) {
			// Failures here are swallowed and CalculateTF still runs. Because updateGain runs
			// after Dsp.Write, the local copy keeps its previous gain if the write throws.
			try {
				// The address m + n * mMax uses the same layout ReceiveData builds, so a single
				// update lands on the entry a full write would use.
				int mMax = MCount;

				// Create the float array package, assigning it input 
				// array, algorithm name and destination hw address.
				FloatPackage value = new FloatPackage(this, Dsp, "", 0, "DMg") {
					DoubleValue = gain,
					parameterName = Text + "DM[" + n + "][" + m + "]",
					mode = 1,
					address = (uint) (m + n * mMax)					// N-th value in memory
				};

				// Send it to the hw.
				Dsp.Write(value);

				// Update the local copy of the multipliers.
				updateGain(m, n, gain);
			} catch {
			}

			// Update the global multipliers.
			CalculateTF();
		}

		// Update the local copy of the multipliers.
		private void updateGain(int m, int n, double gain) {
			// Update the local copy of the multipliers.
			if(multipliers.ContainsKey(m))
				multipliers[m][n] = gain;
			else {
				// The row dictionary is created on first use of that m.
				multipliers[m] = new Dictionary<int, double>();
				multipliers[m][n] = gain;
			}
		}

		// Update the global multipliers.
		public override void CalculateTF() {
			// One pass per output m, weighting the inputs with row m of the gains.
			for(int m = 0; m < MCount; m++) {
			// Ends as the index of the m-th non-target pin, or 0 if there is none.
			int targetPin = 0;
			int targetNo = 0;
			int multiplierNo = 0;
			data = null;

			// Traverse all pins. For each InPin, ...
			for(int i = 0; i < PinCount; i++) {
				if(Pins[i].Direction == BasePin.PinDirection.Input) {
					// Inputs without a response are skipped and use up no multiplier.
					if(Pins[i].TFarr != null) {
						// Create the transfer function response.
						if(data == null)
							data = new ComplexArr(Pins[i].TFarr.WArr);
						if(Pins[i].TFarr != null && multipliers != null
							&& multipliers.ContainsKey(m) && multipliers[m].ContainsKey(multiplierNo)) {
							// Gains match connected inputs in pin order, starting at
							// multipliers[m][0]; for example, gains 0.5 and 2 give 0.5·TF1 +
							// 2·TF2. multiplierNo stops advancing at the first missing key, so
							// every later input adds nothing.
							data += multipliers[m][multiplierNo] * Pins[i].TFarr;
							multiplierNo++;
						}
					}
				} else if(targetNo++ == m)
					targetPin = i;
			}
			// With no connected responses, the output pin keeps its previous response and nothing
			// is sent on.
			if(data != null) {
				Pins[targetPin].TFarr = data;
				Pins[targetPin].SendToOpposedPin();
			}
			}
		}

		#endregion

		#region Helper Properties
		// Helper properties to get the N, M MxR counts
		// These don't access the hardware directly.
		public int NCount {
			get { return (int) RepeaterN.RepeatCount; }
		}

		/// <summary>
		/// One more than RepeaterM's repeat count, whereas NCount uses RepeaterN's count unchanged.
		/// </summary>
		public int MCount {
			get { return (int) (RepeaterM.RepeatCount + 1); }
		}

		#endregion

		#region Code
		public override ArrayList Code {
			get {
				ArrayList code = new ArrayList();
				// ib and ob number the B# buffers and O# outputs in pin order, apart from the PIN#
				// numbers.
				int ib = 0, ob = 0;

				code.Add(ALGOBLK);
				code.Add("InPins " + PinCount + ";");
				for(int i = 0; i < PinCount; i++)
					if(Pins[i].Direction == BasePin.PinDirection.Input) {
						code.Add(INPIN);
						code.Add(PINN + i + ";");
						code.Add(BLOCKSIZE);
						code.Add("B" + ib++ + ";");
					}
				for(int i = 0; i < PinCount; i++)
					if(Pins[i].Direction == BasePin.PinDirection.Output) {
						code.Add(PINN + i + ";");
						code.Add("O" + ob++ + ";");
					}
				code.Add("ExtFns " + 30 + " " + 40 + ";");// Ext functions

				// Passes MCount, BS, the gain table name and NCount to the DAC setup call.
				code.Add("CALL block" + Text + "SetDMDACs" + " (" + MCount + ", BS,"
					+ Text + "DMg, " + NCount + ");\t\t\t// Set Mixer's multiplier DAC sequence");
				code.Add("");
				// Half the block size is passed as the count.
				code.Add("CALL fixibufmult" + " (I0," + (BlockSize / 2) + ",I1,B0,B1,O0,O1);			// use intrinscs");
				// This is emitted as a comment block inside the listing, so it describes register
				// use without producing code.
				code.Add("/* DO .extblbuf\n"
						+ "{\n"
						+ "\t// register d\n"
						+ "\tm3 = B0;\t\t\t\t// m3 = 0\n"
						+ "\twritemr1 (r16);\n"
						+ "\twritemr0 (r16);\n"
						+ "\tNULL(pm);\n"
						+ "\n"
						+ "\t// CALL c function here\n"
						+ "\t// R0 = I0, R1 = I1\n"
						+ "\t// uint32_t cY; encoding\n"
						+ "\t// uint16_t i0; input buffer\n"
						+ "\t// unt16_t i1; input buffer\n"
						+ "\t// uint16_t o0; memory mapped register indicating completion\n"
						+ "\t/*\tmultipliers are loaded serially to the DAC \n"
						+ "\t/*\tof the resident sub system\n"
						+ "\t// block" + Text + "SetDMDACs(cY, i0, i1, o0);\n"
						+ "\t/* Process N channels on B0 and 1 channel on B1 \n"
						+ "\t * and loads values into O0, O1 respectively\n"
						+ "\t// fixibufmult(I0,BLOCKSIZE/2,I1,B0,B1,O0,O1);\n"
						+ "\n"
						+ "\t// register e\n"
						+ "\tr16 = readmr1;\n"
						+ "\tP0 = r16;\n"
						+ "\tr16 = readmr0;\n"
						+ "\tP1 = r16;\n"
						+ "\tNULL(pm);\n"
						+ "}\n"
						+ "*/");
				code.Add("");
				code.Add("CALL fixobuf_2par (I0," + (BlockSize / 2) + ",O0,B0);			// use memcpy");
				code.Add("");
				code.Add(RETSTR);

				return code;
			}
		}

		#endregion

	}
}
