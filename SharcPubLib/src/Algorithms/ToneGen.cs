using System;
using System.Collections;
using Analog.BaseLib.Algorithm;
using RALDARENCtrls;
using Analog.BaseLib.IC;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;


namespace SharcPubLib
{
    [Serializable]
    [PinNameAtt(new String[] { }, new String[] { "Sine Wave" })]
    [AlgFriendlyName("Sine Tone")]
    [PinsAttribute(0, 1)]
    [TreeToolBoxAtt("Oscillator")]

    public class ToneGen : BaseSharcAlgorithm, IInput, Isin_lookupAlg
    {
        // How the block form builds its code (its own block template, not the math template), and
        // the register its state label is numbered with.
        protected ALG_TYPE alg_type = ALG_TYPE.BLOCK_ALGORITHM;
        protected int Bitreg;

        FixInt32Package[] packarr;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ToneGen() : base()
        { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ToneGen(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        public override Int64 SizeState32Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 2;
            }
        }
        public override Int64 SizeState48Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
        }
        public override Int64 SizeParamMem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 3;
            }
        }
        public override Int64 SizeCirc32Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
        }
        public override Int64 SizeCirc48Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void InitializePack(int rep)
        {
#if SHARCALG
            return;
#endif
            packarr = new FixInt32Package[3];

            packarr[0] = new FixInt32Package(this, Dsp, Text + "_wcos", 2, 30, -1, "wcosalpha");
            packarr[1] = new FixInt32Package(this, Dsp, Text + "_wsin", 2, 30, -1, "wsinalpha");
            packarr[2] = new FixInt32Package(this, Dsp, Text + "_Amp", 32, 0, -1, "amp");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReceiveData(ArrayList rarr, int repcount)
        {
#if SHARCALG
            return;
#endif
            try
            {
                InitializePack(repcount);
                packarr[0].DoubleValue = Math.Cos(((double)rarr[1] * Math.PI));
                packarr[0].mode = 1;
                packarr[0].address = 0;
                packarr[1].DoubleValue = Math.Sin(((double)rarr[1] * Math.PI));
                packarr[1].mode = 1;
                packarr[1].address = 1;
                packarr[2].DoubleValue = (double)rarr[2];
                packarr[2].mode = 1;
                packarr[2].address = 2;

                Dsp.Write(packarr);
            }
            catch (Exception ex)
            {
                throw new ArgumentOutOfRangeException("connection problems.", ex);
            }
        }

        public override ArrayList Code
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
#if SHARCALG
                return null;
#else
                ArrayList arr = new ArrayList();
                
               arr.Add("//Sin-Tone");
               arr.Add("#include <signal.h>");
               arr.Add(" #include <stdlib.h>");
               arr.Add("#include <fract.h>");
               arr.Add("#include <filter.h>");
               arr.Add("#include <math.h>");

                // --- Read-only

                arr.Add("\n//** External Parameters (read-only)*** ");
                arr.Add("extern int wcosalpha;"); 
               arr.Add("extern int wsinalpha;");
               arr.Add("extern int Ampl");

                arr.Add("\tfloat1 xre = alpha;");
                arr.Add("\tforward = (forward > Ampmax) ? forward - forward - 1 : forward +  wcosalpha * forward - wsinalpha * forward;");
                arr.Add("\tfloat1 xim = 0.0;");

                arr.Add("\tsignalOut = forward * Ampl;"); 
                
                arr.Add("     }");

                return arr;
#endif
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetInitialSamplingRate(int samplingrate)
        {
            FS = samplingrate;
        }
    }  
}
