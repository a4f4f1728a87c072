/*
 * Emits the block's processor assembly as a list of text lines, with one instruction, directive or
 * label per entry. The Code getter builds all of the output. It reads BlockSize, Text and Dsp from
 * the base class, plus the logcoeffs array that both constructors fill, and splices them into loop
 * counts, buffer sizes and label names. ReserveResources and ReturnResources do nothing, so the
 * block holds no memory, and Code can be read at any time after construction.
 */
using System;
using System.Collections;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;

namespace SharcPubLib
{
	/// <summary>
	/// RMSLUTBlk block
	/// </summary>
    [Serializable]
    [Pins(1, 1)]
    [AlgFriendlyName("RMS LUT(Block)")]
    [TreeToolBoxAtt("Look Up Tables")]
    [PinNameAtt(new string[] { "Input Signal" }, new string[] { "Table Output" })]
    public class RMSLUTBlk : RMSLUTAlg, IBlockAlg
    {
        protected bool PackAllParams = false;
        // Code reads only the length of this array: five entries give a loop count of 5 and a
        // table size of 6 in the listing.
        protected double[] logcoeffs;

        /// <summary>
        /// Table size.
        /// </summary>
        private int TableSize
        {
            get
            {
                // The value is fixed, and Code writes it as the size of log10table.
                return 33;
            }
        }

        /// <summary>
        /// RMSLUTBlk constructor.
        /// </summary>
        public RMSLUTBlk()
            : base()
        {
            // The array must be filled here because Code reads logcoeffs.Length, and a null array
            // would make the getter throw.
            logcoeffs = new double[] { 0.86858896, 1.0857362, 1.4476482666666666, 2.1714724, 4.3429448 };
        }

        /// <summary>
        /// RMSLUTBlk deserialization constructor.
        /// </summary>
        public RMSLUTBlk(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            // Deserialized blocks come through this constructor instead of the default one, so the
            // array is set here as well. The fixed values overwrite anything the base constructor
            // may have restored.
            logcoeffs = new double[] { 0.86858896, 1.0857362, 1.4476482666666666, 2.1714724, 4.3429448 };
        }

        /// <summary>
        /// ReserveResources
        /// </summary>
        /// <param name="b">RAM/PM index</param>
        /// <returns>true if resources were reserved</returns>
        public override bool ReserveResources(int b)
        {
            // This always succeeds without taking any RAM or PM slot, so callers never see a
            // failure from this block.
            return true;
        }

        /// <summary>
        /// Return resources
        /// </summary>
        public override void ReturnResources()
        {
           
        }

