/*
 * Emits the assembly text for a two-output switch multiplexer that works on a block of samples at
 * a time. It takes its pins, memory sizes and parameters from MuxStereoSwitch and overrides only
 * Code. The steps mirror the mono block version, with a second set of setup, pointer, count and
 * fetch lines for the second channel interleaved with the first.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;

namespace SharcPubLib
{
  /// <summary>
  /// A Nx2 Multiplexer algorithm which uses a mono switch to select input channel
  /// Blocks of data are buffered and selects input channel upon buffer refill
  /// </summary>
  [Serializable]
  [AlgFriendlyName("Nx2 Mux Switch (Block)")]
  public class MuxStereoSwitchBlk : MuxStereoSwitch, IBlockAlg
  {
    // The block's input-selection variable in the generated code (the index the switch writes).
    string in_ { get { return Text + "_in"; } }

    /// <summary>
    /// Instantiate a MuxStereoSwitchBlk instance
    /// </summary>
    public MuxStereoSwitchBlk()
    {
    }

    /// <summary>
    /// Deserialize a MuxStereoSwitchBlk instance
    /// </summary>
    public MuxStereoSwitchBlk(SerializationInfo info, StreamingContext context)
      : base(info, context) { }

    /// <summary>
    /// Return list of code lines for the algorithm
    /// </summary>
    public override ArrayList Code
    {
      get
      {
        ArrayList strarr;

        strarr = new ArrayList();
        strarr.Add(SharcControl.R10 + SharcControl.Equal + in_ + SharcControl.Index + SharcControl.Index);
        strarr.Add(SharcControl.I4 + SharcControl.Increment);
        strarr.Add(SharcControl.BlkSetup);
        strarr.Add(SharcControl.BlkSetupCh2);
        strarr.Add(SharcControl.I4 + SharcControl.Increment);
        strarr.Add(SharcControl.BlkStepCh2);
        // The two product lines read the same R10 input and differ only in their second product,
        // which uses R14 for R8 and R13 for R9.
        strarr.Add(SharcControl.R8 + SharcControl.Equal + SharcControl.R15 + SharcControl.Star + SharcControl.R10 + SharcControl.Pipe + SharcControl.R15 + SharcControl.Star + SharcControl.R14);
        strarr.Add(SharcControl.R9 + SharcControl.Equal + SharcControl.R15 + SharcControl.Star + SharcControl.R10 + SharcControl.Pipe + SharcControl.R15 + SharcControl.Star + SharcControl.R13);
        // I7 and I5 are both derived from I6 with the same two operands, before either channel's
        // store lines are emitted.
        strarr.Add(SharcControl.I7 + SharcControl.Equal + SharcControl.I6 + SharcControl.Bw + SharcControl.Two);
        strarr.Add(SharcControl.I5 + SharcControl.Equal + SharcControl.I6 + SharcControl.Bw + SharcControl.Two);
        strarr.Add(SharcControl.R12 + SharcControl.Put_r0_gets_mr0);
        strarr.Add(SharcControl.BlkStore);
        strarr.Add(SharcControl.BlkPtrSetup);
        strarr.Add(SharcControl.BlkCountSetup);
        // The second channel repeats the store sequence, using r1 and mr1 in place of r0 and mr0.
        strarr.Add(SharcControl.R12 + SharcControl.Put_r1_gets_mr1);
        strarr.Add(SharcControl.BlkStore);
        strarr.Add(SharcControl.BlkPtrCh2);
        strarr.Add(SharcControl.BlkCountCh2);
        // The loop count is BlockSize divided by two using integer division, so a block size of 64
        // gives 32, which is twice the mono version's count for the same block size.
        strarr.Add(SharcControl.Line + SharcControl.Rcount + (BlockSize / 2).ToString() + SharcControl.Parameter + Text + SharcControl.Endline);
        strarr.Add(SharcControl.BlkBody);
        strarr.Add(SharcControl.BlkFetch);
        strarr.Add(SharcControl.BlkFetchCh2);
        strarr.Add(Text + SharcControl.PostfixInstr);
        strarr.Add(SharcControl.Endfor);
        // After the loop, the counter line dividing Rcount by two is always emitted. A second
        // counter line from Rcount is added only for ISharc46xDSP targets, and the restore line
        // always comes last.
        strarr.Add(SharcControl.Lcntr + SharcControl.Eq + SharcControl.Rcount + SharcControl.Div + SharcControl.Two);
        if (Dsp is ISharc46xDSP)
          strarr.Add(SharcControl.Lcntr + SharcControl.Eq + SharcControl.Rcount);
        strarr.Add(SharcControl.BlkRestore);
        return strarr;
      }
    }
  }
}
