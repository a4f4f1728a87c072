/*
 * Sizes, loads and generates code for a single-channel extended-precision FIR block. The
 * memory-size properties are derived from the coefficient count. ReceiveData only acts while
 * parameters are unlocked: it fills TFcoeffvalues, writes the size word and the coefficient table
 * to the chip, then recomputes the simulated response. Reading Code emits the assembly, unlocks
 * parameters again and sets InitialSize back to zero, so a later ReceiveData reloads the table.
 */
using System;
using System.Collections;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;

namespace SharcPubLib {
	[Serializable]
	[global::Analog.BaseLib.Algorithm.AlgFriendlyName("FIR Filter - Extended Precision (Block)")]
	[global::Analog.BaseLib.Algorithm.TreeToolBoxAtt("FIR.Extended Precision.1 Ch")]
	public class FIRFiltEPBlock : FIRFiltExtPrec, Analog.BaseLib.Algorithm.IBlockAlg {
		public FIRFiltEPBlock() {

		}

		public FIRFiltEPBlock(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context)
			: base(info, context) {
		}

		/// <summary>
		/// An odd count is rounded up to even, then 5 words are added, so the result is always odd:
		/// TableSize 8 gives 13 and 9 gives 15.
		/// </summary>
		public override long SizeState32Mem {
			get {
				if (TableSize % 2 == 0)
					return TableSize + 5;
				else
					return TableSize + 6;
			}
		}

		public override long SizeSIMDCirc32Mem {
			get { return 0; }
		}

		public override long SizeCirc48Mem {
			get { return 0; }
		}

		/// <summary>
		/// One word for the size plus the coefficients, padded to an even count: 8 gives 9, and 9
		/// gives 11 (size, 9 coefficients and 1 pad word).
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
		/// repcount is not used. Each call allocates a new coefficient array, so its length always
		/// matches the current TableSize.
		/// </summary>
		public override void ReceiveData(global::System.Collections.ArrayList rarr, int repcount) {
			try {
				if (!ParamLocked) {
					TFcoeffvalues = new double[TableSize];

					for (int i = 0; i < TableSize; i++) {
						// Every element must be a boxed double and rarr must hold at least
						// TableSize + 1 items. Otherwise the cast or the index throws and the
						// catch below reports it.
						TFcoeffvalues[i] = (double)(rarr[i + 1]);		//first value is size
					}

					// The size word sits at address 0 so the coefficients can start at address 1,
					// which is the extra word counted in SizeParamMem.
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

		public override global::System.Collections.ArrayList Code {
			get {
				ArrayList arr = new ArrayList();
				arr.Add(".section/pm seg_pmco;");
				arr.Add(".extern b_state;");
				arr.Add(".extern FIR_init;");
				arr.Add(".extern FIR_put_param;");
				arr.Add(".extern FIR_execute;");
				arr.Add(".extern FIR_double_single;");
				arr.Add(".extern FIR_execute_vector_block_eep;");
				arr.Add(".var _BlockSize;");
				arr.Add(".var _NoBlocks;");
				arr.Add(".var _InPtr;");
				arr.Add(".var _IndexOut;");
				arr.Add(".var _TFuArr;");
				arr.Add(".var _Mc1;");
				arr.Add(".var _Mc2;");
				arr.Add(".var _Flag;");
				arr.Add(".extern b_TF;");
				arr.Add(".extern FIR_clear_state;");
				arr.Add(".extern FIR_set_state_left_to_right;");
				arr.Add(".align 2;");
				arr.Add("ay0 = b_state;");
				arr.Add("dm(_BlockSize) = ay0;");
				arr.Add("nop; nop; nop;");
				arr.Add("ay1 = b_TF;");		//first address
				arr.Add("dm(_TFuArr) = ay1;");
				arr.Add("ay1 = 1024; //flag not computed before");
				arr.Add("dm(_Flag) = ay1;");
				arr.Add("call FIR_init;");
				// Integer division: BlockSize 64 and 65 both emit 32.
				arr.Add("ay1 = " + (BlockSize / 2) + "; dm(_" + Text + "_NoBlocks) = ay1;");
				arr.Add("DM(place_filtpointer) = I4;");
				arr.Add("call FIR_clear_state;");
				arr.Add("call FIR_put_param;");
				arr.Add("I4 = DM(place_statepointer);");
				arr.Add("I4 = DM(place_filtpointer);");
				arr.Add("rts (db);");

				// Labels carry the block's Text as a prefix, so they differ between blocks only as
				// far as Text does.
				arr.Add(Text + "_param_compute:");
				arr.Add("rts;");
				
				arr.Add(Text + "_run_alg:");
				arr.Add("I4 = DM(place_filtpointer);"); //sequencer
				arr.Add("call FIR_execute_vector_block_eep;");
				arr.Add("RTS (DB);");
				arr.Add("nop;");
				arr.Add("FIR_execute_vector_block_eep.end: NOP;");
				arr.Add("nop; nop; nop;");
				arr.Add("FIR_set_state_left_to_right.end: NOP;");
				arr.Add("FIR_clear_state.end: NOP;");
				arr.Add("FIR_exec_M.end: nop;");
				arr.Add("I0 = DM(I4,0);");
				arr.Add("nop; nop;");
				arr.Add("rts (db); nop; nop; nop;");
				
				// Reading Code changes state: parameters unlock, ASMGenerated is set and
				// InitialSize drops to zero.
				this.ParamLocked = false;
				this.ASMGenerated = true;
				InitialSize = 0;

				return arr;
			}
		}
	}
}
