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
      
    [PinsAttribute(0, 1)]
    [PinNameAtt(new String[] { }, new String[] { "Square Wave" })]
    [TreeToolBoxAtt("Oscillator")]


    [AlgFriendlyName("Square Wave Generator")]

    public class SquareWaveGen : BaseSharcAlgorithm, IInput, ISquarelook
    {
        // Labels of this instance in the block form's code: parameters, delay line, entry point and
        // state, each named after Text.
        protected string label_param { get { return Text + "_param"; } }
        protected string label_delay { get { return Text + "_delay"; } }
        protected string label_start { get { return Text + "_start"; } }
        protected string label_state { get { return Text + "_state"; } }

        // The oscillator is of second order: two state words (SizeState32Mem).
        protected int Order { get { return 2; } }

        FixInt32Package[] packarr;
        FloatPackage pack;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SquareWaveGen() : base()
        { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SquareWaveGen(SerializationInfo info, StreamingContext context)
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
            packarr = new FixInt32Package[2];

            packarr[0] = new FixInt32Package(this, Dsp, Text + "_wcos", 2, 30, -1, "wcosalpha");
           packarr[1] = new FixInt32Package(this, Dsp, Text + "_wsin", 2, 30, -1, "wsinalpha");

            pack = new FloatPackage(this, Dsp, Text + "_Amp", -1, "amp");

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
                Dsp.Write(packarr);

                pack.DoubleValue = (double)rarr[2];
                pack.mode = 1;
                pack.address = 2;
                Dsp.Write(pack);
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

                arr.Add("// Rechteckschwingung");
                arr.Add("#include <signal.h>");
                arr.Add(" #include <stdlib.h>");
                arr.Add("#include <fract.h>");
                arr.Add("#include <filter.h>");
                arr.Add("#include <math.h>");

                // --- Read-only

                arr.Add("\n//*** External Parameters (read-only) *** ");
                arr.Add("extern int wcosalpha;"); 
                arr.Add("extern int wsinalpha;");
                arr.Add("extern float amp;");
                
                arr.Add("\tfloat1 xim = 0.0;");
                arr.Add("\tfloat1 xre = alpha;");
                
                arr.Add("\tif (cosinus >= 0)");
                arr.Add("\tsignalOut = 1;");
                arr.Add("\telse ");
                arr.Add("\tsignalOut = -1;");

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
