/*
 * Computes the processor parameters of a mono RMS detector block with an external detector input,
 * writes them to the DSP, and emits the pin code that feeds its control input. Parameter memory
 * holds the release coefficient at address 0, the log coefficients from address 1 and the dB table
 * after them. SetParamFlags arms a one-shot flag, so the next ReceiveData call also writes the log
 * coefficients. Every ReceiveData call rewrites the release coefficient and the dB table.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Windows.Forms;
using RALDARENCtrls;
using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using FixIntLib;

namespace SharcPubLib
{
	[Serializable]
	[TreeToolBoxAtt("RMS.Standard Resolution.Lower Range (-90 to +6 dB).No Post Gain.Mono.Ext Detector Input")]
	[PinNameAtt(new string[] {"Input", "RMS Control Input"},new string[] {"Output"})]                  
	[PinsAttribute(2,1)]
    [AlgFriendlyName("RMS Mono Ext Input (No Post Gain, Hold, Decay)")]
    public class RMSNoGainHldDcyExtIPMono:BaseSharcAlgorithm,ICompressorNoHoldNoDecayNoPost,ISharcDSP,ISharc46xDSP
    {

        #region Custom Member declarations...

        // The dB table length. It also serves as the index of the release value in the received
        // data and as the table length in the emitted code.
        uint TableSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 34;
            }
        }

        // Set by SetParamFlags and cleared by ReceiveData once the log coefficients are written,
        // so they go out once per SetParamFlags call.
        bool PackAllParams;
		
        // Written to parameter addresses 1 to 5. Its length also sets the table's start address
        // and the LogLen value in Code.
        double[] logcoeffs;

		FloatPackage pack;
		FloatArrayPackage tabpack;
		FloatArrayPackage logpack;


        #endregion Custom Member Declarations...

        #region SigmaStudio Accessor overloads...

        public override long SizeState32Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 1;
            }
        }

        public override long SizeState48Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
        }

        public override long SizeParamMem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // With 5 log coefficients and 34 table entries this is 5 + 34 + 1 = 40 words, laid
                // out as mu_release at 0, logs at 1 to 5 and the table at 6 to 39.
                return logcoeffs.Length + TableSize + 1;  // 1 for mu_release

            }
        }

        public override long SizeCirc32Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
        }

        public override long SizeCirc48Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
        }

        #endregion SigmaStudio Accessor overloads...

        #region constructors...
        /// <summary>
        /// Initialize any data fields
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RMSNoGainHldDcyExtIPMono()
            :base()
        {

            // Both constructors assign the same array, so SizeParamMem, ReceiveData and Code see
            // five coefficients however the object was built.
            logcoeffs = new double[] { 0.86858896, 1.0857362, 1.4476482666666666, 2.1714724, 4.3429448 };

        }

        /// <summary>
        /// Deserialize the algorithm.  Add any new variables used in this class at 
        /// a later date to this method in case you are loading an algorithm 
        /// that was serialized with an older version.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RMSNoGainHldDcyExtIPMono(SerializationInfo info, StreamingContext context)
            :base(info, context)
        {

            // The same values as in the default constructor.
            logcoeffs = new double[] { 0.86858896, 1.0857362, 1.4476482666666666, 2.1714724, 4.3429448 };


        }

        #endregion constructors...

        #region other overloaded methods...


        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool ReserveResources(int b)
        {
            // Reports success without reserving anything.
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReturnResources()
        {
        }

        /// <summary>
        /// Create a pin for the relevant connection
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
        {
            // The pin made while PinCount is 1 gets PARAMETER data whatever the caller passed.
            // Code uses that type to choose the control-input path for this pin.
            if (PinCount == 1)
                data = BasePin.PinData.PARAMETER; // set the data type of the 'Control' input 

            return base.MakePin(dir, signal, data);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetParamFlags()
        {
            PackAllParams = true;

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            try
            {
                // Reads the release value at index 34 and computes 1 - 10^(r / (10 * FS)). The
                // 1e-06 keeps the divisor nonzero when FS is 0. For example, r = -10 at FS = 48000
                // gives an exponent of about -2.083e-5 and mu_release of about 4.797e-5.
                double mu_release = 1.0 - Math.Pow(10.0,  (double)rarr[(int)TableSize] / (10 * (FS + 1e-06)) );
                // Abs keeps the coefficient positive when r is positive, because the power then
                // exceeds 1.
                mu_release = Math.Abs(mu_release);

                pack = new FloatPackage(this, this.Dsp, this.Text + ".ParamSetP28.mu_release", -1, "RMSNoGainExtIP.mu_release");
                pack.mode = 1;
                // mu_release takes parameter address 0, ahead of the log coefficients.
                pack.address = 0;
                pack.DoubleValue = mu_release;
                this.Dsp.Write(pack);

                //  Pack invariant parameters only at the first time ***************
                if (PackAllParams)  // pack the invariant parameters once and only once after initialization/cache clearing
                {
                    // pack log10 coefficients
                    logpack = new FloatArrayPackage(this, this.Dsp, this.Text + ".ParamSetP30.LogCoefs", logcoeffs.Length);
                    logpack.FriendlyName = "RMSNoGainExtIP.LoG10";
                    logpack.mode = 1;
                    logpack.address = 1;
                    logpack.DoubleValues = logcoeffs;
                    this.Dsp.Write(logpack);

                    // Clearing the flag after the write means a failed write leaves it set, so the
                    // next call tries again.
                    PackAllParams = false;
                }

                // Pack the changed parts ***************

                double[] arr = (double[])rarr.GetRange(1, (int)TableSize).ToArray(typeof(double));

                // This slot holds the release value copied from rarr[34], and it is replaced with
                // 0 before the table is written.
                arr[33] = 0.0;  // No hold & decay
                   
                tabpack = new FloatArrayPackage(this, this.Dsp, this.Text + ".ParamSetP29.dB", (int)TableSize);
                tabpack.FriendlyName = "RMSNoGainExtIP.dBTable";
                tabpack.mode = 1;
                // 5 + 1 = 6, so the table fills addresses 6 to 39, right after mu_release and the
                // log coefficients.
                tabpack.address = (uint)(logcoeffs.Length + 1); // +1 for mu_release
                tabpack.DoubleValues = arr;
                this.Dsp.Write(tabpack);
            }
            catch
            {
                // Any failure in the try block surfaces as this exception, including a non-double
                // element, a short rarr and a failed DSP write.
                throw new System.ArgumentOutOfRangeException("", "Couldn't cast supplied data to double!");
            }
        }

        // Builds the assembly lines for input pins only. Output pins add nothing.
        public override ArrayList Code
        {
            #region SigmaStudio Registers..

            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                ArrayList arr = new ArrayList();

                // Add I/O pin code generation
                for (int k = 0; k < PinCount; k++)
                {
                    // A DATA input adds one register load line.
                    if  ( ((Pins[k] as BasePin).Direction == BasePin.PinDirection.Input) && ((Pins[k] as BasePin).Data == BasePin.PinData.DATA) )
                        arr.Add("@ADAU145X_DM_TOREG(" + (Pins[k] as BasePin).Name + ");  //Input pin");

                    if ((Pins[k] as BasePin).Direction == BasePin.PinDirection.Input && (Pins[k] as BasePin).Data == BasePin.PinData.PARAMETER)
                    {
                        // A PARAMETER input first adds a line that moves its pin value, then ten
                        // WRITESPT lines. Those lines take indices 0 to 9 and target the labels
                        // Sec0Ins10 to Sec0Ins19.
                        arr.Add("@ADAU145X_DM_FROMREG(" + (Pins[k] as BasePin).Name + ");  //Input pin");
                        arr.Add("@ADAU145X_WRITESPT(sr013, 135, 0, Sec0Ins10);  //Send data to port control input.");
                        arr.Add("@ADAU145X_WRITESPT(sr013, 135, 1, Sec0Ins11);  //Send data to port control input.");
                        arr.Add("@ADAU145X_WRITESPT(sr013, 135, 2, Sec0Ins12);  //Send data to port control input.");
                        arr.Add("@ADAU145X_WRITESPT(sr013, 135, 3, Sec0Ins13);  //Send data to port control input.");
                        arr.Add("@ADAU145X_WRITESPT(sr013, 135, 4, Sec0Ins14);  //Send data to port control input.");
                        arr.Add("@ADAU145X_WRITESPT(sr013, 135, 5, Sec0Ins15);  //Send data to port control input.");
                        arr.Add("@ADAU145X_WRITESPT(sr013, 135, 6, Sec0Ins16);  //Send data to port control input.");
                        arr.Add("@ADAU145X_WRITESPT(sr013, 135, 7, Sec0Ins17);  //Send data to port control input.");
                        arr.Add("@ADAU145X_WRITESPT(sr013, 135, 8, Sec0Ins18);  //Send data to port control input.");
                        // Embeds the log coefficient count, 5, and the block's Text in the emitted
                        // declaration.
                        arr.Add("extern int rms1_LogLen = " + logcoeffs.Length.ToString() + ", " + this.Text + "_LogType = FLOAT;");
                        arr.Add("@ADAU145X_WRITESPT(sr013, 135, 9, Sec0Ins19);  //Send data to port control input.");
                        arr.Add(this.Text + "_Mu_ReleaseType = FLOAT;");

                        // Each label stores mr0 at Arg0Buff offsets 9 to 18 and jumps to LoopEnd,
                        // except the last label, which falls through to it.
                        arr.Add("Sec0Ins10: dm(Arg0Buff + 9) = mr0;");
                        arr.Add("           jump LoopEnd;");
                        arr.Add("Sec0Ins11: dm(Arg0Buff + 10) = mr0;");
                        arr.Add("           jump LoopEnd;");
                        arr.Add("Sec0Ins12: dm(Arg0Buff + 11) = mr0;");
                        arr.Add("           jump LoopEnd;");
                        arr.Add("Sec0Ins13: dm(Arg0Buff + 12) = mr0;");
                        arr.Add("           jump LoopEnd;");
                        arr.Add("Sec0Ins14: dm(Arg0Buff + 13) = mr0;");
                        arr.Add("           jump LoopEnd;");
                        arr.Add("Sec0Ins15: dm(Arg0Buff + 14) = mr0;");
                        arr.Add("           jump LoopEnd;");
                        arr.Add("Sec0Ins16: dm(Arg0Buff + 15) = mr0;");
                        arr.Add("           jump LoopEnd;");
                        // Embeds TableSize, 34, as the dB length.
                        arr.Add("extern int rms1_dBLen = " + TableSize.ToString() + ";");
                        arr.Add("Sec0Ins17: dm(Arg0Buff + 16) = mr0;");
                        arr.Add("           jump LoopEnd;");
                        arr.Add("Sec0Ins18: dm(Arg0Buff + 17) = mr0;");
                        arr.Add("           jump LoopEnd;");
                        arr.Add("Sec0Ins19: dm(Arg0Buff + 18) = mr0;");
                        arr.Add("LoopEnd:");
                    }
                }

                return arr;
            }

            #endregion SigmaStudio Registers
        }

        #endregion other overloaded methods...

    }
}
