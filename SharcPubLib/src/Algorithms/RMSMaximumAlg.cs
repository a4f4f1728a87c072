/*
 * Models a two-input hold block that tracks the RMS level of its signal input and keeps its
 * maximum, with a reset input. When data arrives, a smoothing coefficient is computed from the
 * received value and the sample rate and written to parameter address 0, and the five log
 * coefficients are written from address 1. Which method does the writing depends on whether the
 * chip is a 46x part. The Code property emits assembler declarations and initialisation lines
 * whose symbol names are all prefixed with the block's Text, so they line up with the package
 * names used in those writes.
 */
using System;
using System.Collections;
using Analog.BaseLib.Pin;
using SharcPubLib;

using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib;
using RALDARENCtrls;


namespace  SharcPubLib
{
    [Serializable]
    [TreeToolBoxAtt("DSP Functions.Hold.RMS Max")]
    [PinsAttribute(2, 1)]
    [PinNameAtt(new String[] { "Reset", "Signal" }, new String[] { "RMS Max" })]
    [AlgFriendlyName("RMS Maximum and hold With Reset")]
    public class RMSMaximumAlg : BaseSharcAlgorithm, ISharcDSP, ISharc46xDSP, IRMSWithTC
    {
        // Three 32-bit state words are used; no 48-bit state or circular buffers.
        override public long SizeState32Mem { get { return 3; } }
        override public long SizeState48Mem { get { return 0; } }
        // One word for the smoothing coefficient at address 0 plus one per log coefficient from
        // address 1, so six words with the five-entry table.
        override public long SizeParamMem { get { return logcoeffs.Length + 1; } }
        override public long SizeCirc32Mem { get { return 0; } }
        override public long SizeCirc48Mem { get { return 0; } }

        // Fixed table written verbatim to the chip; its length also sizes parameter memory and the
        // emitted _hold_int array.
        protected double[] logcoeffs;

        // Holds the most recently built coefficient package; each call replaces it.
        private FloatPackage packarr;

        public RMSMaximumAlg()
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

        // The first pin created, while PinCount is still zero, is always given Init data whatever
        // the caller asked for; later pins keep the requested data.
        public override Analog.BaseLib.Pin.BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
        {
            if (this.PinCount == 0)
            {
                data = BasePin.PinData.Init;
            }
            return base.MakePin(dir, signal, data);
        }
        // Deserialization chains to the base constructor rather than the default one, so the table
        // must be rebuilt here or it would be null after a design is loaded.
        public RMSMaximumAlg(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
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

        // No chip resources are claimed, so reservation always succeeds and release has nothing to
        // undo.
        public override bool ReserveResources(int b)
        {
            return true;
        }

        public override void ReturnResources()
        {
        }


        // On 46x parts this does nothing, and the coefficient is sent by ReceiveData_tcval
        // instead. Otherwise the coefficient and table are built on every call but written only
        // when repcount is zero.
        public override void ReceiveData(ArrayList dataarr, int repcount)
        {
            if (this.IsSharc46x)
            {
                return;
            }

            double HT = (double)dataarr[0];

            // x = |1 - 10^(HT/(10*FS))|. For example HT = -10 at FS = 48000 gives 10^(-0.0000208)
            // ≈ 0.999952, so x ≈ 0.000048; the absolute value gives the same positive result for
            // HT = +10.
            double x = 1.0 - System.Math.Pow(10, HT / (10.0 * FS));
            x = Math.Abs(x);


            packarr = new FloatPackage(this, Dsp, Text + "_rmsc", -1, "X");
            packarr.mode = 1;
            packarr.DoubleValue = x;
            // Address 0 is the coefficient slot; the table follows from address 1, matching
            // SizeParamMem.
            packarr.address = 0;
            if (repcount == 0)
            {
                Dsp.Write(packarr);
            }

            FloatArrayPackage logcoeffspack = new FloatArrayPackage(this, Dsp, Text + "_logcoeffs", logcoeffs.Length);
            logcoeffspack.FriendlyName = "logcoeffspack";
            logcoeffspack.mode = 1;
            logcoeffspack.address = 1;
            logcoeffspack.DoubleValues = logcoeffs;

            if (repcount == 0)
            {
                Dsp.Write(logcoeffspack);
            }

        }

        // 46x counterpart of ReceiveData: it writes only the smoothing coefficient, on every call
        // regardless of repcount, and does not write the log table.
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

        // Emits the hold-state initialisation: zeroes _hold1, _hold2, _z and the output register,
        // sets _oflg to -1, and declares the shared symbols; each assignment is tagged with a
        // comment naming the block.
        private void AddHoldCode(ArrayList arr)
        {
            arr.Add(Text + "_hold1 = 0;   " + "//" + Text);
            arr.Add(".extern " + Text + "_logcoeffs");
            arr.Add(".extern " + Text + "_tcval");
            arr.Add(".extern " + Text + "_tc_flag");
            arr.Add(".extern " + Text + "_oflg");
            arr.Add(".extern " + Text + "_tctmp");
            arr.Add(".extern " + Text + "_cnttmp");
            arr.Add(".extern " + Text + "_temp1");
            arr.Add(".import " + Text + "_hold1;");
            arr.Add(".import " + Text + "_hold2;");
            arr.Add(".import " + Text + "_z;");
            arr.Add(Text + "_hold2 = 0;   " + "//" + Text);
            arr.Add(Text + "_z = 0;	    " + "//" + Text);
            arr.Add("dm(" + Text + "_out_reg" + ") = 0;	    " + "//" + Text);
            arr.Add("dm(" + Text + "_oflg" + ") = -1;	    " + "//" + Text);
        }

        // Walks the pins in order and acts only on inputs. Without the 46x flag, the first input
        // pin only exports its _rms_reg, and every later input pin emits the imports, the
        // _hold_int array and the hold code. On 46x the hold code is emitted first, pin 0 is
        // skipped and b is cleared, so each remaining input pin takes the import branch.
        override public ArrayList Code
        {
            get
            {
                ArrayList arr = new ArrayList();
                bool b = true;
                int i = 0;
                if (IsSharc46x)
                {
                    AddHoldCode(arr);
                    b = false;
                    i = 1;
                }
                for (; i < PinCount; i++)
                {
                    if ((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
                    {

                        if (b)
                        {
                            arr.Add(".extern " + (Pins[i] as BasePin).Name + "_rms_reg");
                            b = false;
                        }
                        else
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

                            // _hold_int gets one element per log coefficient, five with the
                            // current table.
                            arr.Add(".var " + Text + "_hold_int[" + this.logcoeffs.Length.ToString() + "]; " + "//" + Text);

                            arr.Add(".extern " + Text + "_rms_reg");
                            arr.Add(".extern " + Text + "_rmsc");

                            if (!IsSharc46x)
                            {
                                AddHoldCode(arr);
                            }
                        }
                    }
                }

                return arr;
            }
        }

    }
}
