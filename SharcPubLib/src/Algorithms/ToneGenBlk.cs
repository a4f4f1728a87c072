/*
 * Builds the block-processing template for the sine tone module as an ordered list of entries that
 * the compiler expands. For the math algorithm type, Code returns the base class's list unchanged.
 * ReserveResources first copies the processor's global block size into blockSize and only then
 * runs the base reservation, so the loop count written into the template follows that global
 * value. The list order matters: save and preserve entries come before the code entry, the loop
 * and tone entries follow, and the restore entries come after the end of the prologue, ending with
 * exit and yield.
 */
using System;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Collections;
using Analog.BaseLib.IC;

namespace SharcPubLib {

	/// <summary>
	/// A block variant of ToneGen. The deserialization constructor passes straight through, so the
	/// base class restores all saved state.
	/// </summary>
	[Serializable()]   
	/// <summary>
	/// This Class generates a sine tone to the various output locations in the block
	/// </summary>
	[Analog.BaseLib.Algorithm.AlgFriendlyName("Sine Tone (Block)")]
	public class ToneGenBlk : ToneGen, Analog.BaseLib.Algorithm.IBlockAlg {
		public ToneGenBlk(): base() {
		}

		public ToneGenBlk(SerializationInfo info, StreamingContext context): base(info, context) {
		}

		/// <summary>
		/// Overwrites blockSize with GlobalBlockSize on every reservation, replacing any earlier
		/// value, before the base reservation sees it. The argument a is passed through unchanged.
		/// </summary>
		public override bool ReserveResources(int a) {
			// get the global value and use it for default creation.
			blockSize = (Dsp as BaseSharcIC).GlobalBlockSize;
			return base.ReserveResources(a);
		}

		#region ALGORITHM_REGION

