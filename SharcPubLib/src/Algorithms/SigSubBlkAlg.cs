/*
 * Block-processing variant of the signal subtract block; it inherits everything else from
 * SigSubAlg. It overrides Code and the scratch memory size. The emitted code uses the same
 * nested-loop layout as the block add: an outer loop of RepCount - 1 passes and an inner loop over
 * half a block. The only difference is that the inner instruction subtracts into f6, and f6 is the
 * value written out.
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
   /// Subtract multiple signals.
   /// </summary>
   [Serializable()]
   [Analog.BaseLib.Algorithm.AlgFriendlyName("Signal Subtract (Block)")]
   public class SigSubBlkAlg : SigSubAlg, IBlockAlg
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="SigSubBlkAlg"/> class.
      /// </summary>
      public SigSubBlkAlg()
         : base()
      {
      }
      /// <summary>
      /// Initializes a new instance of the <see cref="SigSubBlkAlg"/> class.
      /// </summary>
      /// <param name="info">A class containing all the information required to serialize or deserialize an instance of the class.</param>
      /// <param name="context">A structure that contains the source and destination of the serialized stream specified by info.</param>
      public SigSubBlkAlg(SerializationInfo info, StreamingContext context)
         : base(info, context)
      {
      }

      /// <summary>
      /// Gets or sets the algorithms runtime scratch memory requirements.
      /// </summary>
      /// <value>The size for the scratch memory requirements.</value>
      public override long SizeScratchMem { get { return RepCount; } }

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
            // Lengths of 0 give linear addressing on i0, i1 and i4, and m4 = 1 steps i4 one word
            // at a time until it is changed at the end.
            retarr.Add("l0 = 0;");
            retarr.Add("l1 = 0;");
            retarr.Add("");
            retarr.Add("l4 = 0;");
            retarr.Add("m4 = 1;");
            retarr.Add("");
            retarr.Add("f15 = dm(i0 , m0);");
            retarr.Add("m0 = 1;");
            // Sets the outer loop count. For example, RepCount 4 gives 3 passes, with the label
            // made unique through Text.
            retarr.Add("lcntr = " + (RepCount - 1) + ", do " + Text + "_rs_op_loop until lce;");
            retarr.Add("");
            retarr.Add("m1 = 1;");
            retarr.Add("f0 = dm(i4 , m4);");
            retarr.Add("f14 = dm(i0 , m0);");
            retarr.Add("m0 = 1;");
            // Integer division sets the inner count. For example, BlockSize 32 gives 15 passes of
            // two samples each.
            retarr.Add("lcntr = " + (BlockSize / 2 - 1) + ", do " + Text + "_op_loop until lce;");
            retarr.Add("f6 = f14-f0, f13 = dm(i0 , m0);");
            retarr.Add("f14 = dm(i0 , m0);");
            retarr.Add(Text + "_op_loop: nop;");
            retarr.Add("dm(i1 , m1) = f6;");
            retarr.Add("dm(i1 , m1) = f6;");
            // Sets m0 to minus one block, for example -32, so the next i0 access returns i0 to the
            // start of the block.
            retarr.Add("m0 = " + (-1 * BlockSize) + ";");
            retarr.Add(Text + "_rs_op_loop: SSTORE;");
            retarr.Add("dm(i1, m1) = f6;");
            // m4 becomes minus the pin count, for example -3 for three pins, rewinding i4 over the
            // per-pin values.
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
