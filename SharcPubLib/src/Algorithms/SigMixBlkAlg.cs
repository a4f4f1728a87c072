/*
 * Block-processing variant of the signal add block; it overrides only Code and inherits everything
 * else from SigMixAlg. The emitted code nests two hardware loops. The outer one repeats RepCount -
 * 1 times, and the inner one runs over half of a block, reading through i0 and i4 and writing
 * through i1. Modify registers are reloaded near the loop ends so the pointers step back between
 * passes.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Runtime.Serialization;
using RALDARENCtrls;
using Microsoft.VisualBasic;

using Analog.BaseLib;
using Analog.BaseLib.Pin;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;

namespace SharcPubLib
{
   /// <summary>
   /// Add multiple signals together.
   /// </summary>
   [Serializable()]
   [Analog.BaseLib.Algorithm.AlgFriendlyName("Signal Add (Block)")]
   public class SigMixBlkAlg : SigMixAlg, IBlockAlg
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="SigMixBlkAlg"/> class.
      /// </summary>
      public SigMixBlkAlg()
         : base()
      {
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="SigMixBlkAlg"/> class.
      /// </summary>
      /// <param name="info">A class containing all the information required to serialize or deserialize an instance of the class.</param>
      /// <param name="context">A structure that contains the source and destination of the serialized stream specified by info.</param>
      public SigMixBlkAlg(SerializationInfo info, StreamingContext context)
         : base(info, context)
      {
      }

      /// <summary>
      /// Gets the algorithms code to be inserted into the SHARC.
      /// </summary>
      /// <value>The code.</value>
      public override ArrayList Code
      {
         get
         {
            ArrayList retarr;

            retarr = new ArrayList();
            // Lengths of 0 keep i0, i1 and i4 linear rather than circular.
            retarr.Add("l0 = 0;");
            retarr.Add("l1 = 0;");
            retarr.Add("");
            retarr.Add("l4 = 0;");
            retarr.Add("m4 = 1;");
            retarr.Add("");
            retarr.Add("f15 = dm(i0 , m0);");
            retarr.Add("m0 = 1;");
            // Sets the outer loop count. For example, RepCount 3 gives 2 passes, and the label is
            // made unique with Text.
            retarr.Add("lcntr = " + (RepCount - 1) + ", do " + Text + "_rs_op_loop until lce;");
            retarr.Add("");
            retarr.Add("m1 = 1;");
            retarr.Add("f0 = dm(i4 , m4);");
            retarr.Add("f14 = dm(i0 , m0);");
            retarr.Add("m0 = 1;");
            // Each pass handles two samples, so BlockSize 64 gives 64 / 2 - 1 = 31 inner passes.
            retarr.Add("lcntr = " + (BlockSize / 2 - 1) + ", do " + Text + "_op_loop until lce;");
            retarr.Add("f4 = f15+f0, f13 = dm(i0 , m0);");
            retarr.Add("f8 = f13+f0, f14 = dm(i0 , m0);");
            retarr.Add(Text + "_op_loop: nop;");
            retarr.Add("dm(i1 , m1) = f4;");
            retarr.Add("dm(i1 , m1) = f8;");
            // Sets m0 to minus one block, for example -64, just before the outer loop end, so the
            // next i0 access steps back by a whole block.
            retarr.Add("m0 = " + (-1 * BlockSize) + ";");
            retarr.Add(Text + "_rs_op_loop: SSTORE;");
            retarr.Add("dm(i1, m1) = f8;");
            // Sets m4 to minus the pin count, for example -2 for two pins, so i4 steps back across
            // the per-pin values.
            retarr.Add("m4 = " + (-1 * PinCount) + ";");
            // Only SHARC 46x targets get the trailing nop.
            if (Dsp is ISharc46xDSP)
            {
               retarr.Add("nop;"); //Thou shalt never end on a floating point dm write!
            }
            return retarr;
         }
      }
   }
}
