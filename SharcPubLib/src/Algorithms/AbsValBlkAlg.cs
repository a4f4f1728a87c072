/*
 * Block-processing variant of the absolute value block; it overrides only Code and inherits
 * everything else from AbsValAlg. The emitted code reads from i0 and writes to i1 one word at a
 * time. Its hardware loop is sized from BlockSize, with setup and tail instructions placed outside
 * the loop.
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
   /// Absolute value block alg.
   /// </summary>
   [Serializable()]
   [Analog.BaseLib.Algorithm.AlgFriendlyName("Abs Value (Block)")]
   public class AbsValBlkAlg : AbsValAlg, IBlockAlg
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="AbsValBlkAlg"/> class.
      /// </summary>
      public AbsValBlkAlg()
         : base()
      {
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="AbsValBlkAlg"/> class.
      /// </summary>
      /// <param name="info">A class containing all the information required to serialize or deserialize an instance of the class.</param>
      /// <param name="context">A structure that contains the source and destination of the serialized stream specified by info.</param>
      public AbsValBlkAlg(SerializationInfo info, StreamingContext context)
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
            // Post-modify steps of 1 and lengths of 0 give linear, one-word-per-access addressing
            // through i0, i1 and i4.
            retarr.Add("m0 = 1;");
            retarr.Add("f1 = pass 0;");
            retarr.Add("m1 = 1;");
            retarr.Add("l0 = 0;");
            retarr.Add("l1 = 0;");
            retarr.Add("f4 = dm(i0,m0);");
            retarr.Add("l4 = 0;");
            retarr.Add("f8 = abs f4;");
            // Integer division sets the loop count. For example, BlockSize 64 gives 64 / 4 - 1 =
            // 15 passes, and the instructions before and after the loop cover the rest. The label
            // uses Text to stay unique per block.
            retarr.Add("lcntr = " + (this.BlockSize / 4 - 1) + ", do " + Text + "_op_loop until lce;");
            retarr.Add("f8 = abs f4;");
            retarr.Add("dm(i1, m1) = f8, f4 = dm(i0,m0);");
            retarr.Add("f4 = abs f4;");
            retarr.Add(Text + "_op_loop: dm(i1, m1) = f4, f4 = dm(i0,m0);");
            retarr.Add("f4 = abs f4;");
            retarr.Add("dm(i1, m1) = f12, f8 = dm(i0,m0);");
            retarr.Add("dm(i1, m1) = f8, f4 = dm(i0,m0);");
            retarr.Add("dm(i1, m1) = f4;");
            retarr.Add("nop;");
            // Only SHARC 46x targets get the second nop; other DSPs end on the single nop above.
            if (Dsp is ISharc46xDSP)
            {
               retarr.Add("nop;"); //Thou shalt never end on a floating point dm write!
            }
            return retarr;
         }
      }
   }
}
