/*
 * Provides the block-processing variant of the standard gain, which keeps all of StdGainAlg's
 * behaviour and replaces only the generated assembly. Code emits a preamble, a SIMD call whose
 * count comes from BlockSize, a loop body, and labels prefixed with the instance's Text. It adds
 * two extra lines when Dsp implements ISharc46xDSP.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;


using Northwoods.Go;

using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;

using Analog.ComplexN;


using SymC = SharcPubLib.Constants;

namespace SharcPubLib
{
    #region Block Algorithm
    /// <summary>
    /// Block form of StdGainAlg: both constructors only forward to the base class, and the
    /// IBlockAlg marker plus the Code override are what set it apart.
    /// </summary>
    [Serializable]
    [AlgFriendlyName("Gain (Standard No Slew - Block)")]
    public class StdGainAlgBlk : StdGainAlg, IBlockAlg
    {

        /// <summary>
        /// Initializes a new instance of the StdGainAlgBlk class.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public StdGainAlgBlk()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the StdGainAlgBlk class with serialized data.
        /// </summary>
        /// <param name="info">The object that holds the serialized object data.</param>
        /// <param name="context">The contextual information about the source or destination.</param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public StdGainAlgBlk(SerializationInfo info, StreamingContext context)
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
                codearr.Add(SymC.C_ssadd);
                codearr.Add(SymC.C_ifid);
                codearr.Add(SymC.C_call);
                codearr.Add(SymC.C_exec + Constants.s);


                // The count uses integer division, BlockSize/4 - 1, so a BlockSize of 64 gives 15
                // and 66 also gives 15. The Text prefix gives each instance its own label names.
                codearr.Add(SymC.C_callSimd + (this.BlockSize / 4 - 1) + "," + Text + SymC.C__opt4_loop + ";");

                codearr.Add(SymC.C_if);
                codearr.Add(SymC.C_sfalse);
                codearr.Add(SymC.C_ssub);
                codearr.Add(SymC.C_call);

                codearr.Add(Text + SymC.C__opt4_loopend + ";");

                codearr.Add(SymC.C_ssadd);
                codearr.Add(SymC.C_ifid);
                codearr.Add(SymC.C_call);

                codearr.Add(SymC.C_exec + Constants.s);

                codearr.Add(SymC.C_jump + Text + SymC.C__opt4_finish);

                // simd
                codearr.Add(Text + SymC.C__opt4_loop + ":");
                // The labels named in calls and jumps here must match the label lines emitted
                // further down, which use the same Text plus suffix.
                codearr.Add(SymC.C_call + Text + SymC.C__opt4_figure_gain);
                codearr.Add(SymC.C_I8M0M4 + "=R9;");
                codearr.Add(SymC.C_mrf2 + "=m[i8++m4];");
                codearr.Add(SymC.C_r0 + "=R1;");
                codearr.Add(SymC.C_r2 + "=R3;");


                // This C_rleav line and the C_pcstk line after the loop body depend on the same
                // ISharc46xDSP test, so both appear or neither does.
                if (Dsp is ISharc46xDSP)
                {
                    codearr.Add(SymC.C_rleav);
                }

                codearr.Add(Constants.t + Text + "_opt4_loopbody:");
                codearr.Add(SymC.C_exec + Constants.d);
                // The multiply of MRF2 by R8 ends with a comma and continues with the i10 access
                // on the next entry, so these two entries must stay adjacent and in order.
                codearr.Add(SymC.C_mrf2 + "=MRF2*R8 (" + SymC.C_sumult + "),");
                codearr.Add(SymC.C_m + "i10" + SymC.C_2m + "i10);");
                codearr.Add(SymC.C_exec + Constants.s);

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
                // leftover portion

                codearr.Add(Constants.t + Text + SymC.C__opt4_finish + ":");
                // The symbol-out marker always closes the list, after the finish label that the
                // jumps above target.
                codearr.Add(SymC.C_symout);
                #endregion
                return codearr;
            }
        }
    }
    #endregion
}
