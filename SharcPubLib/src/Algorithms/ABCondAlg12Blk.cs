/*
 * Adapts the AB in/out condition block to block processing by overriding its parameter size, data
 * transfer and generated code. Everything else is inherited, including statevalue. ReceiveData
 * sends statevalue to the processor as a float at parameter address 0. Code returns a fixed list
 * of source lines in which Text names the instance and BlockSize sets the per-block length.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Windows.Forms;
using RALDARENCtrls;
using Analog.BaseLib;  /* Any new sub-namespaces need to be added */
using Analog.BaseLib.IC;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;

namespace SharcPubLib
{
	// Algorithm attributes
	[Serializable()]
	[AlgFriendlyName("AB in/out condition (Block Processing)")]
	public class ABCondAlg12Blk : ABCondAlg12, IBlockAlg
	{
		[MethodImpl(MethodImplOptions.NoInlining)] public ABCondAlg12Blk()
		{ }

		[MethodImpl(MethodImplOptions.NoInlining)] public ABCondAlg12Blk(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{ }

		public override long SizeParamMem
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				// One word, holding the float state that ReceiveData writes.
				return 1;
			}

		}

		/// <summary>
		/// Ignores rarr and repcount. Every call rebuilds the package from the current statevalue
		/// and writes it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public override void ReceiveData(ArrayList rarr, int repcount)
		{
			try
			{
				FloatPackage packf = new FloatPackage(this, Dsp, Text + ".Param1f", 0, "AB in/out condition state");
				packf.DoubleValue = (double)statevalue;
				packf.mode = 1;
				packf.address = 0;
				Dsp.Write(packf);
			}
			catch
			{
				// Any exception while building or writing the package surfaces as this one, and
				// the original cause is lost.
				throw(new ArgumentOutOfRangeException("", "There is a problem with the state value"));
			}
		}

		public override ArrayList Code
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				// The list always holds the same number of entries whatever Text or BlockSize are.
				// Only the contents of the lines that insert them change.
				ArrayList al = new ArrayList();

				al.Add("");
				al.Add("");
				al.Add("");
				al.Add("");
				al.Add("");
				al.Add("");
				al.Add("");
				al.Add("");
				al.Add("");
				al.Add("");
				al.Add("");
				al.Add("");
				al.Add("");
				al.Add("");
				al.Add("");
				al.Add("" + Text + "");
				al.Add("");
				al.Add("" + Text + "");
				al.Add("");
				al.Add("" + Text + "");
				al.Add("");
				al.Add("" + Text + "");
				al.Add("" + Text + "" + BlockSize.ToString() + "" + Text + "");
				al.Add("");
				al.Add("");

				al.Add("");
				al.Add("");
				al.Add(Text + "");
				al.Add("" + Text + "");
				// Each of the three middle groups repeats the BlockSize pattern of the first
				// group, so all four of these lines change together when BlockSize changes.
				al.Add("" + Text + "" + BlockSize.ToString() + "" + Text + "");
				al.Add("");
				al.Add("");

				al.Add("");
				al.Add("");
				al.Add(Text + "");
				al.Add("" + Text + "");
				al.Add("" + Text + "" + BlockSize.ToString() + "" + Text + "");
				al.Add("");
				al.Add("");

				al.Add("");
				al.Add("");
				al.Add(Text + "");
				al.Add("" + Text + "");
				al.Add("" + Text + "" + BlockSize.ToString() + "" + Text + "");
				al.Add("");
				al.Add("");

				al.Add("");
				al.Add("");
				al.Add(Text + "");
				al.Add(Text + "");
				return al;
			}  
		}
	}
}
