/*
 * Builds the block-processing template for the seeded white noise module. ReceiveData is
 * overridden to do nothing, so data delivered through it is dropped for this variant. For the math
 * algorithm type, Code returns the base template. Otherwise it returns a short new list: two saved
 * temp registers, fractional mode, a loop over the full block with state access, and matching
 * restores before exit and yield.
 */
using System;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Collections;

namespace SharcPubLib {

	[Serializable()]   
	/// <summary>
	/// Summary description for WNoiseGenAlgBlk (Block).
	/// This Class generates White noise with seed option.
	/// </summary>
	[Analog.BaseLib.Algorithm.AlgFriendlyName("White Noise Generator (With Seed) -(Block)")]
	public class WNoiseGenAlgBlk : WNoiseGenAlg,Analog.BaseLib.Algorithm.IBlockAlg {
		public WNoiseGenAlgBlk(): base() {
		}

		public WNoiseGenAlgBlk(SerializationInfo info, StreamingContext context): base(info, context) {

		}

		/// <summary>
		/// Ignores both rarr and repcount and returns at once, bypassing the base handling.
		/// </summary>
		public override void ReceiveData(ArrayList rarr, int repcount){
			return ;
		}

		#region ALGORITHM_REGION

		public override ArrayList Code {
			get {
				ArrayList arr = null;
				if(alg_type == ALG_TYPE.MATH_ALGORITHM) {
					return base.Code;
				}

				arr = new ArrayList();

				arr.Add(InvarianceFlags.reserveMemoryFirst);
				arr.Add(InvarianceFlags.invariantCode);
				arr.Add(InvarianceFlags.doNotPartition);
				arr.Add(InvarianceFlags.llPreserve32);
				// Only TempReg1 and TempReg0 are saved, and the restore section brings back
				// exactly these two.
				arr.Add(InvarianceFlags.saveTempReg1);
				arr.Add(InvarianceFlags.saveTempReg0);
				arr.Add(InvarianceFlags.moduleNameLabel);
				arr.Add(InvarianceFlags.codeEntry);
				arr.Add(InvarianceFlags.fractMode);


				//Prologue
				// Execution
				arr.Add(InvarianceFlags.lcntInit + BlockSize + InvarianceFlags.IntToString(Bitreg) + Text + InvarianceFlags.stateLabelAccess); // state upper

				// Pairs with the state-access entry above. That entry's loop count is the full
				// BlockSize (64 for a 64-sample block), not half of it as in the tone and VCO
				// variants.
				arr.Add(Text + InvarianceFlags.circState); // state lower
				//Epilogue

				arr.Add(InvarianceFlags.IntToString(Bitreg) + Text + InvarianceFlags.stateLabelAccess); // state upper

				arr.Add(Text + InvarianceFlags.circState); // state lower

				//Code restores

				arr.Add(InvarianceFlags.llRestore);
				arr.Add(InvarianceFlags.llRestoreDataReg);
				arr.Add(InvarianceFlags.restoreTempReg1);
				arr.Add(InvarianceFlags.restoreTempReg0);
		
				arr.Add(InvarianceFlags.codeExit);
				arr.Add(InvarianceFlags.yieldToStrands);

				return arr;
			}
		}

		#endregion

	}
}
