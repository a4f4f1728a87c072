/*
 * Turns a requested cutoff frequency into the one coefficient this state variable filter block
 * runs with on the DSP, and builds the block's assembly text. ReceiveData reads the frequency from
 * the first entry of the incoming list and scales it against the sampling rate FS. It writes the
 * result as one float to parameter address 0, the only parameter word that SizeParamMem reserves.
 * No Q value is handled in this class. The memory sizes and the Code text must agree with each
 * other, because both describe the same block when the program is laid out.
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
    /// A class that implements a State Variable Filter with external Q value.
    /// </summary>
    [Serializable()]
    [AlgFriendlyName("State Variable filter (external Q)")]
    public class StateVarFiltQBlkAlg:StateVarFiltQAlg, IBlockAlg 
    {
        #region properties

        /// <summary>
        /// Two 32-bit state words, matching the two-entry circular state_param buffer declared in
        /// Code.
        /// </summary>
        public override long SizeState32Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            { 
                return 1 + 1;
            }
        }

        /// <summary>
        /// One parameter word, which holds the frequency coefficient that ReceiveData writes at
        /// address 0.
        /// </summary>
        public override long SizeParamMem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return 1;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of StateVarFiltQBlkAlg class
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public StateVarFiltQBlkAlg()
        {}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public StateVarFiltQBlkAlg(SerializationInfo info, StreamingContext context): base(info,context)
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
            // The label joins the block's Text with -Fconstant, which ties the value to this block
            // instance.
            FloatPackage package = new FloatPackage(this,null,Text+"-Fconstant",-1,"Fconstant");
            package.mode = 1;
            package.protocol = 0;
            // The square root of 2 - 2cos(2πf/FS) equals 2·sin(πf/FS). For f = FS/6 the cosine is
            // 0.5, so the inner value is 1 and the coefficient is 1. For f = FS/4 the inner value
            // is 2 and the coefficient is about 1.414. arr[0] must hold a boxed double, or the
            // cast throws.
            double coeff;
            // dsp uses a coeff based on freq/samplerate given in 0 to 0.5!
            coeff = 2 - 2 * Math.Cos(2 * Math.PI * ((double)arr[0]) / FS);
            coeff = Math.Sqrt(coeff);
            package.DoubleValue = coeff;
            package.address = 0;
            // The coefficient is written on every call, even when the value has not changed.
            Dsp.Write(package);
        }
        #endregion//methods
        #region Code generation
        public override System.Collections.ArrayList Code
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
				// The assembly comes back as one string per line. The block's Text becomes its
				// entry label, and BlockSize-1 is written into the MODIFY step as a number, so the
				// text has to be fetched again after either of them changes.
				System.Collections.ArrayList retarr = new System.Collections.ArrayList();
				retarr.Add(".SECTION/DM seg_dmda;");
				retarr.Add(".VAR temp_param["+0x0+"];");
				retarr.Add(".VAR/CIRC state_param["+2+"];");
				retarr.Add(".VAR input["+0x0+"];");
				retarr.Add(".VAR output["+0x0+"];");
				retarr.Add(".VAR temp_var;");
				retarr.Add(".VAR temp_var2;");
				retarr.Add(".VAR temp_rom[1];");
				retarr.Add(".ENDSEG;");
				retarr.Add(".SECTION/PM seg_pmda;");
				retarr.Add(".SECTION/PM seg_pmco;");
				retarr.Add("  setup:");
				retarr.Add("  F0=pm(i4,m4);");
				retarr.Add("  "+"work:");
				retarr.Add("F8=R1+1;");
				retarr.Add("F8=F8/F0;");
				retarr.Add("F8=fix F8,R8;");
				retarr.Add("F2=F4/F0;");
				retarr.Add("F12=F12+F8;");
				retarr.Add("F2=R1;");
				retarr.Add("F12=F12+F2;");
				retarr.Add("F0=F0/F0;");
				retarr.Add("F0=abs F0;");
				retarr.Add("F2=abs F2;");
				retarr.Add("rts;");
				retarr.Add("MODIFY(i0,"+(BlockSize-1)+"); call "+Text+"_Void;");
				retarr.Add("temp_output:  .VAR/CIRC temp_output[NUM_CHANS+1]="+(2)+";");
				retarr.Add("temp_input:  .VAR="	+"0x0"		+";");
				retarr.Add("F0=F0/F0;");
				retarr.Add("F0=abs F0;");
				retarr.Add("lp:  .VAR="	+"0x0"		+";");
				retarr.Add(Text+":");
				retarr.Add("hp:  .VAR="	+"0x0"		+";");
				retarr.Add("var:  .VAR="	+"0x0"	+","	+"0x0"	+","	+"0x0"			+";");
				retarr.Add("param:  .VAR="+"0x80000000"+";");
				return retarr;
            }
        }
        #endregion
    }
}
