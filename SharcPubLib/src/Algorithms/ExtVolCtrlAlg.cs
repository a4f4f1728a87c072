/*
 * Volume block whose first pin, the level control, is made a user pin. ReceiveData converts an
 * incoming value v to 2^-v and writes that one word to parameter address 0 without recomputing any
 * response. InputPinCount reports a single input once repetitions exist. Code emits a name line
 * for the user pin and, for each output pin, a block like the shared-slider gain's but with a
 * different second fixed line.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;

namespace SharcPubLib
{
	[Serializable()]
	[PinNameAtt(new string[]{"Level Control","Input"},new string[]{"Output"})]
	[Pins(2,1)]
	[TreeToolBoxAtt("Adjustable Gain.Ext Control.Clickless SW Slew")]
	[AlgFriendlyName("Ext Vol Control")]
	public class ExtVolCtrlAlg : BaseSharcAlgorithm, RALDARENCtrls.IExtSWGain, ISharcDSP, ISharc46xDSP {

		// the first pin is the control dB value pin


		/// <summary>
		/// Returns the size of the 32 bit memory the algorithm uses
		/// </summary>
		public override long SizeState32Mem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {return 1;}
		}

		/// <summary>
		/// Returns the size of the 48 bit memory the algorithm uses
		/// </summary>
		public override long SizeState48Mem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {return 0;}
		}

		/// <summary>
		/// Returns the size of the 32 bit parameter memory the algorithm uses
		/// </summary>
		public override long SizeParamMem
		{
			// One word: the inverse scale that ReceiveData writes at address 0.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {return 1;}
		}

		/// <summary>
		/// Returns the size of the 32 bit circular memory the algorithm uses
		/// </summary>
		public override long SizeCirc32Mem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {return 0;}
		}

		/// <summary>
		/// Returns the size of the 48 bit circular memory the algorithm uses
		/// </summary>
		public override long SizeCirc48Mem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {return 0;}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExtVolCtrlAlg() {}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExtVolCtrlAlg(SerializationInfo info, StreamingContext context) : base(info,context)
		{}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
		{
			// The first pin created, the Level Control input, becomes a user pin. Code later
			// recognises it and emits only its name line.
			if (PinCount == 0)
				data = BasePin.PinData.UserPin;

			return base.MakePin (dir, signal, data);
		}
		
		
		public override long InputPinCount {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				// Before any repetition exists the base count is reported; any other RepCount
				// reports 1.
				if (RepCount == 0)
					return base.InputPinCount;
				return 1;
			}
		}

		FloatPackage pack;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReceiveData(System.Collections.ArrayList dataarr, int repcount)
		{
			try
			{
				// Example: an incoming 3 gives 2^-3 = 0.125, and 0 gives 1. A non-double entry
				// throws, and the empty catch leaves the chip unchanged.
				double dB = (double)dataarr[0];
				double act_dB = Math.Pow(2,-dB);
				
				// A new package replaces the field on each call. Unlike in the slider blocks, it
				// is written on its own and no response is recalculated afterwards.
				pack = new FloatPackage(this, Dsp, Text + "_InvScale", -1, "_InvScale");
				pack.DoubleValue = act_dB;
                pack.mode = 1;
                pack.address = 0;
                
				Dsp.Write(pack);
				


			}
			catch
			{
			}
		}

		/// <summary>
		/// The Code of the Algorithm
		/// </summary>
		public override ArrayList Code
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get 
			{
				// A true result from eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.eU2BCsX08(2608) yields
				// no code at all.
				if(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.eU2BCsX08(2608))
					return null;

				ArrayList code = new ArrayList();


				// With one repetition, each output's block ends with its own closing line.
				if (RepCount == 1)
				{
					for (int i=0;i<PinCount;i++)
					{
						// This is tested before direction, so the control pin only ever gets its
						// name line.
						if ((Pins[i] as BasePin).Data == BasePin.PinData.UserPin)
							code.Add( eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(182) + (Pins[i] as BasePin).Name+eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(30));
						else if ((Pins[i] as BasePin).Direction == BasePin.PinDirection.Output)
						{
							code.Add( eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(216) + (Pins[i] as BasePin).Name+eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(30));
							code.Add( eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(126250));
							code.Add( eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(293096));
							code.Add( eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(66012));
							code.Add( eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(292846));
							code.Add( eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(292876));

							code.Add( eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(90422));

						}
						
					}
					
					return code;
				}
			
				// With several repetitions, only the first output gets the full block. Later
				// outputs get one alternative line each, and the closing line is added once after
				// the loop.
				bool d = true;
				for (int i=0;i<PinCount;i++)
				{
					if ((Pins[i] as BasePin).Data == BasePin.PinData.UserPin)
						code.Add( eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(182) + (Pins[i] as BasePin).Name+eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(30));
						
					else if ((Pins[i] as BasePin).Direction == BasePin.PinDirection.Output)
					{
						code.Add( eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(216) + (Pins[i] as BasePin).Name+eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(30));
						if (d)
						{
							code.Add( eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(126250));
							code.Add( eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(293096));
							code.Add( eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(66012));
							code.Add( eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(292846));
							code.Add( eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(292876));
							d = false;
						}
						else
							code.Add( eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(292986));
					}
				}
				code.Add( eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(90422));
				return code;


			}

		}
	}
}
