/*
 * Block variant of the falling-edge one-shot. MakePin replaces the requested data for one pin
 * slot, and Code emits only a zero-filled state array whose name is built from Text and whose
 * length is BlockSize. The two overrides do not depend on each other.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;

using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;

namespace SharcPubLib
{
  /// <summary>
  /// Summary description for OneshotFallAlgBlk.
  /// </summary>
  [Serializable, AlgFriendlyName("Oneshot - Fall Edge (Block)")]
  public class OneshotFallAlgBlk : OneshotFallAlg, IBlockAlg
  {
    public OneshotFallAlgBlk()
    {

    }

    public OneshotFallAlgBlk(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    override public Analog.BaseLib.Pin.BasePin MakePin(Analog.BaseLib.Pin.BasePin.PinDirection dir, Analog.BaseLib.Pin.BasePin.PinSignal signal, Analog.BaseLib.Pin.BasePin.PinData data)
    {
      // When PinCount is exactly one, the requested data kind is discarded and the pin is made
      // with NIL data; every other call passes its arguments through unchanged.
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
        rlist.Add(Text+"_statesmff[" + BlockSize + "]=0;");// states and inputs array modifier and function
        rlist.Add(".ENDSEG;");
        rlist.Add("");
        return rlist;
      }
    }
  }
}
