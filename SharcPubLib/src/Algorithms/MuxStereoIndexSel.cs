/*
 * Builds the data for an index-selected multiplexer with two outputs, which routes one stereo pair
 * of inputs to both outputs. It needs no memory and sends no parameters. Its Code output has one
 * header for the first input pin, followed by one labelled block for each pair of input pins.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using RALDARENCtrls;

namespace SharcPubLib
{
  /// <summary>
  /// A Nx2 Multiplexer algorithm which uses a index control to select input channel
  /// </summary>
  [Serializable]
  [PinNameAtt(new string[] { "Index", "Input", "Input", "Input", "Input" }, new string[] { "Output ch1", "Output ch2" }),
   AlgFriendlyName("Index Selectable Mux Stereo"),
   Pins(3, 2), TreeToolBoxAtt("Multiplexers.Index Selectable.No Slew(Standard).Stereo")]
  public class MuxStereoIndexSel : BaseSharcAlgorithm, IDCinputmuxAlg, ISharcDSP, ISharc46xDSP
  {
    // All memory sizes are zero and ReceiveData does nothing, so the host writes no parameter for
    // this block. Scratch memory is not overridden and keeps the base value.
    public override long SizeState32Mem { get { return 0; } }
    public override long SizeState48Mem { get { return 0; } }
    public override long SizeParamMem { get { return 0; } }
    public override long SizeCirc32Mem { get { return 0; } }
    public override long SizeCirc48Mem { get { return 0; } }

    public override bool ReserveResources(Int32 b) { return true; }
    public override void ReturnResources() { }
    

    /// <summary>
    /// Instantiate a MuxStereoIndexSel instance
    /// </summary>
    public MuxStereoIndexSel()
    {
    }

    /// <summary>
    /// Deserialize a MuxStereoIndexSel instance
    /// </summary>
    public MuxStereoIndexSel(SerializationInfo info, StreamingContext context)
      : base(info, context) { }

    /// <summary>
    /// Factory method to create a signal pin
    /// </summary>
    public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
    {
      // When exactly two pins already exist, the third pin to be made is forced to 32-bit data,
      // whatever type was requested.
      if (PinCount == 2)
        data = BasePin.PinData.Bit32;
      return base.MakePin(dir, signal, data);
    }

    /// <summary>
    /// Compute input pin count which depend on the repetition count
    /// </summary>
    public override long InputPinCount
    {
      get
      {
        // A RepCount of zero keeps the base count; any other value reports two input pins.
        if (RepCount == 0)
          return base.InputPinCount;
        return 2;
      }
    }

    /// <summary>
    /// Receive data sent by the host PC
    /// </summary>
    public override void ReceiveData(ArrayList dataarr, Int32 repcount)
    {
    }

    /// <summary>
    /// Return list of code lines for the algorithm
    /// </summary>
    public override ArrayList Code
    {
      get
      {
        ArrayList strarr;
        long rm1;
        int i;

        strarr = new ArrayList();
        bool first = true;
        // rm1 is RepCount minus one and goes into the repeat line of the first input's header, so
        // a RepCount of 4 emits 3.
        rm1 = RepCount - 1;
        for (i = 0; i < PinCount; ++i)
        {
          if ((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
          {
            if (first)
            {
              strarr.Add(SharcControl.Colon + (Pins[i] as BasePin).Name + ":");
              strarr.Add(SharcControl.I0 + SharcControl.Increment);
              strarr.Add(SharcControl.Line + SharcControl.Repcount + rm1.ToString() + SharcControl.Parameter + SharcControl.Endline);
              strarr.Add(SharcControl.Modify_i0 + SharcControl.Delay2cycles);
              strarr.Add(SharcControl.Jump + SharcControl.At);
              first = false;
            }
            else
            {
              // The post-increment inside the loop uses up the next pin as the second channel of a
              // pair, and the loop's own ++i then moves past both. With input pins at indices 0 to
              // 4, index 0 gets the header, 1 and 2 share one block, and 3 and 4 share the next.
              strarr.Add(SharcControl.Colon + (Pins[i++] as BasePin).Name + ":");
              strarr.Add(SharcControl.Colon + (Pins[i] as BasePin).Name + ":");
              strarr.Add(SharcControl.Modify_i1 + SharcControl.Delay);
              strarr.Add(SharcControl.Delay);
              strarr.Add(SharcControl.R0 + SharcControl.Put_r1);
            }
          }
        }
        return strarr;
      }
    }
  }
}
