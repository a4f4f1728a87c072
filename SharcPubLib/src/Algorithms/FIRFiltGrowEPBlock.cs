/*
 * Handles a growable, multi-channel extended-precision FIR block that shares one coefficient table
 * across RepCount channels. State memory scales with RepCount, while parameter memory and
 * ReceiveData match the single-channel block. CalculateTF treats pins as pairs, input at 2*cnt and
 * output at 2*cnt+1. It filters each connected input's response through the same taps and pushes
 * the result to the opposed pin. Code emits the assembly with RepCount and PinCount written in as
 * literals, and then unlocks parameters.
 */
using System;
using System.Collections;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;

namespace SharcPubLib {
	[Serializable]
	[global::Analog.BaseLib.Algorithm.TreeToolBoxAtt("FIR.Extended Precision.Growable")]
	[global::Analog.BaseLib.Algorithm.AlgFriendlyName("FIR Filter - Extended Precision Growable (Block)")]
	public class FIRFiltGrowEPBlock : FIRFiltExtPrec, Analog.BaseLib.Algorithm.IBlockAlg {
		public FIRFiltGrowEPBlock() {

		}

		public FIRFiltGrowEPBlock(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context)
			: base(info, context) {
		}

		/// <summary>
		/// Each channel gets the padded table plus 4 words, with 1 more word for the whole block:
		/// TableSize 8 with RepCount 3 gives 12*3+1 = 37, and TableSize 9 gives 14*3+1 = 43.
		/// </summary>
		public override long SizeState32Mem {
			get {
				if (TableSize % 2 == 0)
					return (TableSize + 4) * RepCount + 1;
				else
					return (TableSize + 5) * RepCount + 1;
			}
		}

		public override long SizeSIMDCirc32Mem {
			get { return 0; }
		}

		public override long SizeCirc48Mem {
			get { return 0; }
		}

		/// <summary>
		/// This size does not depend on RepCount, because only one table is written however many
		/// channels exist.
		/// </summary>
		public override long SizeParamMem {
			get {
				if (TableSize % 2 == 0)
					return TableSize + 1;
				else
					return TableSize + 2;
			}
		}

		/// <summary>
		/// Same loading as the single-channel block. repcount is ignored and the table is written
		/// once.
		/// </summary>
		public override void ReceiveData(global::System.Collections.ArrayList rarr, int repcount) {
			try {
				if (!ParamLocked) {
					TFcoeffvalues = new double[TableSize];

					for (int i = 0; i < TableSize; i++) {
						TFcoeffvalues[i] = (double)(rarr[i + 1]);		//first value is size
					}

					FixInt32Package sizepack =
						new FixInt32Package(this, Dsp, "Table Size", 32, 0, -1, "Table Size");
					sizepack.DoubleValue = TableSize;
					sizepack.mode = 1;
					sizepack.address = 0;
					Dsp.Write(sizepack);

					packarr = new FloatArrayPackage(this, Dsp, Text + "_TF", TableSize);
					packarr.mode = 1;
					packarr.FriendlyName = "_TF";
					packarr.address = 1;
					packarr.DoubleValues = TFcoeffvalues;
					Dsp.Write(packarr);

					InitialSize = TableSize;
					CalculateTF();
				}
			}
			catch {
				throw new ArgumentOutOfRangeException("", "Invalid Data");
			}

		}

		/// <summary>
		/// Nothing is computed until TFcoeffvalues holds TableSize values, which ReceiveData
		/// provides. Channels whose input pin has no TFarr are skipped, and their output pins keep
		/// their previous response.
		/// </summary>
		public override void CalculateTF() {
			if (TFcoeffvalues == null || TFcoeffvalues.Length < this.TableSize) return;
			for (int cnt = 0; cnt < RepCount; cnt++) {
				if (((BasePin)Pins[2 * cnt]).TFarr != null) {
					data = new global::Analog.ComplexN.ComplexArr(((BasePin)Pins[2 * cnt]).TFarr.WArr);
					// input_states holds one ComplexArr per tap, built from the frequency grid of
					// the first channel that reaches this point, with -n as the second argument.
					// It is reused by later channels and calls until TableSize changes.
					if (input_states == null) {
						input_states = new global::Analog.ComplexN.ComplexArr[this.TableSize];
						for (int n = 0; n < TableSize; n++)
							input_states[n] = new global::Analog.ComplexN.ComplexArr(data.WArr, -1 * n);
					}
					// A table resize since the last build leaves input_states at the wrong length,
					// so it is rebuilt to match the new TableSize.
					if (input_states.Length != this.TableSize) {
						input_states = new global::Analog.ComplexN.ComplexArr[this.TableSize];
						for (int n = 0; n < TableSize; n++)
							input_states[n] = new global::Analog.ComplexN.ComplexArr(data.WArr, -1 * n);
					}
					data += ((BasePin)Pins[2 * cnt]).TFarr;
					result = new global::Analog.ComplexN.ComplexArr(data.WArr);

					// Weighted sum over taps. With TableSize 3 this adds s0*c0 + s1*c1 + s2*c2 to
					// result.
					for (int n = 0; n < this.TableSize; n++) {
						result += input_states[n] * TFcoeffvalues[n];
					}
					((BasePin)Pins[2 * cnt + 1]).TFarr = data * result;

					((BasePin)Pins[2 * cnt + 1]).SendToOpposedPin();
				}
			}
		}