        /// <summary>
        /// Assembly code for block.
        /// </summary>
        public override ArrayList Code
        {
            get
            {
                ArrayList Code;

                // A new list is built on every read, so changes to BlockSize, Text or Dsp show up
                // the next time Code is read.
                Code = new ArrayList();
                Code.Add("#define logCap = 30;");
                Code.Add("#define LOGLOOPSPERCALL = 100;");
                Code.Add("#define sqrtCap = 200;");
                Code.Add("#define ROUND_BIT = 0x80000000;");
                Code.Add(".VAR/DM tempsqrsum;");
                Code.Add(".VAR/DM maxoffset;");
                Code.Add(".VAR/DM tempsum;");
                Code.Add(".VAR/DM sqrtlogpages;");
                Code.Add(".VAR/DM maxbitsnorm;");
                Code.Add(".VAR/DM unpackedrms;");
                Code.Add(".align 2;");
                // This loop runs one fewer time than the block size, so a BlockSize of 64 gives
                // LCNTR=63. Text prefixes the loop label so that several blocks in one listing get
                // distinct labels.
                Code.Add("   LCNTR=" + (BlockSize - 1) + ", DO " + Text + "Zeroout11 UNTIL LCE;");
                Code.Add("      AX0 = RDB, SECOND = dm(i2,m3);");
                Code.Add("      AR = AX0+AY0;");
                Code.Add(Text + "_pre_loop:");
                Code.Add("      ABS AR, RDA=pm(I8,M9);");
                Code.Add("      DM(i10, m1)=AR;");
                Code.Add("      dm(maxbitsnorm) = se;");
                Code.Add(".var sqrtblkbuffunpck[" + BlockSize + "];");
                Code.Add(".var inbufftemp[" + (BlockSize + 1) + "];");
                Code.Add(".pm .inputs in_data;");
                Code.Add(".pm .pm_data_pm;");
                // Processors of the ISharc46xDSP family get this directive twice, and others get
                // it once.
                if (Dsp is ISharc46xDSP)
                {
                    Code.Add(".pm .pm_data_pm;");
                }
                Code.Add(".pm .pm_reset_tbls;");
                Code.Add(".dm .dm_out_dm;");
                Code.Add(".pm .pm_calc_tbls;");
                Code.Add(".pm .out_data_pm;");
                Code.Add("   sr0=dm(in_data);");
                // Integer division halves the count, so a BlockSize of 64 gives 32, and an odd 65
                // also gives 32.
                Code.Add("   LCNTR=" + (BlockSize / 2) + ", DO " + Text + "loop_normzn_in_loop UNTIL LCE;");
                Code.Add("      SR0 = ASHIFT SR0 BY -6, RDA = PM(I12,M13);");
                Code.Add("      AY0 = ABS sr1;");
                Code.Add("      AF = SR0, AX0 = dm(i0, m0);");
                Code.Add("      AR = AF - AY0;");
                Code.Add("      AF = ABS SR0, DM(I1, M1) = AR;");
                Code.Add(Text + "loop_normzn_in_loop:    DM(I1, M1) = AR;");
                // The count follows the coefficient array, so five coefficients give lcntr=5.
                Code.Add("   lcntr=" + logcoeffs.Length + ", DO " + Text + "loop_calc_transform_rms_iq until lce;");
                Code.Add("      AY1=ABS AY0, AX1=ABS AX0;");
                Code.Add(Text + "rms_init:");
                Code.Add("   M0 = 0;");
                Code.Add("   M1 = 0;");
                Code.Add("   RDA = dm(tempsqrsum);");
                Code.Add("   RET=0;");
                Code.Add("   msto=112;");
                Code.Add("   mr0=0;");
                Code.Add(Text + "rms_core:");
                Code.Add("   i0 = dm(unpackedrms);");
                // The size is one more than the coefficient count, so five coefficients give
                // log10_vals[6].
                Code.Add(".var/pm log10_vals[" + (logcoeffs.Length + 1) + "];");
                Code.Add("   B1=dm(unpackedrms);");
                Code.Add("   L0=@sqrtblkbuffunpck; L1=@inbufftemp;");
                Code.Add("   Y0 = dm(sqrtlogpages);");
                // This loop uses the full block size, for example 64 for a BlockSize of 64, unlike
                // the earlier loops, which use one less or half.
                Code.Add("   LCNTR=" + BlockSize + ", DO " + Text + "end_pck_ipck_loop UNTIL LCE;");
                Code.Add("      CNTR = PASS Y0;");
                Code.Add("      IF CE DIS S_ASTAT;");
                Code.Add("      SE = dm(maxbitsnorm);");
                Code.Add("      SR1=SR0, SR0 = DM(I0,M0);");
                Code.Add("      CNTR = CNTR - 1;");
                Code.Add("      SR=SR RND;");
                Code.Add("      AR=SR1+2;");
                Code.Add("      CNTR = AR;");
                Code.Add("      se=sr0;");
                Code.Add("      SR1=ashift SR1 by 1;");
                Code.Add("      CNTR=CNTR-1;");
                Code.Add("      end_of_unpack:   sr1=lshift sr1 by 1;");
                Code.Add("      dm(i1, m1) = sr0; ");
                Code.Add(Text + "end_pck_ipck_loop:    dm(i1, m1) = sr1; rts;");
                Code.Add(Text + "reset_tbls:");
                Code.Add("		nop;");
                Code.Add("RNDPOS_LOGTABLE31_15:");
                // The size comes from TableSize, which is always 33.
                Code.Add(".var log10table[" + TableSize + "];");

                // Callers get the lines in the order they were added, and nothing is appended
                // after this point.
                return Code;
            }
        }

    }
}
