/*
 * Block-rate state machine that reserves no scratch memory or other resources and always makes its
 * first pin a variable pin. The Code getter walks every pin and emits one assembly group for each
 * input pin that carries an address. Each group puts the pin index into its lines and labels, so
 * every group stays separate in the listing.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using Analog.BaseLib;
using Analog.BaseLib.Pin;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using System.Runtime.CompilerServices;

namespace SharcPubLib
{
   [Serializable()]
   [AlgFriendlyName("State machine with Control (Block)")]
   public class StateMachineAlgoBlk : StateMachineAlgo, IBlockAlg
   {
      /// <summary>
      /// Zero scratch words, which matches ReserveResources and ReturnResources doing no work.
      /// </summary>
      public override long SizeScratchMem { [MethodImpl(MethodImplOptions.NoInlining)] get { return 0; } }

      // nothing needed
      [MethodImpl(MethodImplOptions.NoInlining)]
      public override bool ReserveResources(int b)
      {
         // Returns true whatever b is, so reservation never fails for this module.
         return true;
      }

      // nothing needed
      [MethodImpl(MethodImplOptions.NoInlining)]
      public override void ReturnResources()
      {
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public StateMachineAlgoBlk()
      {
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public StateMachineAlgoBlk(SerializationInfo info, StreamingContext context)
         : base(info, context)
      {
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
      {
         // A PinCount of 0 means the pin being made will be the first one; later pins keep the
         // data kind the caller asks for.
         if (PinCount == 0)
            // force a pin as the first one to be a variable pin
            data = BasePin.PinData.Variable;

         return base.MakePin(dir, signal, data);
      }

      public override ArrayList Code
      {
         [MethodImpl(MethodImplOptions.NoInlining)]
         get
         {
            ArrayList arr;

            arr = new ArrayList();
            for (var i = 0; i < PinCount; i++)
            {
                // Only input pins whose Data is Address produce code, so the first pin is skipped
                // while it keeps the Variable kind forced in MakePin.
                if ((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input && (Pins[i] as BasePin).Data == BasePin.PinData.Address)
                {
                    arr.Add(String.Format(".DM_SEG SEG_DM;"));
                    arr.Add(String.Format(".PM_SEG SEG_PMCODE;"));
                    arr.Add(String.Format(".SEGMENT/DM SEG_DM;"));
                    arr.Add(String.Format(".SEGMENT/PM SEG_PMCODE;"));
                    // The pin index and the next index are written as bare lines, so pin 2 gives
                    // "2" and then "3".
                    arr.Add("" + i + "");
                    arr.Add(".GLOBAL {0};");
                    arr.Add("{0} = DM(C{1}LgcAccA);");
                    arr.Add("" + (i + 1) + "");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add(".VAR {0};");
                    arr.Add(".VAR {0};");
                    if (Dsp is ISharc46xDSP)
                    {
                        arr.Add(".VAR {0};");
                    }
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    // Integer division sets the count: BlockSize 64 gives 31 and BlockSize 1 gives
                    // -1. The jump goes to the `Text_m<i>` label that is added a few lines below.
                    arr.Add("z = " + (this.BlockSize / 2 - 1).ToString() + "; if stop_m <= start_m then jump " + Text + "_m" + i + ";");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add("");
                    arr.Add(Text + "_m" + i + "");
                    arr.Add("");
                    arr.Add("");
                    // The closing `.VAR` lines also depend on the processor: one line, or two on
                    // ISharc46xDSP.
                    arr.Add(".VAR {0};");
                    if (Dsp is ISharc46xDSP)
                    {
                        arr.Add(".VAR {0};");
                    }
                }
            }
            return arr;
         }
      }
   }
}
