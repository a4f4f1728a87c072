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
    [PinNameAtt(new String[] { }, new String[] { "Sawtooth Wave" })]    
    [TreeToolBoxAtt("Oscillator")]
    [AlgFriendlyName("Sawtooth - Wave")]    
    public class SawtoothGen : BaseSharcAlgorithm, IInput, ISawLook
    {
        FixInt32Package[] packarr;
        FloatPackage[] floatarr;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SawtoothGen() : base()
        { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SawtoothGen(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        public override Int64 SizeState32Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 5;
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
                return 4;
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

            floatarr = new FloatPackage[2];
            floatarr[0] = new FloatPackage(this, Dsp, Text + "amp", -1, "amp");
            floatarr[1] =new FloatPackage(this, Dsp, Text + "lim", -1, "lim");
            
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
                packarr[0].address = 1;
                packarr[1].DoubleValue = Math.Sin(((double)rarr[1] * Math.PI));
                packarr[1].mode = 1;
                packarr[1].address = 2;                
                Dsp.Write(packarr);

                floatarr[0].DoubleValue = (double)rarr[2];
                floatarr[0].mode = 1;
                floatarr[0].address = 3;

                double Q = ((double)rarr[1] * 2);
                floatarr[1].DoubleValue = Q;
                floatarr[1].mode = 1;
                floatarr[1].address = 0;

                Dsp.Write(floatarr);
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
                arr.Add("extern float amp;");
                arr.Add("extern int wsinalpha;");
                arr.Add("extern float lim;");

                arr.Add("\n//*** External Inputs/Outputs ***");
                arr.Add("fract forward, fract* signal, fract* signalOut");

                arr.Add("circfract DelayBuf[100] = { 0, };");

                arr.Add("\n    for(sample = 0; sample < BLOCKSIZE; sample++)");
                arr.Add("   {");
                arr.Add("\tfloat1 xre = alpha;"); 
                arr.Add("\tfloat1 xim = 0.0;");

                arr.Add("\tforward = (forward > Ampmax) ? forward - forward - 1 : forward +  wcosalpha * forward - wsinalpha * forward;"); 
                arr.Add("     out = rcircget(DelayBuf);");
                arr.Add("	rcircput((fract)signal, DelayBuf);");
                arr.Add("	*signalOut = out;");
                arr.Add("\tmemcpy(real, xre, sizeof(real));");
                arr.Add("\tmemcpy(imag, xim, sizeof(imag));");

                arr.Add("    }");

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
