/*
 * Block version of the counter that inherits everything from CounterAlg except its 32-bit state
 * size and its code. Code emits a fixed data segment with three variables and a program segment
 * whose loop count is the block size. The counter line and the final store write the declared
 * Count variable.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;

using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using RALDARENCtrls;
using Analog.BaseLib.Pin;


namespace SharcPubLib
{
    [Serializable()]
    [AlgFriendlyName("Counter (Block)")]
    public class BlkCounterAlg : CounterAlg , IBlockAlg
    {
        public BlkCounterAlg()
        {
        }

        public BlkCounterAlg(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

     
        #region BaseAlg methods

    
        /// <summary>
        /// Reserves one 32-bit state word, replacing the size CounterAlg reports.
        /// </summary>
        public override long SizeState32Mem
        {
            get
            {
                return 1;
            }

        }


        #endregion
        public override ArrayList Code
        {
            get
            {
                ArrayList code = new ArrayList();

                code.Add(".SEGMENT/DM seg_dmda;");
                code.Add(".VAR Input;");

                code.Add(".VAR Temp32;");

                code.Add(".VAR Count;");


                code.Add(".ENDSEG;");


                code.Add(".SEGMENT/PM seg_pmco;");

                code.Add("laddr " + 0 + ", dm(AR);");
                code.Add("ax0 = dm(Count);");
                code.Add("dm(Temp32) = ax0;");
                code.Add("i7 = Input;");
                code.Add("m7 = 1;");
                // The loop count comes from BlockSize; with a block size of 64 this
                // emits counter = 64; dm( Count) = ar;.
                code.Add("counter = " + BlockSize + "; dm( Count) = ar;");
                code.Add("do ISQRc until ce;");

                code.Add("ax0 = dm(i7,m7);");
                code.Add("dm(m7,m7) = ax0;");
                code.Add("ay0 = 1;");

                code.Add("ar=ax0+ay0;");
                code.Add("dm(Temp32) = ar;");

                code.Add("ISQRc: dm(Count) = ar;");

                code.Add(".ENDSEG;");

                return code;
            }

        }

      

    }

}
