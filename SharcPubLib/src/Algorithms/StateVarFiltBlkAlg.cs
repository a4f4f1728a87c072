/*
 * Runs a state variable filter whose cutoff and Q both come from parameters, sends the two
 * coefficients to the DSP, and computes the low-, high- and band-pass responses. ReceiveData
 * converts frequency and Q and writes both in one call. It then reads back the truncated values
 * and calls CalculateTF, so the plotted curves follow the written coefficients. CalculateTF takes
 * the response on input pin 0 and pushes three derived responses to pins 1, 2 and 3, which forward
 * them to connected blocks. Code emits the assembly text once for each input pin.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using Analog.ComplexN;


namespace SharcPubLib
{
    /// <summary>
    /// A class that implements a State Variable Filter with Q value given by parameters.
    /// </summary>
    [Serializable()]
    [AlgFriendlyName("State Variable Filter with parameter Q")]    
    public class StateVarFiltBlkAlg:StateVarFiltAlg, IBlockAlg 
    {
        /// <summary>
        /// These hold the frequency coefficient and the reciprocal of Q between ReceiveData and
        /// CalculateTF. After a write they hold the truncated values, not the exact ones.
        /// </summary>
        private double freq;
        private double oneoverq;

        /// <summary>
        /// zminusone, zminustwo and result are built on first use and then reused. lp, hp and bp
        /// are replaced on every response calculation.
        /// </summary>
        private ComplexArr lp, hp,bp, zminusone, zminustwo, data, result;

        #region properties

        public override long SizeState32Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            { 
                return 1 + 1;
            }
        }
        /// <summary>
        /// Two parameter words: the frequency coefficient goes to address 0 and 1/Q to address 1.
        /// </summary>
        public override long SizeParamMem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return 2;
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of StateVarFiltBlkAlg class 
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public StateVarFiltBlkAlg()
        {}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public StateVarFiltBlkAlg(SerializationInfo info, StreamingContext context): base(info,context)
        {
        }

        #endregion
  
        #region "Methods"
        /// <summary>
        /// Receives the control parameters variables which define the algorithm behavior. Perform 
        /// all necessary actions to implement these changes and returns a result code.</summary>
        /// <param name="arr">values to configure the algorithm</param>
        /// <param name="repcount">receives the algorithm repetition count</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        override public void ReceiveData(System.Collections.ArrayList arr,int repcount)
        {
                FloatPackage[] packarr = new FloatPackage[2];
                packarr[0] = new FloatPackage(this, null, Text + "-Fconstant", -1, "Fconstant");
                packarr[0].mode = 1;
                packarr[1] = new FloatPackage(this, null, Text + "Qconstant", -1, "Qconstant");
                packarr[1].mode = 1;
                // dsp uses a coeff based on freq/samplerate given in 0 to 0.5!
                freq = 2 - 2 * Math.Cos(2 * Math.PI * ((double)arr[0]) / FS);
                freq = Math.Sqrt(freq);
                packarr[0].DoubleValue = freq;
                // For Q = 2 this gives 0.5, and for Q = 0.5 it gives 2. A Q of zero gives infinity
                // rather than an exception, because this is double division.
                oneoverq = 1 / (double)arr[1];
                packarr[1].DoubleValue = oneoverq;
                packarr[0].address = 0;
                packarr[1].address = 1;
                Dsp.Write(packarr);
                // Reading TruncatedValue after the write makes CalculateTF use the values the
                // packages report, not the exact doubles computed above.
                freq = packarr[0].TruncatedValue;
                oneoverq = packarr[1].TruncatedValue;
                CalculateTF();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void CalculateTF()
        {
            // With no response on the input pin there is nothing to shape, so the output pins keep
            // whatever they last held.
            if( ((BasePin)this.Pins[0]).TFarr == null )return;


                data = ((BasePin)this.Pins[0]).TFarr;


                // The delay arrays are made from the first input's frequency grid (WArr) and are
                // kept for all later calls.
                if( zminusone == null || zminustwo == null || result == null )
                {
                    zminusone = new ComplexArr(data.WArr,-1);
                    zminustwo = new ComplexArr(data.WArr,-2);
                    result = new Analog.ComplexN.ComplexArr();
                }

                // With f as freq and d as oneoverq, the coefficients are f²-2+d·f, 1-d·f, f, -f
                // and 0. For example, f = 1 and d = 1 make the first two both 0.
                result = result.Polinomial(
                    (freq*freq-2+oneoverq*freq),
                   (1-oneoverq*freq),
                    freq,
                    -freq,0,
                    zminusone, zminustwo);

                // Band-pass is the input times result. Low-pass scales that by freq and divides by
                // (1 - z^-1). High-pass multiplies it by (1 - z^-1) and divides by freq.
                bp = data*result; 
                lp = data*result*freq/(1-zminusone); 
                // A zero coefficient would mean dividing by zero, so in that case high-pass passes
                // the input response through unchanged.
                if( freq != 0 )hp = data*result*(1-zminusone)/freq;
                else hp = data;

                ((BasePin)this.Pins[1]).TFarr = lp;
                ((BasePin)this.Pins[1]).SendToOpposedPin();
                ((BasePin)this.Pins[2]).TFarr = hp;
                ((BasePin)this.Pins[2]).SendToOpposedPin();
                ((BasePin)this.Pins[3]).TFarr = bp;
                ((BasePin)this.Pins[3]).SendToOpposedPin();
        }

        #endregion//methods
        #region Code generation
        public override System.Collections.ArrayList Code
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
				System.Collections.ArrayList retarr = new System.Collections.ArrayList();
				// Only input pins produce text. The whole list is repeated for each input pin, so
				// a block with two inputs emits it twice.
				for (int i = 0; i < PinCount; i++)
				{
					if ((this.Pins[i] as BasePin).Direction != BasePin.PinDirection.Input)
						continue;
					retarr.Add(".SECTION/DM seg_dmda;");
					retarr.Add(".VAR temp_param["+0x0+"];");
					retarr.Add(".VAR/CIRC state_param["+2+"];");
					retarr.Add(".VAR output["+0x0+"];");
					retarr.Add(".VAR temp_rom[2];");
					retarr.Add("F12=R1+1;");
					retarr.Add(".VAR temp_rom[1];");
					retarr.Add(".VAR temp_var;");
					retarr.Add(".SECTION/PM seg_pmda;");
					retarr.Add(".SECTION/PM seg_pmco;");
					retarr.Add("F2=R1+1;");
					retarr.Add("  F0=pm(i4,m4);");
					retarr.Add("  "+"work:");
					retarr.Add("F12=F12+F8;");
					retarr.Add("temp_output:  .VAR/CIRC temp_output[NUM_CHANS+1]="+(3)+";");
					retarr.Add("param:  .VAR="+"0x0"+","+"0x0"+";");
					retarr.Add("F0=F0/F0;");
					retarr.Add("F0=abs F0;");
					retarr.Add("F2=abs F2;");
					retarr.Add("rts;");
					retarr.Add("MODIFY(i0,"+(BlockSize-1)+"); call "+Text+"_Void;");
					retarr.Add("  F1=PM(Qconstant);");
					retarr.Add("param:  .VAR="+"0x0"+","+"0x0"+";");
					retarr.Add("F0=F0/F0;");
					retarr.Add("F0=abs F0;");
					retarr.Add("F2=abs F2;");
					retarr.Add(Text+":");
					retarr.Add("hp:  .VAR="	+"0x0"		+";");
					retarr.Add("var:  .VAR="	+"0x0"	+","	+"0x0"	+","	+"0x0"			+";");
				}
				return retarr;
            }
        }
        #endregion
    }
}
