/*
 * Single-instance volume block. ReceiveData turns two incoming values into an inverse scale and a
 * gain, writes them to parameter addresses 0 and 1 in one call, keeps the packaged gain in Scale
 * and then calls CalculateTF. CalculateTF uses Scale to build each output pin's response from its
 * input pin's response and sends it on. Code emits a text block for each output pin.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using Analog.ComplexN;

namespace SharcPubLib
{
	[Serializable()]
	[TreeToolBoxAtt("Adjustable Gain.Shared Slider.Clickless SW Slew")]
	[PinNameAtt(new string[]{"Input"},new string[]{"Output"})]
	[AlgFriendlyName("Volume (Clickless SW Slew)")]
	[Pins(1,1)]
	public class GainSWSlewAlg : BaseSharcAlgorithm, RALDARENCtrls.ISWGain, ISharcDSP, ISharc46xDSP {
		// Gain last written to the chip, taken from the package's TruncatedValue; it starts at 1
		// in both constructors, and CalculateTF scales the response by it.
		double Scale;
	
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
			// Two words: ReceiveData puts the inverse scale at address 0 and the gain at address
			// 1.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {return 2;}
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
		public GainSWSlewAlg() {Scale = 1;}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GainSWSlewAlg(SerializationInfo info, StreamingContext context) : base(info,context)
		{Scale = 1;}
		
		// Rebuilt on every ReceiveData call; element 0 is the inverse scale and element 1 the
		// gain.
		Analog.BaseLib.IC.FloatPackage[] packarr;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializePack(int rep)
		{
			packarr = new Analog.BaseLib.IC.FloatPackage[2];
			packarr[0] = new Analog.BaseLib.IC.FloatPackage(this,
				Dsp,
				Text + "_InvScale",
				-1,
				"_InvScale");
			packarr[1] = new Analog.BaseLib.IC.FloatPackage(this,
				Dsp,
				Text + "_Gain",
				-1,
				"_Gain");
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReceiveData(System.Collections.ArrayList dataarr, int repcount)
		{
			// When eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.eU2BCsX08(2596) returns true, nothing is
			// written and Scale keeps its old value.
			if(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.eU2BCsX08(2596))
				return;

			try
			{
				
				InitializePack(repcount);

				// dataarr[1] is an exponent, so 12 gives 2^-12 = 1/4096, about 0.000244. A
				// non-double entry throws, and the exception passes on to the caller with nothing
				// written.
				double invscale = Math.Pow(2,-((double)dataarr[1]));
				packarr[0].DoubleValue = invscale;
				packarr[0].mode = 1;
				packarr[0].parameterName = Text + "_InvScale";
				packarr[0].address = 0;

				packarr[1].DoubleValue = (double)dataarr[0];
				packarr[1].mode = 1;
				packarr[1].parameterName = Text + "_Gain";
				packarr[1].address = 1;

				
				Dsp.Write(packarr);
				// Set before CalculateTF below, which reads it; both values go to the chip in the
				// single Write.
				Scale = packarr[1].TruncatedValue;

				CalculateTF();
			}
			catch
			{
				throw;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void CalculateTF()
		{
			// As in ReceiveData, a true result skips the update.
			if(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.eU2BCsX08(2600))
				return;

			for(int i = 0; i < RepCount; i++)
			{
				// Inputs sit at even pin indexes and each output at the odd index after its input,
				// one pair per repetition; a pair whose input has no response yet is skipped.
				if(((BasePin)Pins[2 * i]).TFarr != null)
				{
					// data copies the input response onto a fresh array over its frequency grid.
					// result and state share that grid, state scaled by Scale is added to result,
					// and the output gets data times result.
					data    = new Analog.ComplexN.ComplexArr(((BasePin)Pins[2 * i]).TFarr.WArr);
					data   += ((BasePin)Pins[2 * i]).TFarr;
					result  = new Analog.ComplexN.ComplexArr(data.WArr);
					state   = new Analog.ComplexN.ComplexArr(data.WArr, 0);
					result += state * Scale;
					
					((BasePin)Pins[2 * i + 1]).TFarr  = data * result;
					((BasePin)Pins[2 * i + 1]).SendToOpposedPin();
				}
			}
		}
		

		private Analog.ComplexN.ComplexArr data;
		private Analog.ComplexN.ComplexArr result;
		private Analog.ComplexN.ComplexArr state;
		/// <summary>
		/// Returns the code
		/// </summary>
		public override ArrayList Code{

			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				if(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.eU2BCsX08(2604))
					return null;

				ArrayList code= new ArrayList();
				


				// With one repetition, every output gets its own name line followed by the same
				// six fixed lines.
				if (RepCount==1)
				{
					for (int i=0;i<PinCount;i++)
					{
						if ((Pins[i] as BasePin).Direction== BasePin.PinDirection.Output)
						{
							code.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(216) + (Pins[i] as BasePin).Name +eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(30));
							code.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(126250));
							code.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(168630));
							code.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(66012));
							code.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(292846));
							code.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(292876));
							code.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(90422));

						}
					}

					return code;
				}
			
				// With several repetitions, only the first output gets the five-line block. Each
				// later output gets one other line, and the closing line is added once after the
				// loop.
				bool d = true;
				for (int i=0;i<PinCount;i++)
				{
					if ((Pins[i] as BasePin).Direction== BasePin.PinDirection.Output)
					{
						code.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(216) + (Pins[i] as BasePin).Name +eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(30));
						if (d)
						{
							code.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(126250));
							code.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(168630));
							code.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(66012));
							code.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(292846));
							code.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(292876));
							d = false;
						}
						else
							code.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(292986));
					}
				}
				code.Add( eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(90422));				
				return code;

			}
		


		}
	}
}