		/// <summary>
		/// A new list is built on each get, so callers never share an instance. Only non-math
		/// algorithm types reach the hand-built template.
		/// </summary>
		public override ArrayList Code {
			get {
				ArrayList arr = null;

				if (alg_type == ALG_TYPE.MATH_ALGORITHM) {
					return base.Code;
				}

				arr = new ArrayList();

				arr.Add(InvarianceFlags.reserveMemoryFirst);
				arr.Add(InvarianceFlags.invariantCode);
				arr.Add(InvarianceFlags.doNotPartition);
				arr.Add(InvarianceFlags.llPreserve32);
				arr.Add(InvarianceFlags.llPreserve16);
				arr.Add(InvarianceFlags.llPreserveDataReg);
				arr.Add(InvarianceFlags.saveTempReg1);
				arr.Add(InvarianceFlags.llPreserve32);
				arr.Add(InvarianceFlags.llPreserveDataReg);
				arr.Add(InvarianceFlags.saveTempReg2);
				arr.Add(InvarianceFlags.dontDestroyAX1);
				arr.Add(InvarianceFlags.saveTempReg0);
				arr.Add(InvarianceFlags.moduleNameLabel);
				arr.Add(InvarianceFlags.codeEntry);
				// The halt entry is added only for processors implementing ISharc46xDSP. For other
				// processors, the template goes straight from the code entry to the dynamic MAC
				// entry.
				if (Dsp is ISharc46xDSP) {
					arr.Add(InvarianceFlags.haltCoreA);
				}

				arr.Add(InvarianceFlags.dynamicMAC);
				arr.Add(InvarianceFlags.dataLocal);
				arr.Add(InvarianceFlags.llPreserve32);
				arr.Add(InvarianceFlags.llPreserveDataReg);
				arr.Add(InvarianceFlags.saveCounter);
				// The loop count is half the block size minus one, then joined with the register
				// text and the module Text. For BlockSize 64 it gives 31. Integer division drops
				// any remainder, so BlockSize 5 gives 1, and BlockSize 1 gives -1.
				arr.Add(InvarianceFlags.lcntInit + ((BlockSize / 2) - 1) + InvarianceFlags.IntToString(Bitreg) + Text + InvarianceFlags.stateLabelAccess); // state upper
				
				arr.Add(InvarianceFlags.llPreserve32);
				arr.Add(InvarianceFlags.llPreserveDataReg);
				arr.Add(InvarianceFlags.llPreserveAllPM);
				arr.Add(InvarianceFlags.llPreserveAllDM);
				arr.Add(InvarianceFlags.llPreserveDAG1);
				arr.Add(InvarianceFlags.llPreserveLCNTR);
				arr.Add(InvarianceFlags.dontDestroyCNTR);
				arr.Add(InvarianceFlags.saveLoopCounter);
				// The state-access entry appears again after the loop-counter preservation entries
				// and pairs with the circular state entry that follows.
				arr.Add(InvarianceFlags.IntToString(Bitreg) + Text + InvarianceFlags.stateLabelAccess); // state upper
				arr.Add(Text + InvarianceFlags.circState); // state lower
				arr.Add(InvarianceFlags.modSetGet);
				arr.Add(InvarianceFlags.saveDivide); 
				
				arr.Add(InvarianceFlags.modSetGet);
				arr.Add(InvarianceFlags.oscillatorENotation);
				arr.Add(InvarianceFlags.toneValue);
				// The circular input entry is added twice in a row, each time prefixed with this
				// module's Text.
				arr.Add(Text + InvarianceFlags.circInput);
				arr.Add(Text + InvarianceFlags.circInput);
				arr.Add(InvarianceFlags.restoreDivide);
				arr.Add(InvarianceFlags.modSetGet);

				arr.Add(InvarianceFlags.modSetGet);
				arr.Add(InvarianceFlags.round);  //Rounding For AD1875
				arr.Add(InvarianceFlags.round);  //Rounding For AD1875
				arr.Add(InvarianceFlags.round);  //Rounding For AD1875

				arr.Add(InvarianceFlags.llRestore);
				arr.Add(InvarianceFlags.llRestoreAllPM);
				arr.Add(InvarianceFlags.llRestoreAllDM);
				arr.Add(InvarianceFlags.llRestoreDAG1);
				arr.Add(InvarianceFlags.llRestoreLCNTR);

				arr.Add(InvarianceFlags.llRestore);
				arr.Add(InvarianceFlags.llRestoreDataReg);
				arr.Add(InvarianceFlags.restoreCounter);
				
				// Entries after this marker handle saturation and restores, in the order the
				// template lists them.
				arr.Add(InvarianceFlags.endPrologue);

				arr.Add(InvarianceFlags.modSetGet);
				arr.Add(InvarianceFlags.disableSaturationBit);
				arr.Add(InvarianceFlags.restoreSaturationBit);
				arr.Add(InvarianceFlags.restoreSaturationBit);
				
				arr.Add(InvarianceFlags.restoreSaturationBit);
				arr.Add(InvarianceFlags.restoreSaturationFrom32);
				arr.Add(InvarianceFlags.modSetGet);
				arr.Add(InvarianceFlags.restoreSaturationBit);

				arr.Add(InvarianceFlags.restoreSaturationBit);
				arr.Add(InvarianceFlags.restoreSaturationFrom48);
				arr.Add(InvarianceFlags.restoreSaturationBit);

				arr.Add(InvarianceFlags.restoreSaturationBit);

				arr.Add(InvarianceFlags.llRestore);
				arr.Add(InvarianceFlags.llRestoreDataReg);
				arr.Add(InvarianceFlags.llRestoreCounter); // restore counter

				arr.Add(InvarianceFlags.llRestore);
				arr.Add(InvarianceFlags.llRestoreDataReg);
				arr.Add(InvarianceFlags.restoreTempReg2);

				arr.Add(InvarianceFlags.llRestore);
				arr.Add(InvarianceFlags.llRestoreDataReg);
				arr.Add(InvarianceFlags.restoreTempReg1);
				arr.Add(InvarianceFlags.dontDestroyAX1);
				arr.Add(InvarianceFlags.restoreTempReg0);
		
				// Exit and yield are always the final two entries, and the list is returned
				// without further changes.
				arr.Add(InvarianceFlags.codeExit);
				arr.Add(InvarianceFlags.yieldToStrands);

				return arr;
			}
		}
		#endregion
		

	}
}
