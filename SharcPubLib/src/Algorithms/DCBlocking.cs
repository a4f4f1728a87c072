/*
 * Describes a one-input, one-output DC-removing block in its per-sample form. It reserves one
 * 32-bit state word and no parameter or circular memory. Its ReceiveData writes nothing, so no
 * data is ever sent to the chip for it. DCBlockingBlk derives from it and changes only the state
 * size.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using Northwoods.Go;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;
using RALDARENCtrls;

namespace SharcPubLib
{
	/// <summary>
	/// This is a simple first order filter.
	/// f0(n) = f0(n-1) + x(n-1) - x(n)
	/// y(n) = f0
	/// </summary>
    [Serializable]
	[PinNameAtt( new String[] {"Input Signal"}, new String[] {"DC Blocked Output"} )]
	[PinsAttribute(1,1)]
	[TreeToolBoxAtt("Miscellaneous")] 
	[AlgFriendlyName("DC-Blocking")]
	public class DCBlocking : BaseSharcAlgorithm, IDCBlock, ISharcDSP, ISharc46xDSP
	{
		#region Size of Memory 
		// A single state word for the per-sample form. DCBlockingBlk overrides this count.
		public override long SizeState32Mem { get { return 1; } }
		public override long SizeState48Mem { get { return 0; } }
		// Zero, matching the empty ReceiveData, which sends no coefficients or gains.
		public override long SizeParamMem { get { return 0; } }
		public override long SizeCirc32Mem { get { return 0;} }
		public override long SizeCirc48Mem { get { return 0; } }
		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		public DCBlocking() : base()
		{
		}

		/// <summary>
		/// Deserialization constructor
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public DCBlocking(SerializationInfo info, StreamingContext context) : base(info,context)
		{
		}
		
		/// <summary>
		/// Sets memory tags and instructions to be used in code generation
		/// </summary>
		/// <param name="rarr"></param>
		/// <param name="repcount"></param>
		public override void ReceiveData( ArrayList rarr, int repcount )
		{
		}
	}
}
