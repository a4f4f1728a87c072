/*
 * Block version of the external-reset pulse counter that forces every pin to integer data and
 * reserves one 32-bit state word. Its Code builds a data segment with six variables and a program
 * segment. There the loop count is one less than the block size, and the counter line and the
 * final store write the declared Count and CountOut variables.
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
    [AlgFriendlyName("Pulse Counter (Block)")]
    public class PulseCountExtResetAlgBlk : PulseCountExtResetAlg, IBlockAlg
    {


        public override long SizeState32Mem
        {
            get
            {
                return 1;
            }

        }
        public PulseCountExtResetAlgBlk()
        {
        }
        public PulseCountExtResetAlgBlk(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

     
        /// <summary>
        /// Whatever data type the caller asks for is replaced by Int before the base creates the
        /// pin, so every pin of this block is integer.
        /// </summary>
        public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
        {
            data = BasePin.PinData.Int;

            return base.MakePin(dir, signal, data);

        }

       
        public override ArrayList Code
        {
            get
            {
                ArrayList code = new ArrayList();

                code.Add(".SEGMENT/DM seg_dmda;");
                code.Add(".VAR Input;");

                code.Add(".VAR Temp32;");

                code.Add(".VAR Count;");
                code.Add(".VAR CountOut;");
                code.Add(".VAR RegCount;");
                code.Add(".VAR ExtRstCount;");


                code.Add(".ENDSEG;");


                code.Add(".SEGMENT/PM seg_pmco;");

                code.Add("ax0 = dm(dm1Loc1);");
                code.Add("ax1 = dm(Count);");
                code.Add("ar = ax0 + ax1;");
                code.Add(" dm(RegCount)=ar;");
                code.Add("dm(ExtRstCount) = ar;");

                code.Add("laddr " + 0 + ", dm(AR);");

                code.Add("ax0 = dm(i7,m7);");
                code.Add("dm(m7,m7) = ax0;");
                code.Add("ay0 = 1;");

                code.Add("ar=ax0+ay0;");
                code.Add("dm(Count) = ar;");
                code.Add("ar = dm(m7, i7);");
                code.Add("do ISQRd until ce;");
                code.Add("dm(Temp32) = ar;");

                code.Add("ax0 = dm(RegCount);");
                // The count is BlockSize minus one, so a block size of 64 emits counter = 63; and
                // a block size of 1 emits counter = 0;.
                code.Add("counter = " + (BlockSize- 1) + "; dm( Count) = ar;");

                code.Add("ax0 = dm(i7,m7);");
                code.Add("dm(m7,m7) = ax0;");
                code.Add("ay0 = 1;");

                code.Add("ar=ax0+ay0;");
                code.Add("dm(Count) = ar;");
                code.Add("ar = dm(m7, i7);");
                code.Add("do ISQRx until ce;");
                code.Add("dm(Temp32) = ar;");

                // This line and the counter line write the declared data-segment variables.
                code.Add("dm(CountOut) = ax0;");

                code.Add("endexternal:;");

                code.Add(";");
                code.Add(".ENDSEG;");


          

                return code;
            }

        }


      
    }

}
