/*
 * Implements a state-variable filter whose Q arrives on a second input pin, so only the frequency
 * goes through the parameter path. ReceiveData maps a frequency in Hz to the coefficient sqrt(2 -
 * 2cos(2πf/FS)), which equals 2·sin(πf/FS), and writes it to parameter address 0. That single word
 * matches SizeParamMem. MakePin forces one of the pins to 16-bit data. The Code getter then uses
 * that flag to choose the variable name it declares for each input. Two 32-bit state words hold
 * the filter state the code updates, circular memory sizes are zero, and the resource methods
 * reserve nothing.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Windows.Forms;

using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;
using RALDARENCtrls;
using Analog.BaseLib.Algorithm;

namespace SharcPubLib
{
    /// <summary>
    /// Pins(2, 3) declares two inputs and three outputs, and PinNameAtt names them in that order:
    /// Input and Q, then lowpass, highpass and bandpass.
    /// </summary>
    [Serializable]
    [AlgFriendlyName("State Variable filter (external Q)")]
    [TreeToolBoxAtt("Miscellaneous")]
    [PinNameAtt(new string[] { "Input", "Q" }, new string[] { "Lowpass Output", "Highpass Output", "Bandpass Output" })]
    [Pins(2, 3)]
    public class StateVarFiltQAlg : BaseSharcAlgorithm, IStateVarQ, ISharcDSP, ISharc46xDSP
	{
		/// <summary>
		/// State Variable filter (q git from extern)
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
  		
 		// One parameter word holds the frequency coefficient that ReceiveData writes at address 0.
 		public override long SizeParamMem 
  		{
    		get 
    		{
      			return 1;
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
        /// StateVarFiltQAlg
        /// </summary>
        /// <exclude/>
		public StateVarFiltQAlg() : base()
		{
		}

        /// <summary>
        /// StateVarFiltQAlg
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        /// <exclude/>
        public StateVarFiltQAlg(SerializationInfo info,
            StreamingContext context)
            : base(info, context)
		{
		}


		/// <summary>
		/// Receive data from the band pass!
		/// </summary>
		/// <param name="arr">Arraylist with one element (Double)</param>
		/// <param name="repcount">RepCount</param>
        public override void ReceiveData(ArrayList arr, int repcount)
		{
            // The package is labelled with the block's Text plus "Freq", so every instance writes
            // under its own name.
            FloatPackage f = new FloatPackage(this, null, Text + "Freq", -1, "State");
			
			f.mode = 1;
            f.protocol = 0;
            // Worked values: f = FS/6 gives 2 - 2·0.5 = 1, so the coefficient is 1. f = FS/4 gives
            // 2, so it is about 1.414. The coefficient rises from 0 at DC to 2 at FS/2. The
            // unboxing cast throws InvalidCastException unless arr[0] is a boxed double.
            double freq = 2.0 - 2.0 * Math.Cos( 2 * Math.PI * (double)arr[0] / FS);
			freq = Math.Sqrt(freq);
            f.DoubleValue = freq;
			f.address = 0;

			Dsp.Write(f);
		}

        public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, Analog.BaseLib.Pin.BasePin.PinData data)
        {
            // When exactly one pin exists at the time of the call, the new pin is made 16-bit
            // whatever data type was requested. Every other pin keeps the requested type.
            if (PinCount == 1)
                data = BasePin.PinData._16Bit;
            return base.MakePin(dir, signal, data);
        }

        /// <summary>
        /// Reserve as many resources as we need
        /// </summary>
        public override bool ReserveResources(int a)
		{
			// Nothing is reserved and success is always reported; the memory sizes above cover
			// what the code uses.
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
                ArrayList codearr = new System.Collections.ArrayList();
                // Output pins emit nothing. A 16-bit input is declared with "xn" before its pin
                // name, and any other input is declared with the bare pin name.
                for (int i = 0; i < PinCount; i++)
                {
                    if (((BasePin)Pins[i]).Direction == (BasePin.PinDirection.Input))
                    {
                        if (((BasePin)Pins[i]).Data == BasePin.PinData._16Bit)
                            codearr.Add("float xn" + ((BasePin)Pins[i]).Name + " = (float)*pf_Datain++;");
                        else
                            codearr.Add("float " + ((BasePin)Pins[i]).Name + " = (float)*pf_Datain++;");
                    }
                }
                // The freq read advances the parameter pointer by one word; oneoverq is taken
                // from the variable declared for the Q input pin.
                codearr.Add("float freq = *pf_d_fAL_Param ++;");
                BasePin qPin = (BasePin)Pins[1];
                codearr.Add("float oneoverq = 1.0f / " + (qPin.Data == BasePin.PinData._16Bit ? "xn" : "") + qPin.Name + ";");
                codearr.Add("*pf_d_stateRam = freq*(*pf_d_stateRam)  + *pf_d_stateRam1;");
                codearr.Add("float yn = (-f_fAL_StateR3*f_fAL_StateR6)+ f_fAL_StateR2 * " + ((BasePin)Pins[0]).Name + ";");
                // i_ALEncoding selects between the two output forms at run time on the DSP, not in
                // this tool.
                codearr.Add("switch(i_ALEncoding)");
                codearr.Add("{");
                codearr.Add("case 0: *pf_Dataout = yn; break;");
                codearr.Add("case 1: *pf_Dataout = (yn - f_AP1_StateR13*f_AP1_StateR15)/2; break;");
                codearr.Add("};");
                return codearr;

            }
        }
	}

}
