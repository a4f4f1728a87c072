/*
 * Builds the data for an N-input, one-output selector that fades between inputs: it declares the
 * chip memory it needs, shapes its pins, writes a fade-speed value to the DSP, and emits the
 * assembly text. The designer reads the memory sizes and pin counts first, and then takes the
 * lines from Code. ReceiveData sends the host's speed setting as one fixed-point word. Code walks
 * the pins in order, and it has a separate output path for a repetition count of exactly 2.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using Analog.BaseLib;
using Analog.BaseLib.Pin;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using RALDARENCtrls;

namespace SharcPubLib
{
  /// <summary>
  /// A Nx1 Multiplexer algorithm which uses a mono a index control to select input channel
  /// with click less (soft switch)
  /// </summary>
  [Serializable]
  [PinNameAtt(new string[] { "Index", "Input", "Input" }, new string[] { "Output" }),
   AlgFriendlyName("Index Selectable Mux Mono (SW Slew)"),
   Pins(2, 1), TreeToolBoxAtt("Multiplexers.Index Selectable.Clickless SW Slew.Mono")]
  public class MuxMonoIndexSelSlewAlgo : BaseSharcAlgorithm, IDCinputmuxAlgSlew, ISharcDSP, ISharc46xDSP
  {
    // The block's symbols in the generated code: the selected input's index, the ramp (slew)
    // values, and the store and load of the running slew state.
    string in_ { get { return Text + "_in"; } }
    string rs_ { get { return Text + "_ramp"; } }
    string ss_ { get { return "dm(" + Text + "_state) = r4"; } }
    string ls_ { get { return "r4 = dm(" + Text + "_state)"; } }

    // Holds the speed package built most recently by ReceiveData, which replaces it on every call;
    // nothing else in the class reads it.
    private FloatPackage pack;

    // State and scratch memory each grow one word per repetition, so a RepCount of 3 reserves 3
    // words of each; the single parameter word is the speed that ReceiveData writes at address 0.
    public override long SizeState32Mem { get { return RepCount; } }
    public override long SizeState48Mem { get { return 0; } }
    public override long SizeParamMem { get { return 1; } }
    public override long SizeCirc32Mem { get { return 0; } }
    public override long SizeCirc48Mem { get { return 0; } }
    public override long SizeScratchMem { get { return RepCount; } }

    public override bool ReserveResources(Int32 b) { return true; }
    public override void ReturnResources() { }

    /// <summary>
    /// Instantiate a MuxMonoIndexSelSlewAlgo instance
    /// </summary>
    public MuxMonoIndexSelSlewAlgo()
    {
    }

    /// <summary>
    /// Deserialize a MuxMonoIndexSelSlewAlgo instance
    /// </summary>
    public MuxMonoIndexSelSlewAlgo(SerializationInfo info, StreamingContext context)
      : base(info, context) { }

    /// <summary>
    /// Factory method to create a signal pin
    /// </summary>
    public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
    {
      // When exactly one pin already exists, the pin now being made is forced to 32-bit data,
      // whatever type the caller asked for.
      if (PinCount == 1)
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
        // A RepCount of zero falls back to the base count; any other value reports a single input
        // pin.
        if (RepCount == 0)
          return base.InputPinCount;
        return 1;
      }
    }

    /// <summary>
    /// Receive data sent by the host PC
    /// </summary>
    public override void ReceiveData(ArrayList dataarr, Int32 repcount)
    {
      try
      {
        // The first item is converted to a double, and the speed is two to the minus that
        // value, so an entry of 3 gives 0.125 and an entry of 0 gives 1.
        Double dec = Math.Pow(2, -Convert.ToDouble(dataarr[0]));
        // The package address is -1 here and is set to 0 below, which is the single parameter word
        // declared by SizeParamMem.
        pack = new FloatPackage(this, Dsp, Text + ":speed", -1, "U31.32");
        pack.DoubleValue = dec;
        pack.mode = 1;
        pack.address = 0;
        // Every repetition rebuilds the package, but only the call with repcount 0 writes it, so a
        // block repeated three times sends one write. A failed conversion or write throws, and
        // the catch passes it on to the caller.
        if (repcount == 0) //only update for the first
          Dsp.Write(pack);
      }
      catch { throw; }
    }


    /// <summary>
    /// Return list of code lines for the algorithm
    /// </summary>
    public override ArrayList Code
    {
      get
      {
        ArrayList strarr;
        bool first = true;
        long rm1;

        strarr = new ArrayList();
        // rm1 is the highest zero-based repetition index, so a RepCount of 3 gives 2, and the
        // first input's header addresses that slot.
        rm1 = RepCount - 1;
        // With exactly two repetitions, every later input gets its own full fade block. No
        // repeat-count line and no trailing return line are emitted on this path.
        if (RepCount == 2)
        {
          for (int i = 0; i < PinCount; ++i)
          {
            if ((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
            {
              // Only the first input pin in list order gets the header lines that load the input,
              // the two rs_ values and a zero into R4; pins that are not inputs are skipped.
              if (first)
              {
                strarr.Add(SharcControl.Colon + (Pins[i] as BasePin).Name + ":");
                strarr.Add(SharcControl.R0 + SharcControl.Equal + in_ + SharcControl.Index + SharcControl.Index + SharcControl.Critical);
                strarr.Add(SharcControl.R2 + SharcControl.Equal + rs_ + SharcControl.Index + rm1.ToString() + SharcControl.Index + SharcControl.Plus + SharcControl.Delay);
                strarr.Add(SharcControl.R1 + SharcControl.Equal + rs_ + SharcControl.Index + SharcControl.Index);
                strarr.Add(SharcControl.R4 + SharcControl.Equal + SharcControl.Zero);
                strarr.Add(ss_ + SharcControl.Delay);
                first = false;
              }
              else
              {
                // Each later input sets R4 to one before its own label. The label therefore falls
                // in the middle of the preceding block's lines.
                strarr.Add(SharcControl.R4 + SharcControl.Equal + SharcControl.One);
                strarr.Add(ls_ + SharcControl.Delay);
                strarr.Add(SharcControl.Colon + (Pins[i] as BasePin).Name + ":");
                strarr.Add(SharcControl.R2 + SharcControl.Equal + rs_ + SharcControl.Index + SharcControl.Index + SharcControl.Plus + SharcControl.Delay);
                strarr.Add(SharcControl.R0 + SharcControl.Diff);
                strarr.Add(SharcControl.R0 + SharcControl.Equal + in_ + SharcControl.Index + SharcControl.Delay);
                strarr.Add(ss_ + SharcControl.Delay);
                strarr.Add(SharcControl.R5 + SharcControl.Equal + SharcControl.R10 + SharcControl.Diff);
              }
            }
          }
          strarr.Add(SharcControl.Endfor);
          return strarr;
        }

        // On the general path, count numbers the inputs after the first from zero, so the second
        // input loads 0 and the third loads 1.
        int count = 0;
        for (int i = 0; i < PinCount; ++i)
        {
          if ((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
          {
            if (first)
            {
              strarr.Add(SharcControl.Colon + (Pins[i] as BasePin).Name + ":");
              strarr.Add(SharcControl.R0 + SharcControl.Equal + in_ + SharcControl.Index + SharcControl.Index + SharcControl.Critical);
              strarr.Add(SharcControl.R2 + SharcControl.Equal + rs_ + SharcControl.Index + rm1.ToString() + SharcControl.Index + SharcControl.Plus + SharcControl.Delay);
              strarr.Add(SharcControl.R1 + SharcControl.Equal + rs_ + SharcControl.Index + SharcControl.Index);
              strarr.Add(SharcControl.R4 + SharcControl.Equal + SharcControl.Zero);
              strarr.Add(ss_ + SharcControl.Delay);
              first = false;
            }
            else
            {
              strarr.Add(SharcControl.Colon + (Pins[i] as BasePin).Name + ":");
              strarr.Add(SharcControl.R0 + SharcControl.Equal + SharcControl.Int + count++.ToString() + SharcControl.Delay);
            }
          }
        }
        // This single shared tail follows all the labels, and the repeat-count line carries
        // RepCount and the block's Text.
        strarr.Add(SharcControl.Line + SharcControl.Repcount + RepCount.ToString() + SharcControl.Parameter + Text + SharcControl.Endline);
        strarr.Add(SharcControl.R4 + SharcControl.Equal + SharcControl.One);
        strarr.Add(ls_ + SharcControl.Delay);
        strarr.Add(SharcControl.R2 + SharcControl.Equal + rs_ + SharcControl.Index + SharcControl.Index + SharcControl.Plus + SharcControl.Delay);
        strarr.Add(SharcControl.R0 + SharcControl.Diff);
        strarr.Add(SharcControl.R0 + SharcControl.Equal + in_ + SharcControl.Index + SharcControl.Delay);
        strarr.Add(ss_ + SharcControl.Delay);
        strarr.Add(Text + SharcControl.PostfixInstr);
        strarr.Add(SharcControl.Endfor);
        // The closing line carries the negated repetition count, so a RepCount of 3 emits -3
        // before the return.
        strarr.Add(SharcControl.Line + (-1 * RepCount).ToString() + SharcControl.Rts);

        return strarr;
      }
    }
  }
}
