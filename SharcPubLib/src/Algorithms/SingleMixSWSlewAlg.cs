/*
 * Holds one gain for a mixer block. ReceiveData takes the gain from the designer, sends it to the
 * signal processor as a float package and then recomputes the frequency response, so scale must be
 * set before CalculateTF runs. CalculateTF reads the response on each input pin, combines it with
 * the gain, sums the results and hands the total to the output pin, which forwards it to the
 * connected block. Code emits assembly text that runs run_ampGain once per input and accumulates
 * the results into amp{0}Out.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.Serialization;

using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.ComplexN;
using Analog.BaseLib.IC;

using RALDARENCtrls;


namespace SharcPubLib
{
    /// <summary>
    /// Pins[0] is the output and Pins[1] onward are the inputs; CalculateTF and Code both rely on
    /// that order.
    /// </summary>
    [Serializable(), PinNameAtt(new string[]{"Input","Input"}, new string[]{"Output"}), AlgFriendlyName("Single Mix Slew"), PinsAttribute(1,1), TreeToolBoxAtt("Mixers.Single Control.Clickless SW Slew")]
    public class SingleMixSWSlewAlg : BaseSharcAlgorithm, INEWSingleCntrlMixerAlg, ISharcDSP, ISharc46xDSP
    {
        // Reports one 32-bit state word here and one parameter word below; the 48-bit and circular
        // sizes are zero.
        public override long SizeState32Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 1; }
        }

        public override long SizeState48Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 0; }
        }

        public override long SizeParamMem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 1; }
        }

        public override long SizeCirc32Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 0; }
        }

        public override long SizeCirc48Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 0; }
        }

        // These are scratch values that ReceiveData and CalculateTF rebuild on every call; each
        // one is reassigned before it is read, so only scale carries over between calls.
        private FloatPackage pack;
        private ComplexArr data;
        private ComplexArr state;
        private ComplexArr result;
        private ComplexArr temp;

        // This is the gain that CalculateTF applies. It starts at 1.0 and keeps that value until
        // ReceiveData supplies another.
        double scale;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public SingleMixSWSlewAlg()
        {
            this.scale = 1.0;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public SingleMixSWSlewAlg(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // scale is not restored from info, so a deserialized block uses 1.0 until ReceiveData
            // runs again.
            this.scale = 1.0;
            
        }

        // Always returns true, and ReturnResources has nothing to release.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool ReserveResources(int b)
        {return true;}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ReturnResources()
        {}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ReceiveData(ArrayList dataarr, int repcount)
        {
            try
            {
                // dataarr[0] must be a boxed double. An empty list or another type throws here,
                // and the exception is passed on to the caller with scale unchanged. Later
                // failures in Write or CalculateTF are passed on too, after scale is updated.
                scale = (double)dataarr[0];
                pack = new FloatPackage(this, this.Dsp, this.Text + "Scale", -1, "Scale");
                pack.DoubleValue = scale;
                pack.mode = (byte)1;
                pack.address = (uint)(0);

                // Only the call with repcount 0 writes to the processor. Other repcounts update
                // scale and the response without a write.
                if (repcount == 0)
                {
                    Dsp.Write(pack);
                }
                this.CalculateTF();
            }
            catch 
            {
                throw;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void CalculateTF()
        {
            // Reset so that if no input pin has a response, result stays null and the output pin
            // is left untouched.
            result = null;
            for (int i = 0; i < this.RepCount; i++)
            {
                // Input i of RepCount lives at Pins[i + 1]. Inputs without a response are skipped
                // rather than counted as zero.
                if (((BasePin)Pins[i + 1]).TFarr != null)
                {
                    data = new ComplexArr(((BasePin)Pins[i + 1]).TFarr.WArr);
                    data = data + ((BasePin)Pins[i + 1]).TFarr;
                    if (result == null)
                    {
                        // Seeded from the first connected input's frequency grid, so every later
                        // term is added on that grid.
                        result = new ComplexArr(data.WArr);
                    }
                    temp = new ComplexArr(data.WArr);
                    state = new ComplexArr(data.WArr, 0.0);
                    // Each input contributes (temp + state * scale) * data, where state is built
                    // with 0.0, and the terms are summed across inputs.
                    result = result + (temp + state * scale) * data;
                }
            }
            // Only a non-null sum is published, and SendToOpposedPin passes it on to the block
            // wired to the output.
            if (result != null)
            {
                ((BasePin)Pins[0]).TFarr = result;
                ((BasePin)Pins[0]).SendToOpposedPin();
            }
        }

        #region Code
        public override ArrayList Code
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                ArrayList l = new ArrayList();
                // The first input pin gets the full preamble: the extern declaration, loads of
                // u_temp and u_temp2 each followed by run_ampGain, and the first store into
                // amp{0}Out. Every later input pin only loads from its own name plus 0 and calls
                // run_ampGain.
                bool first = true;
                if (this.RepCount == 2)
                {
                    for (int i = 0; i < PinCount; i++)
                    {
                        if ((this.Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
                        {
                            if (first)
                            {
                                l.Add(" .extern _" + (this.Pins[i] as BasePin).Name + ";"); 
                                l.Add("TempNew = dm(u_temp, m2);");
                                l.Add("run_ampGain;");
                                l.Add("amp{0}Out = dm(results_new, m_one);");
                                l.Add("TempNew = dm(u_temp2, m2);");
                                l.Add("run_ampGain;");
                                first = false;
                            }
                            else
                            {
                                l.Add("TempNew = dm(_" + (this.Pins[i] as BasePin).Name+"0, m2);");
                                l.Add("run_ampGain;");
                            }
                        }
                    }
                    // The final accumulation into amp{0}Out is emitted once, after the pin loop;
                    // {0} stays literal in the text.
                    l.Add("amp{0}Out = amp{0}Out + dm(results_new, m_one);");
                }
                else
                {
                    for (int i = 0; i < PinCount; i++)
                    {
                        if ((this.Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
                        {
                            if (first)
                            {
                                l.Add(" .extern _" + (this.Pins[i] as BasePin).Name + ";"); 
                                l.Add("TempNew = dm(u_temp, m2);");
                                l.Add("run_ampGain;");
                                l.Add("amp{0}Out = dm(results_new, m_one);");
                                l.Add("TempNew = dm(u_temp2, m2);");
                                l.Add("run_ampGain;");
                                first = false;
                            }
                            else
                            {
                                l.Add("TempNew = dm(_" + (this.Pins[i] as BasePin).Name+"0, m2);");
                                l.Add("run_ampGain;");
                            }
                        }
                    }
                    l.Add("amp{0}Out = amp{0}Out + dm(results_new, m_one);");
                }
                
                // A trailing empty line ends the block's code.
                l.Add("");
                return l;
            }


        }
        #endregion
    }

		
}
