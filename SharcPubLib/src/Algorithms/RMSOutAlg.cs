/*
 * Models a single-input block, marked obsolete, that outputs the RMS level of its signal and holds
 * it. Only 46x parts receive coefficients: ReceiveData writes the smoothing coefficient to
 * parameter address 0 and the log table from address 1, and ReceiveData_tcval rewrites only the
 * coefficient. The Code property emits declarations and initialisation lines whose names are
 * prefixed with the block's Text and match the package names used in those writes.
 */
using System;
using System.Collections;

using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib;
using System.Windows.Forms;
using Analog.BaseLib.Pin;
using SharcPubLib;

namespace SharcPubLib
{
    [Serializable]
    [PinNameAtt(new String[] { "Signal" }, new String[] { "RMS Out" })]
    [AlgFriendlyName("RMS Output and hold")]
    [PinsAttribute(1, 1)]
    [Obsolete]
    [TreeToolBoxAtt("Arithmetic Operations.RMS Out")]
    public class RMSOutAlg : BaseSharcAlgorithm, ISharcDSP, ISharc46xDSP, IRMSMax 
    {

        // One 32-bit state word; no 48-bit state or circular buffers are used.
        override public long SizeState32Mem { get { return 1; } }

        override public long SizeState48Mem { get { return 0; } }

        // Coefficient slot at address 0 plus one word per table entry, six with the current table.
        override public long SizeParamMem { get { return logcoeffs.Length + 1; } }

        override public long SizeCirc32Mem { get { return 0; } }

        override public long SizeCirc48Mem { get { return 0; } }


        // Same fixed five-entry table as the RMS maximum block; its length sizes parameter memory
        // and _hold_int.
        protected double[] logcoeffs;

        // Most recently built coefficient package, replaced on each call.
        private FloatPackage packarr;


        public RMSOutAlg()
            : base()
        {
            logcoeffs = new double[] 
            {
                0.86858896,
                1.0857362,
                1.4476482666666666,
                2.1714724,
                4.3429448
            };
        }




        // Chains to the base deserialization constructor, which bypasses the default one, so the
        // table is rebuilt here to stay non-null after loading.
        public RMSOutAlg(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            logcoeffs = new double[] 
            {
                0.86858896,
                1.0857362,
                1.4476482666666666,
                2.1714724,
                4.3429448
            };

        }

        // Nothing is reserved, so reservation always succeeds and release has nothing to undo.
        public override bool ReserveResources(int b)
        {
            return true;
        }

        public override void ReturnResources()
        {
        }

        // Writes only on 46x parts and ignores repcount, so every call resends both packages; on
        // other parts it does nothing.
        public override void ReceiveData(ArrayList dataarr, int repcount)
        {

            if (this.IsSharc46x)
            {
                double HT = (double)dataarr[0];


                // x = |1 - 10^(HT/(10*FS))|; HT = -20 at FS = 48000 gives 10^(-0.0000417) ≈
                // 0.999904, so x ≈ 0.000096.
                double x = 1.0 - System.Math.Pow(10, HT / (10.0 * FS));
                x = Math.Abs(x);

                packarr = new FloatPackage(this, Dsp, Text + "_rmsc", -1, "X");

                packarr.mode = 1;
                packarr.DoubleValue = x;
                packarr.address = 0;

                Dsp.Write(packarr);

                FloatArrayPackage logcoeffspack = new FloatArrayPackage(this, Dsp, Text + "_logcoeffs", logcoeffs.Length);
                logcoeffspack.FriendlyName = "logcoeffspack";
                logcoeffspack.mode = 1;
                // The table starts right after the coefficient at address 0.
                logcoeffspack.address = 1;
                logcoeffspack.DoubleValues = logcoeffs;

                Dsp.Write(logcoeffspack);


            }

        }


        // Resends only the smoothing coefficient, on every call, leaving the log table as last
        // written.
        public void ReceiveData_tcval(ArrayList dataarr, int repcount)
        {
            if (this.IsSharc46x)
            {
                double HT = (double)dataarr[0];

                double x = 1.0 - System.Math.Pow(10, HT / (10.0 * FS));
                x = Math.Abs(x);


                packarr = new FloatPackage(this, Dsp, Text + "_rmsc", -1, "X");
                packarr.mode = 1;
                packarr.DoubleValue = x;
                packarr.address = 0;
                Dsp.Write(packarr);

            }

        }

        // Declares _hold_int with one element per table entry and the shared symbols, then sets
        // _oflg to -1, tagged with the block name.
        private void AddOutputCode(ArrayList arr)
        {
            arr.Add(".var " + Text + "_hold_int[" + this.logcoeffs.Length.ToString() + "]; " + "//" + Text);
            arr.Add(".extern " + Text + "_rms_reg");
            arr.Add(".extern " + Text + "_rmsc");
            arr.Add(".extern " + Text + "_tmp");

            arr.Add(".extern " + Text + "_logcoeffs");
            arr.Add(".extern " + Text + "_tcval");
            arr.Add(".extern " + Text + "_tc_flag");
            arr.Add(".extern " + Text + "_oflg");

            arr.Add("dm(" + Text + "_oflg" + ") = -1;	    " + "//" + Text);
        }

        // On 46x parts the output code comes first and the loop starts at pin 1. Otherwise every
        // input pin from pin 0 emits the imports followed by the output code, and output pins add
        // nothing.
        override public ArrayList Code
        {
            get
            {
                ArrayList arr = new ArrayList();
                int i = 0;
                if (this.IsSharc46x)
                {
                    AddOutputCode(arr);
                    i = 1;
                }
                for (; i < this.PinCount; i++)
                {
                    if ((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
                    {
                        arr.Add(".import " + (Pins[i] as BasePin).Name + "_rms_reg");
                        arr.Add(".import " + Text + "_rmsc");
                        arr.Add(".import " + Text + "_logcoeffs");

                        arr.Add(".import " + Text + "_tcval");
                        arr.Add(".import " + Text + "_tc_flag");
                        arr.Add(".import " + Text + "_oflg");
                        arr.Add(".import " + Text + "_tctmp");
                        arr.Add(".import " + Text + "_cnttmp");
                        arr.Add(".import " + Text + "_temp1");

                        AddOutputCode(arr);
                    }
                }

                return arr;
            }
        }



    }
}
