/*
 * Defines a one-input, one-output buffer gate block that needs no state or circular memory and one
 * parameter word. ReceiveData takes the first value it is given, wraps it in a 32-bit fixed-point
 * package at parameter address 0 and sends it to Dsp, but only on the first repetition.
 * Separately, the Code property emits a group of declaration lines for each output pin and ends
 * with a closing brace line. The most recently built package is kept in packarr.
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
	[AlgFriendlyName("Buffer Gate")]
	[TreeToolBoxAtt("Logic.Invert")]
	[Pins(1, 1)]
	[PinNameAtt(new String[] { "Buffer Input" }, new String[] { "Flag Output" })]

	public class BuffGateAlg : BaseSharcAlgorithm, IBuff, ISharcDSP, ISharc46xDSP
	{
		// Replaced on every ReceiveData call, so it refers to the latest package even when
		// repcount stopped that package from being written.
		FixInt32Package packarr;

		[MethodImpl(MethodImplOptions.NoInlining)] public BuffGateAlg()
		{ }

		[MethodImpl(MethodImplOptions.NoInlining)] public BuffGateAlg(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{ }

		public override long SizeState32Mem
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				return 0;
			}
		}

		public override long SizeState48Mem
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				return 0;
			}
		}

		public override long SizeCirc32Mem
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				return 0;
			}
		}

		public override long SizeCirc48Mem
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				return 0;
			}
		}

		public override long SizeParamMem
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				// One word, matching the single package that ReceiveData writes at address 0.
				return 1;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public override bool ReserveResources(int b)
		{
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public override void ReturnResources()
		{ }


		[MethodImpl(MethodImplOptions.NoInlining)] public override void ReceiveData(ArrayList rarr, int repcount)
		{
			try
			{
				packarr = new FixInt32Package(this, Dsp, Text + ".Param", 32, 0, -1, "Buffer Gate Code");
				// The unboxing cast needs rarr[0] to be a boxed double. A boxed int or float, or
				// an empty list, throws, and the catch below turns that into its own exception.
				packarr.DoubleValue = (double)rarr[0];
				packarr.mode = 1;
				packarr.address = 0;
				// Only repetition 0 writes to Dsp. Later calls still rebuild packarr but send
				// nothing.
				if (repcount == 0)
					Dsp.Write(packarr);
			}
			catch
			{
				// Every failure surfaces as this one exception, so the original exception type and
				// message are lost.
				throw(new ArgumentOutOfRangeException("", "There is a problem with the Buffer input"));
			}
		}

		public override ArrayList Code
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				ArrayList al = new ArrayList();
				bool firstout=true;
				// With the single declared output pin this loop emits one group of three lines.
				// Input pins add nothing.
				for (int i = 0; i < PinCount; i++)
				{
					if (((BasePin)Pins[i]).Direction == BasePin.PinDirection.Output)
					{
						al.Add("float " + ((BasePin)Pins[i]).Name + "[32];");
						if (firstout)
						{
							al.Add("extern int p[32];");
							al.Add("int 0[32];");
							firstout = false;
						}
						else
						{
							al.Add("extern int p[32];");
							al.Add("int 0[32];");
						}	
					}
				}

				// Added once after the loop, even when there is no output pin.
				al.Add("} \n\n");
				return al;
			}
		}

	}
}
