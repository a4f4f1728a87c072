/*
 * Emits the assembly text for a mono switch multiplexer that works on a whole block of samples at
 * a time. It takes its pins, memory sizes and parameter handling unchanged from MuxMonoSwitch and
 * overrides only Code. Code always returns the same order of setup, store, loop and exit lines.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;

namespace SharcPubLib
{
  /// <summary>
  /// A Nx1 Multiplexer algorithm which uses a mono switch to select input channel
  /// Blocks of data are buffered and selects input channel upon buffer refill
  /// </summary>
  [Serializable]
  [AlgFriendlyName("Nx1 Mono Mux Switch (Block)")]
  public class MuxMonoSwitchBlk : MuxMonoSwitch, IBlockAlg
  {
    // The block's input-selection variable in the generated code (the index the switch writes).
    string in_ { get { return Text + "_in"; } }

    /// <summary>
    /// Instantiate a MuxMonoSwitchBlk instance
    /// </summary>
    public MuxMonoSwitchBlk()
    {
    }

    /// <summary>
    /// Deserialize a MuxMonoSwitchBlk instance
    /// </summary>
    public MuxMonoSwitchBlk(SerializationInfo info, StreamingContext context)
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
        strarr.Add(SharcControl.R8 + SharcControl.Equal + SharcControl.R15 + SharcControl.Star + SharcControl.R10);
        strarr.Add(SharcControl.I5 + SharcControl.Equal + SharcControl.I6);
        strarr.Add(SharcControl.R12 + SharcControl.Put_r0_gets_mr0);
        strarr.Add(SharcControl.BlkStore);
        strarr.Add(SharcControl.BlkPtrSetup);
        strarr.Add(SharcControl.BlkCountSetup);
        // The loop count is BlockSize divided by four using integer division, so a block size of
        // 64 gives 16 and a block size of 6 gives 1.
        strarr.Add(SharcControl.Line + SharcControl.Rcount + (BlockSize / 4).ToString() + SharcControl.Parameter + Text + SharcControl.Endline);
        // Inside the loop, the body line appears twice, with one fetch between the two copies.
        strarr.Add(SharcControl.BlkBody);
        strarr.Add(SharcControl.BlkFetch);
        strarr.Add(SharcControl.BlkBody);
        strarr.Add(Text + SharcControl.PostfixInstr);
        strarr.Add(SharcControl.Endfor);
        strarr.Add(SharcControl.BlkExit);
        // The extra loop-counter line is added only when the target DSP implements ISharc46xDSP;
        // other chips end with the exit line.
        if (Dsp is ISharc46xDSP)
          strarr.Add(SharcControl.Lcntr + SharcControl.Eq + SharcControl.Rcount);
        return strarr;
      }
    }
  }
}
