/*
 * Provides the block-processing variant of the growing RC-slew gain, marked Obsolete but still
 * usable; it inherits from GainRCSlewGrowAlg and replaces only the generated assembly. Code emits
 * a preamble that loads r4, r5 and r8 and calls a next-ramp routine, then a SIMD call counted by
 * RepCount. It follows with a loop body that scales both MRF2 and MRB2, and a next-ramp routine
 * that advances the ramp registers. All labels take the instance's Text as a prefix, and
 * ISharc46xDSP targets get extra stack lines.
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
    /// NOTE: This algorithm is obsolete - superceded by the GainRCSlewAlgBlk.
    /// This algorithm still works, however, and can be modified to run slew values greater than 1024.
    /// </summary>
    /// <remarks>
    /// This algorithm is Obsolete! Do not use. 
    /// This block was superceded by the improved GainRCSlewAlgBlk algorithm. 
    /// It can still be modified to support larger slew profile, hence remains in the code base.
    /// </remarks>
    [Serializable]
    [AlgFriendlyName("Gain (Clickless RC Slew) Grow (Block)")]
    [Obsolete]
    public class GainRCSlewGrowAlgBlk : GainRCSlewGrowAlg, IBlockAlg
    {

        /// <summary>
        /// Initializes a new instance of the GainRCSlewGrowAlgBlk class.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public GainRCSlewGrowAlgBlk()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the GainRCSlewGrowAlgBlk class with serialized data.
        /// </summary>
        /// <param name="info">The object that holds the serialized object data.</param>
        /// <param name="context">The contextual information about the source or destination.</param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public GainRCSlewGrowAlgBlk(SerializationInfo info, StreamingContext context)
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

                // On ISharc46xDSP targets, C_pcstk is emitted twice: here before the SIMD call
                // without a semicolon, and again after the loop body with one, alongside a C_rleav
                // line.
                if (Dsp is ISharc46xDSP)
                {
                    codearr.Add(SymC.C_pcstk);
                }
                // The count here is RepCount, not BlockSize, so two channels give a count of 2
                // whatever the block size. The line ends with SymC.C_rSemi rather than a literal
                // semicolon.
                codearr.Add(SymC.C_callSimd + this.RepCount + "," + Text + SymC.C__opt4_loop + SymC.C_rSemi);
                codearr.Add(SymC.C_if);
                codearr.Add(SymC.C_sfalse);
                codearr.Add(SymC.C_ssub);
                codearr.Add(SymC.C_call);
                codearr.Add(Text + SymC.C__opt4_loopend + ";");
                codearr.Add(SymC.C_ssadd);//switch on SAMFRAME
                // This second SAMFRAME line passes 0, where the first passes 1.
                codearr.Add(SymC.C_RALDARENUtils.SAMFRAME(0));

                // Common X, Y values
                codearr.Add(SymC.C_r4 + "=dm" + SymC.ORPX);//calc parameters for each sample of gain loop
                codearr.Add(SymC.C_r5 + "=r4*r10 (ss)," + SymC.C_r8 + "=pm" + SymC.ORI8 + ";");
                codearr.Add(SymC.C_call + Text + SymC.C__opt4_next_ramp);

                codearr.Add(SymC.C_ifid);
                codearr.Add(SymC.C_call);
                codearr.Add(SymC.C_exec + Constants.s);
                codearr.Add(SymC.C_jump + Text + SymC.C__opt4_finish);

                // simd
                codearr.Add(Text + SymC.C__opt4_loop + ":");
                codearr.Add(SymC.C_call + Text + SymC.C__opt4_figure_gain);
                codearr.Add(SymC.C_mrf2 + "=MRF2 + " + SymC.C_m + "r2" + SymC.C_2m + "i13;");
                codearr.Add(SymC.C_r2 + "=R0R4 (ss);"); //Intermediate calc
                codearr.Add(SymC.C_I8M0M4 + "=R9;");    //move loop to fast memory 
                codearr.Add(SymC.C_mrf2 + "=m[i8++],mrb2=m[i8++]; ");
                codearr.Add(SymC.C_r0 + "=R2;");

                if (Dsp is ISharc46xDSP)
                {
                    codearr.Add(SymC.C_rleav);
                }

                // loop end stuff
                codearr.Add(SymC.C_exec + Constants.d);
                // These four entries end in commas until the last, which ends in a semicolon, so
                // the MRF2, MRB2, r4 and r8 updates form one parallel instruction and must stay
                // adjacent and in this order.
                codearr.Add(SymC.C_mrf2 + "=MRF2*R4 (" + SymC.C_sumult + "),");
                codearr.Add(SymC.C_mrb2 + "=MRB2*R4 (" + SymC.C_sumult + "),");
                codearr.Add(SymC.C_r4 + "=r4+R5 ("+ SymC.C_pc +"),");
                codearr.Add(SymC.C_r8 + "=r8+R5 (" + SymC.C_pc + "), " + SymC.C_m + "r8" + SymC.C_2m + "r8(" + SymC.C_pc + ");");
                codearr.Add(SymC.C_exec + Constants.s);

                if (Dsp is ISharc46xDSP)
                {
                    codearr.Add(SymC.C_pcstk + ";");
                }

                // casef_cond:
                codearr.Add(Constants.t + Text + SymC.C__opt4_next_ramp + ":");
                // next_ramp adds r5 to r4, sets r5 to the new r4 times r10, then steps r8 by that
                // r5. In plain arithmetic, r4 grows by a factor of 1 + r10 per call: with r4 = 1
                // and r10 = 0.5, the preamble gives r5 = 0.5, then r4 becomes 1.5 and r5 becomes
                // 0.75.
                codearr.Add(SymC.C_r4 + "=r4+r5;");
                codearr.Add(SymC.C_r5 + "=r4*r10 (ss);");
                codearr.Add(SymC.C_exec + Constants.d);
                codearr.Add(SymC.C_r8 + "=r8+r5 (" + SymC.C_pc + "), " + SymC.C_m + "r8" + SymC.C_2m + "r8 (" + SymC.C_pc + ");");
                codearr.Add(SymC.C_exec + Constants.s);
                codearr.Add(SymC.C_jump + Text + SymC.C__opt4_finish);

                codearr.Add(Constants.t + Text + SymC.C__opt4_figure_gain + ":");
                // The figure_gain routine called at the loop start consists of a single jump to
                // the finish label.
                codearr.Add(SymC.C_jump + Text + SymC.C__opt4_finish);

                // simd_end:
                codearr.Add(Constants.t + Text + SymC.C__opt4_loopend + ":");

                // casef_cond_end:
                // leftover portion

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
