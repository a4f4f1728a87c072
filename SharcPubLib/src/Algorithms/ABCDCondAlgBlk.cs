/*
 * Adds block-based code generation and a state download to the AB-in, CD-out conditional. Code
 * emits a buffer with BlockSize entries, a counter, a routine that zeros the counter, an interrupt
 * routine that sends the buffer out one sample per pass, and a main-loop call. ReceiveData writes
 * the current state value into the first entry of that buffer, which it finds through the same
 * Text + "_SMFF" label. Text must therefore be the same when code is generated and when data is
 * sent.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;

using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;

namespace SharcPubLib
{
  /// <summary>
  /// Summary description for ABCDCondAlgBlk.
  /// </summary>
  [Serializable, AlgFriendlyName("AB in CD out Cond (Block)")]
  public class ABCDCondAlgBlk : ABCDCondAlg, IBlockAlg
  {
    /// <summary>
    /// Reports one word of parameter memory, which matches the single value that ReceiveData
    /// writes.
    /// </summary>
    public override long SizeParamMem { get { return 1; } }

    public ABCDCondAlgBlk()
    {

    }

    public ABCDCondAlgBlk(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    public override void ReceiveData(ArrayList rarr, int repcount)
    {
      try
      {
        // This label must match the one emitted at the top of Code, and address 0 selects the
        // first entry of that buffer.
        FloatPackage pkg = new FloatPackage(this, Dsp, Text + "_SMFF", 0);
        pkg.DoubleValue = (double)statevalue;
        pkg.mode = 1;
        pkg.address = 0;
        Dsp.Write(pkg);
      }
      catch
      {
        // Any failure while building or writing the package is rethrown as this single exception,
        // so the original exception type does not reach callers.
        throw new ArgumentOutOfRangeException("", "Cannot send/receive data to/from target.");
      }
    }

    override public ArrayList Code
    {
      get
      {
        ArrayList rlist = new ArrayList();

        rlist.Add(".SECTION/DM dm_sharc1;");
        rlist.Add(Text + "_SMFF:");
        rlist.Add(Text + "_smff:");
        // This is a circular buffer with one entry per sample; for Text "C1" and BlockSize 64 it
        // emits .VAR/CIRC _C1_smff[64];.
        rlist.Add("    .VAR/CIRC       _" + Text + "_smff[" + BlockSize + "];");
        rlist.Add(".ENDSEG;");
        rlist.Add(".SECTION/DM dm_sharc1;");
        rlist.Add(".VAR/CIRC       _" + Text + "_cnt;");
        rlist.Add(".ENDSEG;");
        rlist.Add(".SECTION/PM pm_sharc0;");
        rlist.Add("_pm_start_" + Text + "_clear_cnt:" );
        rlist.Add("    r5 = 0;" );
        rlist.Add("    dm(_" + Text + "_cnt) = r5;" );
        rlist.Add("    jump _main_loop_100;" );
        rlist.Add("_pm_end_" + Text + "_clear_cnt:");

        rlist.Add("_pm_start_" + Text + "_ISR:");
        // The hardware loop runs BlockSize times, and each pass reads the entry at the counter
        // index, sends it to CB5_ADDR and advances the counter, so the counter ends BlockSize past
        // its start.
        rlist.Add("    LCNTR=" + BlockSize + ", DO " + "_rept_" + Text + "_ISR" + " UNTIL LCE;"); // start of rept ISR
        rlist.Add("    r5 = DM(_" + Text + "_cnt);");
        rlist.Add("    r0 = DM(r5, _" + Text + "_smff);");
        rlist.Add("    pm(CB5_ADDR) = r0;");
        rlist.Add("    r5 = r5 + 1;");
        rlist.Add("    DM(_" + Text + "_cnt) = r5;");
        rlist.Add("_rept_" + Text + "_ISR:"); // end of rept ISR
        // After the loop, control jumps to _CBERR unless the CE condition holds.
        rlist.Add("    If NOT CE jump _CBERR;");
        rlist.Add("RTI;");
        rlist.Add("_rd_"+Text+"_next_state:");
        rlist.Add("    r2 = pm(CB1_ADDR);");
        rlist.Add("    dm("+Text+"_ab)=r2;");
        rlist.Add("    r2 = pm(CB2_ADDR);");
        rlist.Add("    dm("+Text+"_cd)=r2;");
        rlist.Add("    DM(_" + Text + "_cnt) = r5;");
        rlist.Add("    RTI;");
        rlist.Add("_pm_end_" + Text + "_ISR:");

        rlist.Add("_pm_start_" + Text + "_MainLoop:");
        rlist.Add("    call _"+Text+"_exec_func;");
        rlist.Add("_pm_end_" + Text + "_MainLoop:");

        rlist.Add(".ENDSEG;");

        return rlist;
      }
    }
  }
}
