/*
 * Produces one output holding, for each sample, the largest magnitude across all input channels.
 * It uses no memory of any kind and no special resources: the memory-size properties all return
 * zero, and the resource handshake methods do nothing. Only the Code getter depends on
 * configuration. It assembles processor lines in a fixed order, splicing in RepCount, BlockSize,
 * Text and PinCount, and adds a closing line for ISharc46xDSP targets.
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
	/// AbsMaxChBlk outputs the maximum value for all the successive samples on all channels.  The number
	/// of outputs per pin is equal to the RepCount.  As an example if the input data was eight data samples
	/// on eight different signals, the output of AbsMaxChBlk would be one signal of eight samples each sample
	/// containing the absolute max of the eight samples in the previous frame.
	/// </summary>
	[Serializable]
	[TreeToolBoxAtt("Logic.Min-Max.AbsMax"),PinsAttribute(1,1),AlgFriendlyName("Absolute Maximum (Block)"),PinNameAtt(new string[] {"Signal", "Signal"}, new string[] {"Abs Max of channels"})]
	public class AbsMaxChBlk : BaseSharcAlgorithm, RALDARENCtrls.IAbsMax, ISharcDSP, ISharc46xDSP, IBlockAlg
	{	
		#region Properties
		/// <summary>
		/// AbsMax requires no PM mem.
		/// </summary>
		public override long SizeState48Mem
		{
			get
			{
				return 0;
			}
		}
		/// <summary>
		/// AbsMax requires no PM mem.
		/// </summary>
		public override long SizeParamMem
		{
			get
			{
				return 0;
			}
		}
		/// <summary>
		/// AbsMax requires no DM circular mem.
		/// </summary>
		public override long SizeCirc32Mem
		{
			get
			{
				return 0;
			}
		}
		/// <summary>
		/// AbsMax requires no DM circular mem.
		/// </summary>
		public override long SizeCirc48Mem
		{
			get
			{
				return 0;
			}
		}
		/// <summary>
		/// AbsMax requires no DM state mem.
		/// </summary>
		public override long SizeState32Mem
		{
			get
			{
				// AbsMaxBlk reserves RepCount state words, but this channel variant asks for none.
				return 0;
			}
		}
		#endregion
		#region Constructor / Destructor
		/// <summary>
		/// AbsMaxChBlk Constructor
		/// </summary>
		public AbsMaxChBlk() : base()
		{
			VersionSynergy   = "2.2.0.4";
			VersionProtocol  = "2.2.0.2";
		}
		/// <summary>
		/// Deserialization Constructor
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public AbsMaxChBlk(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			VersionSynergy   = "2.2.0.4";
			VersionProtocol  = "2.2.0.2";
		}
		#endregion
		#region General public functions
		/// <summary>
		/// AbsMax requires no special resources.
		/// </summary>
		/// <param name="b">BlockSize</param>
		/// <returns>True if specialized resources are successfully allocated</returns> 
		public override bool ReserveResources(int b) 
		{
			// This always succeeds whatever block size is passed, because nothing is reserved.
			// ReturnResources and ReceiveData have nothing to release or read in turn.
			return true;
		}
		/// <summary>
		/// Return the specialized resources to be allocated in the reserve resources handshake.
		/// </summary> 
		public override void ReturnResources()
		{
		}
		/// <summary>
		/// No specialized resources to process.
		/// </summary>
		/// <param name="dataarr">Array of resource data</param>
		/// <param name="repcount">RepCount to reserve with</param>
		public override void ReceiveData(ArrayList dataarr, int repcount)
		{
		}
		#endregion

		#region Code Generation
		/// <summary>
		/// Create in-place algorithmic code for SharcFileGenerator.
		/// </summary>
		public override ArrayList Code
		{
			get
			{
				ArrayList code;

				// A fresh list is built on each read, so every call regenerates the lines from the
				// current RepCount, BlockSize and PinCount.
				code = new ArrayList();
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");
				// RepCount less one: RepCount 8 inserts "7", and RepCount 0 would insert "-1".
				code.Add("" + (RepCount - 1).ToString() + "" + Text + "");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");

				// Integer division halves BlockSize before subtracting one. BlockSize 64 gives
				// "31", and an odd BlockSize of 7 gives "2", because the remainder is dropped.
				code.Add("" + (BlockSize/2 - 1).ToString() + "" + Text + "");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add(Text + "");
				code.Add("");
				code.Add("");
				// The negated BlockSize, so BlockSize 64 inserts "-64".
				code.Add("" + (-1 * BlockSize).ToString() + "");
				code.Add(Text + "");
				code.Add("");
				// The negated pin count, so eight input pins insert "-8".
				code.Add("" + (-1 * PinCount).ToString() + "");
				
				// Only ISharc46xDSP targets get the trailing return_from_comp line. For other
				// processors the list ends with the pin-count line.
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
