/*
 * Extends the AbsMax algorithm as a block variant. It reserves one word of 32-bit state memory for
 * each repetition and reduces the inputs to a single pin whenever RepCount is nonzero. It also
 * forces the first pin to the DTData type. The Code getter reads RepCount, BlockSize, Text and
 * PinCount each time it is called, so those values must be settled before code is generated.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using System.Runtime.Serialization;
using Analog.BaseLib.Algorithm;

namespace SharcPubLib
{
	/// <summary>
	/// Implements the AbsMax algorithm which computes the maximum value of the magnitude of each successive sample.
	/// When the number of samples between resets is met, the value of the maximum reached is pushed out to the 
	/// following algorithms. For each of the blocks, the number of samples per repcount is reproduced.  Therefore
	/// if the input to the AbsMax is an array of 256 samples then the 256 outputs will all contain the absolute maximum.
	/// </summary>
	[Serializable]
	[AlgFriendlyName("AbsMax and hold With Reset (Block)")]
	public class AbsMaxBlk : AbsMax, IBlockAlg
	{	
		#region Properties
		/// <summary>
		/// AbsMax requires RepCount words of DM state mem.
		/// </summary>
		public override long SizeState32Mem
		{
			get
			{
				// One state word per repetition: RepCount 4 reserves 4 words, and RepCount 0
				// reserves none.
				return RepCount;
			}
		}
		#endregion
		#region Constructor / Destructor
		/// <summary>
		/// AbsMax Constructor
		/// </summary>
		public AbsMaxBlk() : base()
		{
			VersionSynergy   = "2.2.0.4";
			VersionProtocol  = "2.2.0.2";
		}
		/// <summary>
		/// Deserialization Constructor
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public AbsMaxBlk(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			VersionSynergy   = "2.2.0.4";
			VersionProtocol  = "2.2.0.2";
		}

		/// <summary>
		/// allows different data enums to be assigned to pins
		/// </summary>
		/// <param name="dir"></param>
		/// <param name="signal"></param>
		/// <param name="data"></param>
		/// <returns></returns>
		public override Analog.BaseLib.Pin.BasePin MakePin(Analog.BaseLib.Pin.BasePin.PinDirection dir, Analog.BaseLib.Pin.BasePin.PinSignal signal, Analog.BaseLib.Pin.BasePin.PinData data) 
		{ 
			// If this is the input pin use the internal data type defaulted 
			//  to the source data 
			if (PinCount == 0) 
			{ 
				// PinCount is zero only while the first pin is being made, so only that pin has
				// its requested data type replaced by DTData. Later pins keep the caller's value.
				data = Analog.BaseLib.Pin.BasePin.PinData.DTData; 
			} 

			return base.MakePin(dir, signal, data); 
		}
		/// <summary>
		/// Allows different numbers of pins for different configurations. If the repcount
		/// is nonzero then use only one input pin for AbsMaxArray.
		/// </summary>
		public override long InputPinCount
		{
			get 
			{
				// Use the parent class if the RepCount is zero.
				if (RepCount == 0) 
				{
					// With RepCount zero, the pin count is whatever the base AbsMax reports.
					return base.InputPinCount; 
				}
				else
				{
					// Any nonzero RepCount, including a negative one, gives exactly one input pin.
					return 1; 
				}
			}
		}	
		#endregion
		
		#region Code Generation
		/// <summary>
		/// Generates the init and change code for AbsMax and Hold with Reset.
		/// </summary>
		public override ArrayList Code
		{
			get
			{
				ArrayList code;

				#region In-Place calculation
				// A new list is built on every read, so a caller that edits the result does not
				// affect later reads.
				code = new ArrayList();

				code.Add("");
				code.Add("");
				code.Add("");
				// RepCount is spliced in as decimal text, so RepCount 4 inserts "4" before Text.
				code.Add("" + RepCount.ToString() + "" + Text + "");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");

				code.Add("" + BlockSize.ToString() + "" + Text + "");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add(Text + "");
				code.Add("");
				// BlockSize is negated here, so BlockSize 64 inserts "-64" after Text.
				code.Add(Text + "" + (-BlockSize).ToString() + "");
				// PinCount is negated the same way, so one pin gives "-1".
				code.Add("" + (-1 * PinCount).ToString() + "");
				
				#endregion In-Place calculation

				return code;
			}
		}
		#endregion

	}
}