		public override global::System.Collections.ArrayList Code {
			get {
				ArrayList arr = new ArrayList();
				arr.Add(".section/pm seg_pmco;.align 2;");
				arr.Add(".extern FIR_init, FIR_put_param;");
				arr.Add(".extern FIR_double_single, FIR_get_filt_pointer;");
				arr.Add(".var _BlockSize;");
				arr.Add(".var _NoBlocks;");
				arr.Add(".var _InPtr;");
				arr.Add(".var _IndexOut;");
				arr.Add(".var _TFuArr;");
				arr.Add(".var _Mc1;");
				arr.Add(".var _Mc2;");
				arr.Add(".var _Flag;");
				arr.Add(".init _Flag: 0x400;");
				// RepCount is written in as a literal: RepCount 4 emits "ay1 = 4;".
				arr.Add("ay1 = " + RepCount + "; dm(_" + Text + "_NoBlocks) = ay1;	//Number of faked states copies");
				arr.Add(".section/pm seg_pmco;");
				arr.Add("	NOP;");
				arr.Add(".extern FIR_init;");
				arr.Add(".extern FIR_put_param;");
				arr.Add("	NOP;");
				arr.Add(".extern FIR_double_single;");
				arr.Add(".extern b_TF;");
				arr.Add(".extern FIR_clear_state;");
				arr.Add(".extern FIR_set_state_left_to_right;");
				arr.Add(".align 2;");
				arr.Add("ay0 = b_state;");
				arr.Add("dm(_BlockSize) = ay0;");
				arr.Add("M5 = 0;");
				arr.Add("ay1 = b_TF;");		//first address
				arr.Add("dm(_TFuArr) = ay1;");
				arr.Add("ay1 = 1024; //flag not computed before");
				arr.Add("dm(_Flag) = ay1;");
				arr.Add("call FIR_init;");
				// Integer division, so an odd BlockSize loses its remainder: 65 emits 32.
				arr.Add("ay1 = " + (BlockSize / 2) + "; dm(_" + Text + "_NoBlocks) = ay1;");
				arr.Add("DM(place_filtpointer) = I4;");
				arr.Add("call FIR_clear_state;");
				arr.Add("call FIR_put_param;");
				arr.Add("I4 = DM(place_statepointer);");
				arr.Add("I4 = DM(place_filtpointer);");
				arr.Add("rts (db);");

				arr.Add(Text + "_param_compute:");
				arr.Add("rts;");

				arr.Add(Text + "_run_alg:");
				arr.Add("bit clr MODE2 SSF | BR00;");
				arr.Add(Text + "_run_alg_a:");
				arr.Add("I4 = DM(place_filtpointer);");	//sequencer
				arr.Add("call FIR_execute_vector_block_eep;");
				arr.Add("RTS (DB);");
				arr.Add("DO execz UNTIL CE;");
				arr.Add("	F1 = DM(I6,M5);");
				arr.Add("	F2 = DM(I4,M6);");
				arr.Add("execz:	DM(I5,M7) = F4, F4 = F0 + F1;");
				arr.Add("FIR_clear_state.end: NOP;");
				arr.Add("FIR_exec_M.end: nop;");
				arr.Add("F1 = F5 + F2;");
				arr.Add("F0 = F1 + F9;");
				arr.Add("	DM(I6,M6) = F0, 		F6 = pass F0;");
				arr.Add("CNTR = pm(I0,M7);");
				// PinCount is written in negated: 4 pins emit "M5 = -4;".
				arr.Add("M5 = " + (-1 * PinCount) + ";");
				arr.Add("RTS; NOP;");
				
				// Reading Code unlocks parameters and clears InitialSize, just as in the
				// single-channel block.
				this.ParamLocked = false;
				this.ASMGenerated = true;
				InitialSize = 0;

				return arr;
			}
		}
	}
}
