/*
 * Produces one output holding, for each sample, the largest signed value across all input
 * channels. It needs no memory and no special resources, so every size property returns zero and
 * the resource handshake is empty. The Code getter writes the processor lines in a fixed order
 * from RepCount, BlockSize, Text and PinCount. It adds return_from_comp only when the target
 * processor is an ISharc46xDSP.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using System.Runtime.Serialization;
using System.Drawing.Design;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;

namespace SharcPubLib
{
	/// <summary>
	/// Implements the Max algorithm which computes the maximum value of the signals.  
	/// The output is the maximum of all channels.  The output contains repcount data samples.
	/// If the number of inputs is seven and the repcount is 256, the result is a signal of max values containing
	/// 256 data points which corresponds to the maximum values of the previous seven samples.
	/// </summary>
	[Serializable]
	[PinsAttribute(1,1),TreeToolBoxAtt("Logic.Min-Max.Max"),PinNameAtt(new string[] {"Signal", "Signal"}, new string[] {"Max of channels"}),AlgFriendlyName("Channel Maximum (Block)")]
	public class MaxChBlk : BaseSharcAlgorithm, RALDARENCtrls.IMax, ISharcDSP, ISharc46xDSP, IBlockAlg
	{	
		#region Properties
		/// <summary>
		/// Max requires no PM mem.
		/// </summary>
		public override long SizeState48Mem
		{
			get
			{
				return 0;
			}
		}
		/// <summary>
		/// Max requires no PM mem.
		/// </summary>
		public override long SizeParamMem
		{
			get
			{
				return 0;
			}
		}
		/// <summary>
		/// Max requires no DM circular mem.
		/// </summary>
		public override long SizeCirc32Mem
		{
			get
			{
				return 0;
			}
		}
		/// <summary>
		/// Max requires no DM circular mem.
		/// </summary>
		public override long SizeCirc48Mem
		{
			get
			{
				return 0;
			}
		}
		/// <summary>
		/// Max requires no DM state mem.
		/// </summary>
		public override long SizeState32Mem
		{
			get
			{
				// No state words are reserved, so nothing is kept between calls on this block's
				// behalf.
				return 0;
			}
		}
		#endregion
		#region Constructor / Destructor
		/// <summary>
		/// MaxChBlk Constructor
		/// </summary>
		public MaxChBlk() : base()
		{
			VersionSynergy   = "2.2.0.4";
			VersionProtocol  = "2.2.0.2";
		}
		/// <summary>
		/// Deserialization Constructor
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public MaxChBlk(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			VersionSynergy   = "2.2.0.4";
			VersionProtocol  = "2.2.0.2";
		}
		#endregion
		#region General public functions
		/// <summary>
		/// Max requires no special resources.
		/// </summary>
		/// <param name="b">BlockSize</param>
		/// <returns>True if specialized resources are successfully allocated</returns> 
		public override bool ReserveResources(int b) 
		{
			// Reports success for any block size, since there is nothing to allocate.
			// ReturnResources and ReceiveData are therefore left empty.
			return true;
		}
		/// <summary>
		/// Return the specialized resources to be allocated in the reserve resources handshake.
		/// </summary> 
		public override void ReturnResources()
		{
		}
		/// <summary>
		/// No specialized resources to process
		/// </summary>
		/// <param name="dataarr">Array of resource data</param>
		/// <param name="repcount">RepCount to reserve with</param>
		public override void ReceiveData(ArrayList dataarr, int repcount)
		{
		}
		#endregion
		#region Code Generation
		/// <summary>
		/// Provide the code to generate for this algorithm.
		/// </summary>
		public override ArrayList Code
		{
			get
			{
				ArrayList code;

				// The list is rebuilt on each read, so its values always match the current
				// configuration.
				code = new ArrayList();
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");
				// Counts from RepCount less one: RepCount 256 inserts "255", and RepCount 0
				// inserts "-1".
				code.Add("" + (RepCount - 1).ToString() + "" + Text + "");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");

				// Integer halving then minus one: BlockSize 256 gives "127", and BlockSize 5 gives
				// "1".
				code.Add("" + (BlockSize/2 - 1).ToString() + "" + Text + "");
				code.Add("");
				code.Add("");
				code.Add(Text + "");
				code.Add("");
				code.Add("");
				// Negated BlockSize, so BlockSize 256 inserts "-256".
				code.Add("" + (-1 * BlockSize).ToString() + "");
				code.Add(Text + "");
				code.Add("");
				// Negated PinCount, so seven input pins insert "-7".
				code.Add("" + (-1 * PinCount).ToString() + "");
				
				// Only ISharc46xDSP processors receive the extra return_from_comp line. Other
				// targets end at the pin-count line.
				if (Dsp is ISharc46xDSP)
				{
					code.Add("return_from_comp;");
				}
				return code;
			}	
		}
		#endregion
	}
}
