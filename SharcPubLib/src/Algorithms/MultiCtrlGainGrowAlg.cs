/*
 * Multi-instance gain block that keeps one AlgDataStructure per repetition. ReserveResources and
 * ReturnResources grow and shrink gendataarr. ReceiveData writes a fixed inverse scale and the
 * incoming gain to that repetition's pair of parameter words, then stores the packaged gain.
 * CalculateTF reads each stored gain to pass responses on. Code emits a block per output pin, with
 * extra lines carrying the repetition count when there is more than one.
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
	[TreeToolBoxAtt("Adjustable Gain.Multiple Slider.Clickless SW Slew")]
	[PinNameAtt(new string[]{"Input"},new string[]{"Output"})]
	[AlgFriendlyName("Multi Ctrl Gain (Clickless RC Slew) Grow")]
	[Pins(1,1)]
	public class MultiCtrlGainGrowAlg : BaseSharcAlgorithm, IMultCtrlVol, ISharcDSP, ISharc46xDSP {
	
		// Holds one entry per repetition, indexed by repetition number, so its count must reach
		// RepCount before ReceiveData or CalculateTF index it.
		protected System.Collections.ArrayList gendataarr;

		/// <summary>
		/// Returns the size of the 32 bit memory the algorithm uses
		/// </summary>
		public override long SizeState32Mem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {return RepCount;}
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
			// Example: with RepCount 3 there are six words, and repetition 2 uses addresses 4
			// (inverse scale) and 5 (gain).
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {return 2 * RepCount;} // First for mute, second for gain value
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


		// Fixed exponent for the inverse scale: 2^-12 = 1/4096, about 0.000244, sent for every
		// repetition whatever value arrives.
		private int RCMuteStepFactor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {return 12;}
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public MultiCtrlGainGrowAlg() {gendataarr = new System.Collections.ArrayList();}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public MultiCtrlGainGrowAlg(SerializationInfo info, StreamingContext context) : base(info,context)
		{gendataarr = new System.Collections.ArrayList();}

		// Holds a repetition's gain as packaged; CalculateTF reads it back.
		protected class AlgDataStructure
		{
			public double gain;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool ReserveResources(int b)
		{
			// Each call appends one record, so the record at index n belongs to the n-th
			// reservation.
			AlgDataStructure data = new AlgDataStructure();
			gendataarr.Add(data);
			return true;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReturnResources()
		{
			// Always drops the newest record. On an empty list, RemoveAt(-1) throws
			// ArgumentOutOfRangeException.
			gendataarr.RemoveAt(gendataarr.Count-1);
		}
		
		Analog.BaseLib.IC.FloatPackage[] packarr;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializePack(int rep)
		{
			// These packages carry the repetition number, whereas the single-instance slider
			// passes -1.
			packarr = new Analog.BaseLib.IC.FloatPackage[2];
			packarr[0] = new Analog.BaseLib.IC.FloatPackage(this,
				Dsp,
				Text + "_InvScale",
				rep,
				"_InvScale");
			packarr[1] = new Analog.BaseLib.IC.FloatPackage(this,
				Dsp,
				Text + "_Gain",
				rep,
				"_Gain");
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReceiveData(System.Collections.ArrayList dataarr, int repcount)
		{
			if(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.eU2BCsX08(2612))
				return;

			// This local is the repetition's record, not the ComplexArr field of the same name.
			// The lookup sits outside the try, so a repcount beyond gendataarr throws to the
			// caller.
			AlgDataStructure data = (AlgDataStructure)gendataarr[repcount];
			try
			{
				InitializePack(repcount);

				double act_dB = Math.Pow(2,-RCMuteStepFactor);
				packarr[0].DoubleValue = act_dB;
				packarr[0].mode = 1;
				// Names get the repetition number appended, giving _InvScale2 and _Gain2 after
				// Text for repetition 2.
				packarr[0].parameterName = Text + "_InvScale" + repcount.ToString();
				packarr[0].address = (uint)(2 * repcount);

				packarr[1].DoubleValue = (double)dataarr[0];
				packarr[1].mode = 1;
				packarr[1].parameterName = Text + "_Gain" + repcount.ToString();
				packarr[1].address = (uint)(2 * repcount + 1);
				// Stored before CalculateTF runs, so the response it sends uses the new gain.
				data.gain = packarr[1].TruncatedValue;

				Dsp.Write(packarr);

				CalculateTF();
			}
			catch
			{
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void CalculateTF()
		{
			// The update runs unless this check returns true, as ReceiveData and Code do their work
			// unless theirs does.
			if(!eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.eU2BCsX08(2616))
			{
				for(int i = 0; i < RepCount; i++)
				{
					// Pin 2i is repetition i's input and pin 2i+1 its output; each repetition is
					// scaled by its own stored gain.
					if(((BasePin)Pins[2 * i]).TFarr != null)
					{
						data    = new Analog.ComplexN.ComplexArr(((BasePin)Pins[2 * i]).TFarr.WArr);
						data   += ((BasePin)Pins[2 * i]).TFarr;
						result  = new Analog.ComplexN.ComplexArr(data.WArr);
						state   = new Analog.ComplexN.ComplexArr(data.WArr, 0);
						result += state * ((AlgDataStructure)gendataarr[i]).gain;
					
						((BasePin)Pins[2 * i + 1]).TFarr  = data * result;
						((BasePin)Pins[2 * i + 1]).SendToOpposedPin();
					}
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
				if(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.eU2BCsX08(2620))
					return null;				

				ArrayList code= new ArrayList();
				// With one repetition, each output gets a name line, six fixed lines and a closing
				// line.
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
				}
				else
				{
					for (int i=0;i<PinCount;i++)
					{
						if ((Pins[i] as BasePin).Direction== BasePin.PinDirection.Output)
						{
							code.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(216)+ (Pins[i] as BasePin).Name +eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(30));
							code.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(126250));
							code.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(168630));
							code.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(66012));
							code.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(292846));
							code.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(293210));
							// With RepCount 4, this line carries 3 and the line after the loop
							// carries 4. Every output gets the full block.
							code.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(54324)+ (RepCount - 1).ToString() + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(293322));
						}
					}
					code.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(65178) + RepCount.ToString() + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(6224));
				}
				return code;

			}
		

		}
	}
}
