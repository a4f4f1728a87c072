/*
 * The pieces of SHARC assembly text the multiplexer blocks put their Code lines together from:
 * registers, operators, instruction fragments and the block-loop template lines. The blocks join
 * them with their own symbols (Text, pin names, counts).
 */
namespace SharcPubLib
{
  /// <summary>
  /// Every member is a const string, so C# copies each value into the code that uses it, and
  /// changing one here needs that code rebuilt to take effect.
  /// </summary>
  public static class SharcControl
  {
    // registers
    public const string I0 = "i0";
    public const string I4 = "i4";
    public const string I5 = "i5";
    public const string I6 = "i6";
    public const string I7 = "i7";
    public const string R0 = "r0";
    public const string R1 = "r1";
    public const string R2 = "r2";
    public const string R4 = "r4";
    public const string R5 = "r5";
    public const string R8 = "r8";
    public const string R9 = "r9";
    public const string R10 = "r10";
    public const string R12 = "r12";
    public const string R13 = "r13";
    public const string R14 = "r14";
    public const string R15 = "r15";

    // operators and literals
    public const string At = "(pc, 2)";
    public const string Colon = "";
    public const string Div = " / ";
    /// <summary>
    /// Eq and Equal hold the same text; like Div, Plus and Star they carry spaces on both sides so
    /// they can sit directly between two operands.
    /// </summary>
    public const string Eq = " = ";
    public const string Equal = " = ";
    public const string Index = "_";
    public const string Int = "";
    /// <summary>
    /// One, Two and Zero end with their own semicolon, so Rcount + Two yields "lcntr = 2;" with no
    /// terminator added.
    /// </summary>
    public const string One = "1;";
    public const string Plus = " + ";
    public const string Star = " * ";
    public const string Two = "2;";
    public const string Zero = "0;";

    // instruction fragments
    public const string Bw = "bitrev";
    public const string Critical = ";";
    public const string Delay = ";";
    public const string Delay2cycles = "; nop; nop;";
    /// <summary>
    /// These fragments begin after a destination register and close the statement, so R0 + Diff
    /// gives "r0 = r2 - r1;".
    /// </summary>
    public const string Diff = " = r2 - r1;";
    public const string Increment = " = i4 + 1;";
    public const string Jump = "jump ";
    public const string Lcntr = "lcntr";
    public const string Modify_i0 = "modify(i0, m6)";
    public const string Modify_i1 = "modify(i1, m6)";
    public const string Pipe = "nop;";
    public const string PostfixInstr = "_end:";
    public const string Put_r0_gets_mr0 = " = mr0f;";
    public const string Put_r1 = " = r1;";
    public const string Put_r1_gets_mr1 = " = mr1f;";
    public const string Rts = " rts;";

    // loop and line template
    public const string Endfor = "nop;";
    public const string Endline = ";";
    public const string Line = "";
    public const string Parameter = ", ";
    public const string Rcount = "lcntr = ";
    public const string Repcount = "lcntr = ";

    // block-loop lines
    public const string BlkSetup = "b4 = i4; l4 = 0;";
    public const string BlkSetupCh2 = "b5 = i5; l5 = 0;";
    /// <summary>
    /// m6 = 1 is the step that BlkFetch, BlkStore, BlkBody and the modify fragments use, so this
    /// line must be emitted before any of them.
    /// </summary>
    public const string BlkPtrSetup = "i0 = i4; m6 = 1;";
    /// <summary>
    /// Most Ch2 lines mirror the line before them, with i5, i1 and r13 in place of i4, i0 and r9.
    /// </summary>
    public const string BlkPtrCh2 = "i1 = i5;";
    public const string BlkCountSetup = "r9 = r15;";
    public const string BlkCountCh2 = "r13 = r15;";
    public const string BlkStore = "dm(i5, m6) = r12;";
    public const string BlkFetch = "r12 = dm(i0, m6);";
    public const string BlkFetchCh2 = "r13 = dm(i1, m6);";
    public const string BlkStepCh2 = "modify(i1, m6);";
    public const string BlkBody = "dm(i6, m6) = r12;";
    /// <summary>
    /// This reads back the i4 value that BlkSetup saved in b4, so it is only meaningful after
    /// BlkSetup.
    /// </summary>
    public const string BlkRestore = "i4 = b4;";
    public const string BlkExit = "rts;";
  }
}
