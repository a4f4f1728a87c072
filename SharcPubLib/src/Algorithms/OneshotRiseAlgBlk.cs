/*
 * Block variant of the rising-edge one-shot, built the same way as the falling-edge block. MakePin
 * forces NIL data for one pin slot, and Code emits only a zero-filled state array with BlockSize
 * entries whose name is built from Text.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;

using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;

namespace SharcPubLib
{
  /// <summary>
  /// Summary description for OneshotRiseAlgBlk.
  /// </summary>
  [Serializable, AlgFriendlyName("Oneshot - Rise Edge (Block)")]
  public class OneshotRiseAlgBlk : OneshotRiseAlg, IBlockAlg
  {
    public OneshotRiseAlgBlk()
    {

    }

    public OneshotRiseAlgBlk(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    override public Analog.BaseLib.Pin.BasePin MakePin(Analog.BaseLib.Pin.BasePin.PinDirection dir, Analog.BaseLib.Pin.BasePin.PinSignal signal, Analog.BaseLib.Pin.BasePin.PinData data)
    {
      // Only the call made when PinCount equals one is altered; all other pins keep the data kind
      // the caller asked for.
      if (PinCount == 1) //only yn in
        data = BasePin.PinData.NIL;
      return base.MakePin(dir, signal, data);
    }

    override public ArrayList Code
    {
      get
      {
        ArrayList rlist = new ArrayList();
        rlist.Add(".SECTION/DM dm_sharc1;");
        // For Text "R1" and BlockSize 32 this emits R1_statesmff[32]=0;, with no leading
        // underscore, unlike the conditional block's buffer names.
        rlist.Add(Text+"_statesmff[" + BlockSize + "]=0;");
        rlist.Add(".ENDSEG;");
        rlist.Add("");
        return rlist;
      }
    }
  }
}
