/*
 * Declares the memory needs of the block-processing VCO module and builds its code template for
 * the compiler. The sizes are fixed: two 32-bit state words, sixteen parameter words, and no
 * 48-bit state or circular buffers. For the math algorithm type, Code returns the base template.
 * Otherwise it builds a new list whose shape depends on the pins: each input pin adds a block of
 * memory and index entries tied to its position, plus one extra memoryCirc0 entry in the prologue.
 * The list then runs through prologue, execution, epilogue and restores, ending with exit and
 * yield.
 */
using System;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Collections;
using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;

namespace SharcPubLib 
{
#region VCO(Block)
	/// <summary>
	/// Only the memory sizes and the code template differ from VCO. Both constructors pass straight
	/// through to the base class.
	/// </summary>
	[Serializable()]   
	[Analog.BaseLib.Algorithm.AlgFriendlyName("VCO Block")]
	public class VCOBlk : VCO,Analog.BaseLib.Algorithm.IBlockAlg 
	{
		/// <summary>
		/// Always two 32-bit state words, whatever the block size or pin count.
		/// </summary>
		public override long SizeState32Mem	{
			get	{
				return 2;
			}
		}

		public override long SizeState48Mem	{
			get	{
				return 0; 
			}
		}

		/// <summary>
		/// Always sixteen parameter words.
		/// </summary>
		public override long SizeParamMem {
			get	{
				return 16;
			}
		}

		/// <summary>
		/// No circular memory of either width is requested.
		/// </summary>
		public override long SizeCirc32Mem	{
			get	{
				return 0;
			}
		}

		public override long SizeCirc48Mem {
			get	{
				return 0;
			}
		}
		public VCOBlk() : base()
		{
			
		}

		public VCOBlk(SerializationInfo info, StreamingContext context): base(info, context)
		{

		}

		#region ALGORITHM_REGION
		public override ArrayList Code {
			get	{
				ArrayList arr = null;

				if(alg_type == ALG_TYPE.MATH_ALGORITHM){
					return base.Code;
				}

				arr = new ArrayList();
			
				//Code generation 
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
				// The halt entry is added only for processors implementing ISharc46xDSP.
				if (Dsp is ISharc46xDSP) {
					arr.Add(InvarianceFlags.haltCoreA);
				}

				//Pin Set initializations
				for(int cnt=0;cnt<PinCount;cnt++){
					// Pins are scanned by index from 0 to PinCount-1, and only input pins add
					// entries. The index cnt is combined with both preoll entries, so an input at
					// index 2 carries 2 in each.
					if((Pins[cnt] as BasePin).Direction==BasePin.PinDirection.Input){
						arr.Add(InvarianceFlags.moduleMemory);
						arr.Add(InvarianceFlags.llPreserve32);
						arr.Add(InvarianceFlags.dynamicMAC);
						arr.Add(InvarianceFlags.dataLocal);
						arr.Add(InvarianceFlags.memoryPtrPin);
						arr.Add(InvarianceFlags.memoryCirc0);
						arr.Add(InvarianceFlags.loadPreollIndex + cnt);
						arr.Add(InvarianceFlags.splitMemory);
						arr.Add(InvarianceFlags.ConvertBlockIndexesToImmediate);
						arr.Add(InvarianceFlags.memoryReadPin);
						arr.Add(InvarianceFlags.memoryCirc0);
						arr.Add(InvarianceFlags.preollIndex + cnt);
						arr.Add(InvarianceFlags.fractMode);
					}
				}

				//Prologue
				arr.Add(InvarianceFlags.dynamicMAC);
				arr.Add(InvarianceFlags.dataLocal);
				arr.Add(InvarianceFlags.llPreserve32);
				arr.Add(InvarianceFlags.llPreserveDataReg);
				arr.Add(InvarianceFlags.saveCounter);
				// Unlike the tone module, the loop count here is BlockSize/2 with nothing
				// subtracted, so BlockSize 64 gives 32 and BlockSize 5 gives 2.
				arr.Add(InvarianceFlags.lcntInit + (BlockSize/2) + InvarianceFlags.IntToString(Bitreg) + Text + InvarianceFlags.stateLabelAccess); // state upper

				// Uses the same input filter as the first loop, so both loops count the same
				// inputs. Two input pins add two memoryCirc0 entries here.
				for(int cnt=0;cnt<PinCount;cnt++){
					if((Pins[cnt] as BasePin).Direction==BasePin.PinDirection.Input)
						arr.Add(InvarianceFlags.memoryCirc0);
				}

				arr.Add(InvarianceFlags.moduleMemory);
				arr.Add(InvarianceFlags.dynamicMAC);
				arr.Add(InvarianceFlags.llPreserve48);
				// The state and output entries are prefixed with the module Text, which ties them
				// to this instance's labels.
				arr.Add(Text + InvarianceFlags.circStateMem); // state lower
				arr.Add(InvarianceFlags.restoreCircMem0); // state address
				arr.Add(Text + InvarianceFlags.circOutputMem0); // output address

				//Execution
				arr.Add(InvarianceFlags.memoryCirc0); // state address
				arr.Add(Text + InvarianceFlags.circOutputMem); // output address
				arr.Add(InvarianceFlags.llPreserve48);
				arr.Add(InvarianceFlags.moduleMemory);

				//Epilogue
				arr.Add(InvarianceFlags.llPreserveMostPM);
				arr.Add(InvarianceFlags.llPreserveMostDM);
				arr.Add(InvarianceFlags.llPreserveDAG1);
				arr.Add(InvarianceFlags.llPreserveLCNTR);
				arr.Add(InvarianceFlags.dontDestroyCNTR);

				arr.Add(InvarianceFlags.IntToString(Bitreg) + Text + InvarianceFlags.stateLabelAccess); // state upper
				arr.Add(Text + InvarianceFlags.circState); // state lower
				arr.Add(InvarianceFlags.modSetGet);

				//Code restores
				arr.Add(InvarianceFlags.modSetGet);
				arr.Add(InvarianceFlags.memoryConfig1);
				arr.Add(InvarianceFlags.restoreSRegister);
				
				arr.Add(InvarianceFlags.llRestore);
				arr.Add(InvarianceFlags.llRestoreMostPM);
				arr.Add(InvarianceFlags.llRestoreMostDM);
				arr.Add(InvarianceFlags.llRestoreDAG1);
				arr.Add(InvarianceFlags.llRestoreLCNTR);

				arr.Add(InvarianceFlags.llRestore);
				arr.Add(InvarianceFlags.llRestoreDataReg);
				arr.Add(InvarianceFlags.restoreCounter);

				arr.Add(InvarianceFlags.llRestore);
				arr.Add(InvarianceFlags.llRestoreDataReg);
				arr.Add(InvarianceFlags.restoreTempReg2);

				arr.Add(InvarianceFlags.llRestore);
				arr.Add(InvarianceFlags.llRestoreDataReg);
				arr.Add(InvarianceFlags.restoreTempReg1);
				arr.Add(InvarianceFlags.dontDestroyAX1);
				arr.Add(InvarianceFlags.restoreTempReg0);
				
				// Exit and yield are always the final two entries.
				arr.Add(InvarianceFlags.codeExit);
				arr.Add(InvarianceFlags.yieldToStrands);

				return arr;
			}
		}
		#endregion
	}
#endregion VCO (Block)
}
