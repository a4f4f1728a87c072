/*
 * The text pieces that several block algorithms build their SHARC code and declarations from
 * (GainRCSlewAlgBlk, GainRCSlewGrowAlgBlk, StdGainAlgBlk and MuteLSlewAlg name the class SymC;
 * MultiCtrlSplitAlgo, MultiCtrlSplitSwSlewAlgo and SingleSplitSWSlewAlg name it Constants), and
 * the fixed names and parameter addresses of MuteLSlewAlg's packages. Each piece is written from
 * the lines its callers join it into: C_* are instruction pieces (registers, branches, mode
 * switches, label suffixes), s* are declaration pieces.
 */
namespace SharcPubLib
{
    public static class Constants
    {
        // Mode switches: C_exec + d enters SIMD (dual) for the paired MRF/MRB instructions,
        // C_exec + s goes back to single processing.
        public const string C_exec = "\tBIT ";
        public const string d = "SET MODE1 PEYEN;";
        public const string s = "CLR MODE1 PEYEN;";
        // Starts a label line.
        public const string t = "";

        // Branches and loops (the label suffixes follow the block's Text).
        public const string C_call = "\tCALL ";
        public const string C_callSimd = "\tLCNTR = ";
        public const string C_do = "\tDO ";
        public const string C_ej = "\tRTS;";
        public const string C_if = "\tBTST R9 BY 0;";
        public const string C_ifid = "\tIF SZ JUMP (PC, 2);";
        public const string C_jump = "\tJUMP ";
        public const string C_pcstk = "\tPOP PCSTK";
        public const string C_rSemi = ";";
        public const string C_rleav = "\tRFRAME;";
        public const string C_sfalse = "\tR9 = 0;";
        public const string C_ssadd = "\tR9 = R9 + 1;";
        public const string C_ssub = "\tR9 = R9 - 1;";
        public const string C_symout = "\tNOP;";
        public const string C_until_LCE = " UNTIL LCE;";
        public const string C__opt4_figure_gain = "_opt4_figure_gain";
        public const string C__opt4_finish = "_opt4_finish";
        public const string C__opt4_loop = "_opt4_loop";
        public const string C__opt4_loopend = "_opt4_loopend";
        public const string C__opt4_next_ramp = "_opt4_next_ramp";

        // Registers, memory accesses and multiplier options.
        public const string C_2m = ", M";
        public const string C_I8M0M4 = "\tI8 = M0, M4";
        public const string C_LCNTR = "\tLCNTR";
        public const string C_add = "F";
        public const string C_m = "DM(";
        public const string C_m4 = "\tM4";
        public const string C_mrb2 = "\tMRB2";
        public const string C_mrf2 = "\tMRF2";
        public const string C_pc = "SS";
        public const string C_pm0 = "\tPM0";
        public const string C_r0 = "\tR0";
        public const string C_r2 = "\tR2";
        public const string C_r4 = "\tR4";
        public const string C_r5 = "\tR5";
        public const string C_r6 = "\tR6";
        public const string C_r8 = "\tR8";
        public const string C_r9 = "\tR9";
        public const string C_sumult = "SSF";
        public const string ORI8 = "(I8, M8)";
        public const string ORPX = "(I4, M4);";

        /// <summary>The line that switches SAMFRAME processing on (1) or off (0).</summary>
        public static class C_RALDARENUtils
        {
            public static string SAMFRAME(int on) => "\tBIT " + (on != 0 ? "SET" : "CLR") + " MODE1 SAMFRAME;";
        }

        // MuteLSlewAlg's packages: names, the repeat they are not tied to, and their addresses.
        public const int nowrite = -1;
        public const string rampParam32 = "_ramp";
        public const string stateVar = "_state";
        public const uint ramp32Loc = 0;
        public const uint state32Loc = 1;

        // Declarations of the split algorithms.
        public const string sParam = "_Param";
        public const string sSemicolon = ";";
        public const string sArrayDecl = "_array : DM(I5, M5);";
        public const string sArrayDeclSlew = "_slew_array : DM(I5, M5);";
        public const string sBitRevDecl = "], ";
        public const string sBufferDecl = ".GLOBAL ";
        public const string sBufferDeclFL = ".EXTERN ";
        public const string sBufferDeclFLStd = ".EXTERN ";
        public const string sExtern = ".EXTERN gaddr_in;";
        public const string sExternCirc = ".EXTERN gaddr_circ;";
        public const string sExternCircDecl = ".VAR/CIRC gaddr_circ;";
        public const string sExternCircSlew = ".EXTERN gaddr_circ_slew;";
        public const string sExternCore2 = ".EXTERN gaddr_core2;";
        public const string sExternCoreSlew = ".EXTERN gaddr_core_slew;";
        public const string sExternGen = ".EXTERN gaddr_gen;";
        public const string sExternGenStd = ".EXTERN gaddr_gen;";
        public const string sExternParam = ".EXTERN gaddr_param;";
        public const string sExternParamDecl = ".VAR gaddr_param;";
        public const string sExternParamSlew = ".EXTERN gaddr_param_slew;";
        public const string sExternSlew = ".EXTERN gaddr_slew;";
        public const string sExternState = ".EXTERN gaddr_state;";
        public const string sExternStateDecl = ".EXTERN gaddr_state_buf;";
        public const string sExternStateSlew = ".EXTERN gaddr_state_slew;";
        public const string sExternStateStd = ".EXTERN gaddr_state;";
        public const string sExternStd = ".EXTERN gaddr_in;";
        public const string sExternalDecl = ".EXTERN gaddr_external;";
        public const string sExternalDeclSlew = ".EXTERN gaddr_external_slew;";
        public const string sExternalDeclStd = ".EXTERN gaddr_external;";
        public const string sGenArrayDecl = ".VAR/CIRC gaddr_gen[";
        public const string sGenArrayDeclEnd = "_bitrev;";
        public const string sOutputDecl = ".EXTERN gaddr_out;";
        public const string sSlewDecl = ".VAR gaddr_slew;";
        public const string sStateBufferDecl = ".VAR gaddr_state_buf[";
        public const string sStateBufferEnd = "];";
    }
}
