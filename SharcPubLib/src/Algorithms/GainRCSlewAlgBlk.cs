/*
 * Provides the block-processing variant of the RC-slew gain; it inherits everything from
 * GainRCSlewAlg and replaces only the generated assembly. Code emits a preamble with SAMFRAME(1)
 * after each C_ssadd and a SIMD call counted from BlockSize. It then emits a hardware loop body
 * and a tail of multiply lines placed between the loop-end and finish labels. Labels carry the
 * instance's Text as a prefix, and the stack lines are added only when Dsp implements
 * ISharc46xDSP.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;


using SymC = SharcPubLib.Constants;
using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;

using Analog.ComplexN;

namespace SharcPubLib
{
    #region Block Algorithm
    /// <summary>
    /// Block form of GainRCSlewAlg; both constructors only forward to the base class.
    /// </summary>
    [Serializable]
    [AlgFriendlyName("Gain (Clickless RC Slew - Block)")]
    public class GainRCSlewAlgBlk : GainRCSlewAlg, IBlockAlg
    {

        /// <summary>
        /// Initializes a new instance of the GainRCSlewAlgBlk class.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public GainRCSlewAlgBlk()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the GainRCSlewAlgBlk class with serialized data.
        /// </summary>
        /// <param name="info">The object that holds the serialized object data.</param>
        /// <param name="context">The contextual information about the source or destination.</param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public GainRCSlewAlgBlk(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Get the SHARC code (ASM or C++).
        /// 
        /// Note: If using variables for memory allocation, Sigmastar must replace all non-symbolic memory 
        /// allocation values with the appropriate variable, otherwise the user will get an error if memory is insufficient.
        /// </summary>       
        public override ArrayList Code
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                // A disabled block returns null, not an empty list.
                if (Enabled == false)
                    return (null);

                ArrayList codearr = new ArrayList();

                #region set code
                codearr.Add(SymC.C_if);
                codearr.Add(SymC.C_ssadd);//switch on SAMFRAME
                codearr.Add(SymC.C_RALDARENUtils.SAMFRAME(1));
                codearr.Add(SymC.C_ifid);
                codearr.Add(SymC.C_call);
                codearr.Add(SymC.C_exec + Constants.s);


                // The count is BlockSize/2 with no subtraction, so 64 gives 32 and an odd size
                // such as 65 also gives 32. The standard gain block, by contrast, divides by 4 and
                // subtracts 1.
                codearr.Add(SymC.C_callSimd + this.BlockSize / 2 + "," + Text + SymC.C__opt4_loop + ";");

                codearr.Add(SymC.C_if);
                codearr.Add(SymC.C_sfalse);
                codearr.Add(SymC.C_ssub);
                codearr.Add(SymC.C_call);
                codearr.Add(Text + SymC.C__opt4_loopend + ";");

                codearr.Add(SymC.C_ssadd);//switch on SAMFRAME
                codearr.Add(SymC.C_RALDARENUtils.SAMFRAME(1));
                codearr.Add(SymC.C_ifid);
                codearr.Add(SymC.C_call);
                codearr.Add(SymC.C_exec + Constants.s);
                codearr.Add(SymC.C_jump + Text + SymC.C__opt4_finish);

                // simd
                codearr.Add(Text + SymC.C__opt4_loop + ":");
                codearr.Add(SymC.C_call + Text + SymC.C__opt4_figure_gain);
                codearr.Add(SymC.C_I8M0M4 + "=R9;");//move loop to fast memory 
                codearr.Add(SymC.C_r0 + "=R1;");


                if (Dsp is ISharc46xDSP)
                {
                    codearr.Add(SymC.C_rleav);
                }

                codearr.Add(SymC.C_exec + Constants.d);

                // LCNTR is loaded from the next word at i8, and the do loop runs back to the
                // Text-prefixed loop label until LCE. The loop count is therefore read from DSP
                // memory, not written into the generated text.
                codearr.Add(SymC.C_LCNTR + "=m[i8++];");
                codearr.Add(SymC.C_do + Text + SymC.C__opt4_loop + SymC.C_until_LCE);
                // All three comma-separated parts of this parallel instruction sit in one indented
                // list entry, ending in a single semicolon.
                codearr.Add("   " + SymC.C_r2 + "=R0R4 (" + SymC.C_pc + SymC.C_add + ")," + SymC.C_r6 + "=r6+R8 (" + SymC.C_pc + "), " + SymC.C_m + "r2" + SymC.C_2m + "r2 (" + SymC.C_pc + ");");
                codearr.Add(SymC.C_exec + Constants.s);

                // Pairs with the C_rleav line above: both are emitted only when Dsp implements
                // ISharc46xDSP.
                if (Dsp is ISharc46xDSP)
                {
                    codearr.Add(SymC.C_pcstk + ";");
                }

                // casef_cond:
                codearr.Add(Constants.t + Text + SymC.C__opt4_figure_gain + ":");
                codearr.Add(SymC.C_jump + Text + SymC.C__opt4_finish);

                // simd_end:
                codearr.Add(Constants.t + Text + SymC.C__opt4_loopend + ":");

                // casef_cond_end:
                // [leftover portion]
                // moved from figure-gain subroutine - specific to 2-sample simd block size
                codearr.Add(SymC.C_r2 + "=0;");
                codearr.Add(SymC.C_exec + Constants.d);
                codearr.Add(SymC.C_r8 + "=r8*r10 (ss);");
                codearr.Add(SymC.C_exec + Constants.s);
                codearr.Add(SymC.C_r9 + "=r9*r10 (ss); ");

                codearr.Add(Constants.t + Text + SymC.C__opt4_finish + ":");
                // The symbol-out marker always closes the list, after the finish label.
                codearr.Add(SymC.C_symout);
                #endregion
                return codearr;
            }
        }
    }
    #endregion
}
