/*
 * Implements a state-variable filter whose frequency and Q both come through the parameter path.
 * ReceiveData turns them into two coefficients and writes both to the DSP at parameter addresses 0
 * and 1. It then keeps the truncated values the packages report and calls CalculateTF. CalculateTF
 * multiplies the input pin's transfer function by a polynomial in z⁻¹ built from those
 * coefficients. From the bandpass result it derives lowpass and highpass responses and hands each
 * to its output pin. The freq and oneoverq fields are the state shared between the two methods.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Windows.Forms;

using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;
using RALDARENCtrls;
using Analog.BaseLib.Algorithm;
using Analog.ComplexN;

namespace SharcPubLib
{
    [Serializable]
    [AlgFriendlyName("State Variable Filter with parameter Q")]
    [TreeToolBoxAtt("Miscellaneous")]
    [PinNameAtt(new string[]{"Input"}, new string[] { "Lowpass Output", "Highpass Output", "Bandpass Output" })]
    [Pins(1, 3)]
    public class StateVarFiltAlg : BaseSharcAlgorithm, IStateVar, ISharcDSP, ISharc46xDSP
	{
        // These hold the coefficients as truncated for the DSP, not the exact doubles, and stay
        // zero until ReceiveData first runs.
        double freq = 0.0;
        double oneoverq = 0.0;

        ComplexArr lp;
		ComplexArr hp;
		ComplexArr bp;
		// The z⁻¹ and z⁻² arrays are built from the input's frequency grid on first use and are
		// then reused on later calls.
		ComplexArr zminusone;
		ComplexArr zminustwo;
        ComplexArr data;
        ComplexArr result;
	
		/// <summary>
		/// State Variable filter (q as parameter)
		/// </summary>
  		public override long SizeState32Mem 
  		{
    		get 
    		{
      			return 2;
    		}
  		}

 		public override long SizeState48Mem 
  		{
    		get 
    		{
      			return 0; 
    		}
  		}
  		
 		// Two parameter words: the frequency coefficient at address 0 and 1/Q at address 1.
 		public override long SizeParamMem 
  		{
    		get 
    		{
      			return 2;
    		}
  		}
  		
 		public override long SizeCirc32Mem 
  		{
    		get 
    		{
      			return 0;
    		}
  		}
  		
 		public override long SizeCirc48Mem 
  		{
    		get 
    		{
      			return 0;
    		}
  		}

        /// <summary>
        /// StateVarFiltAlg
        /// </summary>
        /// <exclude/>
		public StateVarFiltAlg() : base()
		{
		}

        /// <summary>
        /// StateVarFiltAlg
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        /// <exclude/>
        public StateVarFiltAlg(SerializationInfo info, StreamingContext context)
            : base(info, context)
		{
		}


		/// <summary>
		/// Receive data from the band pass!
		/// </summary>
		/// <param name="arr">Arraylist with two elements (Double): frequency and Q</param>
		/// <param name="repcount">RepCount</param>
        public override void ReceiveData(ArrayList arr, int repcount)
		{
            FloatPackage[] f2 = new FloatPackage[2];
            f2[0] = new FloatPackage(this, null, Text + "Freq", -1, "Freq");
            f2[0].mode = 1;
            f2[1] = new FloatPackage(this, null, Text + "invQ", -1, "invQ");
            f2[1].mode = 1;
			
            // Same mapping as 2·sin(πf/FS): f = FS/6 gives 1, and f = FS/4 gives about 1.414.
            freq = 2.0 - 2.0 * Math.Cos( 2 * Math.PI * (double)arr[0] / FS);
			freq = Math.Sqrt(freq);
            f2[0].DoubleValue = freq;
            // Q = 0.707 gives about 1.414. Q = 0 gives positive infinity in double arithmetic
            // rather than an exception. arr[1] must be a boxed double for the cast to succeed.
            oneoverq = 1 / (double)arr[1];
            f2[1].DoubleValue = oneoverq;
			f2[0].address = 0;
            f2[1].address = 1;

            // Both coefficients go out in one write before the values are read back.
            Dsp.Write(f2);

            // Reading TruncatedValue makes the displayed response use the coefficients at the
            // precision the packages hold. Without it the display would use the exact doubles.
            this.freq = f2[0].TruncatedValue;
            this.oneoverq = f2[1].TruncatedValue;

            CalculateTF();
		}

        public override void CalculateTF()
        {
            // With no transfer function on the input pin, nothing is computed and the outputs keep
            // whatever they last received.
            if (((BasePin)this.Pins[0]).TFarr != null)
            {
                data = ((BasePin)this.Pins[0]).TFarr;
               
                // The cached arrays are created only when one of them is missing.
                if (this.zminusone == null || this.zminustwo == null || this.result == null)
                {
                    zminusone = new ComplexArr(data.WArr, -1.0);
                    zminustwo = new ComplexArr(data.WArr, -2.0);
                    result = new ComplexArr();
                }

                // With freq 1 and oneoverq 1 the coefficients passed are 0, 0, 1, -1 and 0, since
                // 1 - 2 + 1 = 0 and 1 - 1 = 0.
                result = result.Polinomial((freq * freq - 2 + oneoverq * freq), (1 - oneoverq * freq), freq, -freq, 0, zminusone, zminustwo);
                bp = this.data * result;
                // The lowpass response is the bandpass response scaled by freq and divided by (1 -
                // z⁻¹), which is a running integration.
                lp = this.data * result * freq / (1 - zminusone);
                // The highpass response divides by freq. At freq 0 it falls back to the unfiltered
                // input instead.
                if (freq != 0)
                    hp = (this.data * result) * (1 - zminusone) / freq;
                else
                {
                    // Pins[1] to Pins[3] are the outputs in PinNameAtt order: lowpass, highpass,
                    // bandpass. Pins[0] is the input.
                    hp = data;
                }

                ((BasePin)this.Pins[1]).TFarr = lp;                
                ((BasePin)this.Pins[1]).SendToOpposedPin();
                ((BasePin)this.Pins[2]).TFarr = hp;
                ((BasePin)this.Pins[2]).SendToOpposedPin();
                ((BasePin)this.Pins[3]).TFarr = bp;
                ((BasePin)this.Pins[3]).SendToOpposedPin();
            }
        }

        /// <summary>
        /// Reserve as many resources as we need
        /// </summary>
        public override bool ReserveResources(int a)
		{
			// Always succeeds without reserving anything, since all memory sizes are zero apart
			// from the two parameter words and the two state words.
			return true;
		}

		public override void ReturnResources()
		{
			// not needed
		}
		
		/// <summary>
		/// The code for the algorithm
		/// </summary>
		public override System.Collections.ArrayList Code
		{
            get
            {
                ArrayList codearr = new ArrayList();
                // The whole block of lines is emitted once per input pin. With the single declared
                // input it appears once, and output pins add nothing.
                for (int i = 0; i < PinCount; i++)
                {
                    if (((BasePin)Pins[i]).Direction == (BasePin.PinDirection.Input))
                    {
                        // The order is parameter reads first, then the sample read under the pin's
                        // name, then the two state updates.
                        codearr.Add("float freq = *pf_d_fAL_Param ++;");
                        codearr.Add("float oneoverq = *pf_d_fAL_Param ++;");
                        codearr.Add("float " + ((BasePin)Pins[i]).Name + " = (float)*pf_Datain++;");
                        codearr.Add("*pf_d_stateRam = freq*(*pf_d_stateRam)  + *pf_d_stateRam1;");
                        codearr.Add("*pf_d_stateRam1 = -((*pf_d_stateRam) * freq) + (*pf_d_stateRam1) *(1-oneoverq*freq) + freq * " + ((BasePin)Pins[i]).Name + ";");
                        codearr.Add("switch(i_ALEncoding)");
                        codearr.Add("{");
                        codearr.Add("case 0: *pf_Dataout = yn; break;");
                        codearr.Add("case 1: *pf_Dataout = (yn - f_AP1_StateR13*f_AP1_StateR15)/2; break;");
                        codearr.Add("};");
                    }
                }
                return codearr;

            }
        }
	}

}
