/*
 * Models a two-channel loudness block in which each of three setters writes one parameter package
 * to the processor at its own address, keeps a local copy of the values and then calls
 * CalculateTF. CalculateTF combines the stored gain, band levels and corner-frequency coefficients
 * into a response for each input pin that carries one, and pushes that response to the matching
 * output pin. Every setter recomputes from all stored fields, so the response reflects the full
 * configuration only after gain, levels and frequencies have each been sent. Code builds the
 * block's processor code from its pin names and fixed entries.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using SharcPubLib;
// External:
using Analog;
using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using Analog.ComplexN;
using System.Runtime.CompilerServices;

namespace SharcPubLib
{
	/// <summary>
	/// This algorithm provides loudness by changing the frequency response.
	/// </summary>
	[Serializable]
	[PinNameAtt(new string[] { "Ch1 Input", "Ch2 Input" }, new string[] { "Ch1 Output", "Ch2 Output" }), PinsAttribute(2, 2), AlgFriendlyName("Full Freq Loudness Slew")]
	[TreeToolBoxAtt("Loudness.Full Freq.Clickless SW Slew")]
	public class LoudnessAlgo : BaseSharcAlgorithm, RALDARENCtrls.ILoudLowHigh, ISharcDSP, ISharc46xDSP
	{
		// Gain as read back from the written package, so CalculateTF uses the package's truncated
		// value rather than the raw argument.
		protected double valvol = 0;
		// Boost scales for the low and high bands, which CalculateTF derives from the gain and the
		// band levels.
		protected double calcvol1 = 0, calcvol2 = 0;
		// Band levels after SendLevels has mapped each setting through (level*2+50)/100.
		protected double level_low = 0, level_hi = 0;
		// Exponential coefficients from SendFrequencies, which CalculateTF reuses unscaled.
		protected double a_1, a_2;
		protected double  b_0, b_1, b_2;
		// These hold the values as sent to the processor, while the x-prefixed copies below are
		// scaled by the boost and feed only the local response.
		protected double b0_low,a1_low;
		protected double xb0_low,xa1_low;
		protected double b0_hi,b1_hi,a1_hi;
		protected double xb0_hi,xb1_hi,xa1_hi;
		public override long SizeState32Mem
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {  return 8;}
		}
		public override long SizeState48Mem
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {  return 0;}
		}
		public override long SizeParamMem
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {  return 8;}
		}
		public override long SizeCirc32Mem
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {  return 0;}
		}
		public override long SizeCirc48Mem
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {  return 0;}
		}
        
		// constructor
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LoudnessAlgo()	
		{
		}
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LoudnessAlgo(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}


		
		/// <summary>
		/// Calculates the filter coefficients for the given low and high frequencies and sends them to the DSP.
		/// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendFrequencies(double low, double high)
		{
			FloatArrayPackage package = new FloatArrayPackage(this, Dsp, Text + "", 5);
			// Each term is e raised to -6.28*f/FS, so for FS 48000 and low 100 the exponent is
			// about -0.0131, giving a_2 about 0.987 and b_2 about 0.013.
			b_0 = Math.Pow(2.7182818, -6.28 * high / FS);
			b_1 = Math.Pow(2.7182818, -6.28 * high / FS);
			b_2 = 1.0 - Math.Pow(2.7182818, -6.28 * low / FS);
			a_1 = Math.Pow(2.7182818, -6.28 * high / FS);
			a_2 = Math.Pow(2.7182818, -6.28 * low / FS);
			b0_hi = b_0;
			b1_hi = -b_1;
			a1_hi = a_1;
			b0_low = b_2;
			a1_low = a_2;
			// This order sets the processor layout as high-band b0, b1, a1 followed by low-band
			// b0, a1, written from address 3.
			double[] values = new double[5];
			values[0] = b0_hi;
			values[1] = b1_hi;
			values[2] = a1_hi;
			values[3] = b0_low;
			values[4] = a1_low;
			package.DoubleValues = values;
			package.FriendlyName = "";
			package.mode = 1;
			package.address = 3;
			// The response is recomputed after the write so the outputs follow the new
			// coefficients.
			Dsp.Write(package);
			CalculateTF();
		}

		/// <summary>
		/// Sends the low and high band levels to the DSP.
		/// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendLevels(double low_level, double high_level)
		{
			FloatArrayPackage package = new FloatArrayPackage(this, Dsp, Text + "", 2);
			double[] values = new double[2];
			// A level of 0 maps to 0.5 and 25 maps to 1.0, and these same factors later scale the
			// band boosts.
			values[0] = (low_level * 2.0 + 50.0) / 100.0;
			values[1] = (high_level * 2.0 + 50.0) / 100.0;
			level_low = values[0];
			level_hi = values[1];
			package.DoubleValues = values;
			package.FriendlyName = "";
			package.mode = 1;
			package.address = 1;
			Dsp.Write(package);
			CalculateTF();
		}

		/// <summary>
		/// Sends an amplitude value of gain.
		/// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendGain(double gain)
		{
			// The three packages start at addresses 0, 1 and 3 and carry 1, 2 and 5 values, so
			// they lie back to back over eight slots, the count SizeParamMem returns.
			FloatPackage package = new FloatPackage(this, Dsp, Text + "");
			package.DoubleValue = gain;
			package.FriendlyName = "";
			package.mode = 1;
			package.address = 0;
			Dsp.Write(package);
			valvol = package.TruncatedValue;
			CalculateTF();
		}

		

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReceiveData(ArrayList arr, int repcount)
		{
		}
        
		
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReturnResources()
		{
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool ReserveResources(int a)
		{
            return true;
		}
        
		/// <summary>
		/// Calculates coeffs from configuration
		/// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CalculateTF()
		{
			data = ((BasePin)Pins[0]).TFarr;
			// The boost is largest at low gain and falls to zero at unity, so for valvol 0.25 the
			// factor is sqrt(0.25)*0.75 = 0.375, while at 1.0 or above both boosts are zero and
			// the output is the input times the gain.
			if (valvol < 1.0)
			{
				calcvol1 = level_low * Math.Pow(valvol, 0.5) * (1.0 - valvol);
				calcvol2 = level_hi * Math.Pow(valvol, 0.5) * (1.0 - valvol);
			}
			else
			{
				calcvol1 = 0;
				calcvol2 = 0;
			}
			// These scaled copies feed only the local response, since the processor receives the
			// unscaled coefficients from SendFrequencies.
			xb0_hi = b_0 * calcvol2;
			xb1_hi = -b_1 * calcvol2;
			xa1_hi = a_1;
			xb0_low = b_2 * calcvol1;
			// Both feedback coefficients reach Polinomial negated, the low one here and the high
			// one at the call site.
			xa1_low = -a_2;

			if ((object)((BasePin)Pins[0]).TFarr != null)
			{
				// The z arrays are built once from whichever channel first has data and are then
				// reused for the other, so both channels are taken to share one frequency grid.
				if ((object)zminusone == null || (object)zminustwo == null || (object)result == null)
				{
					zminusone = new ComplexArr(data.WArr, -1.0);
					zminustwo = new ComplexArr(data.WArr, -2.0);
					result = new ComplexArr(data.WArr);
				}
				// The output response is the input scaled by the gain plus the input shaped by the
				// low-band and high-band terms, and it is stored on output pin 2 and passed on to
				// the connected pin.
				data = data * valvol
					+ data * result.Polinomial(xa1_low, 0, xb0_low, 0, 0, zminusone, zminustwo)
					+ data * result.Polinomial(-xa1_hi, 0, xb0_hi, xb1_hi, 0, zminusone, zminustwo);
				((BasePin)Pins[2]).TFarr = data;
				((BasePin)Pins[2]).SendToOpposedPin();
			}

			// Channel 2 repeats the same steps, from input pin 1 to output pin 3.
			data2 = ((BasePin)Pins[1]).TFarr;
			if ((object)((BasePin)Pins[1]).TFarr != null)
			{
				if ((object)zminusone == null || (object)zminustwo == null || (object)result == null)
				{
					zminusone = new ComplexArr(data2.WArr, -1.0);
					zminustwo = new ComplexArr(data2.WArr, -2.0);
					result = new ComplexArr(data2.WArr);
				}
				data2 = data2 * valvol
					+ data2 * result.Polinomial(xa1_low, 0, xb0_low, 0, 0, zminusone, zminustwo)
					+ data2 * result.Polinomial(-xa1_hi, 0, xb0_hi, xb1_hi, 0, zminusone, zminustwo);
				((BasePin)Pins[3]).TFarr = data2;
				((BasePin)Pins[3]).SendToOpposedPin();
			}
		}



		// Working arrays for the two channels' responses, kept between calls.
		private ComplexArr data, data2;
		private ComplexArr zminusone, zminustwo, result;
	
        public override ArrayList Code
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
			{
				ArrayList code = new ArrayList();
				// When an input pin is found, its name and the next pin's name are added, and the
				// extra increment skips that next pin.
				for (int i = 0; i < PinCount; i++)
				{
					if ((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
					{
						code.Add("" + (Pins[i++] as BasePin).Name + "");
						code.Add("" + (Pins[i] as BasePin).Name + "");
					}
				}
				// Fixed entries follow the pin names, and their count changes only when the
				// processor is an ISharc46xDSP.
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("" + 0.03125.ToString(System.Globalization.CultureInfo.InvariantCulture) + "");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");

				code.Add("");
				code.Add("");
				// An ISharc46xDSP target gets one extra entry here and another at the end.
				if (Dsp is ISharc46xDSP)
				{
					code.Add("");
				}
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");
				code.Add("");
				if (Dsp is ISharc46xDSP)
				{
					code.Add("");
				}
				return code;
			}
		}
	}
}
