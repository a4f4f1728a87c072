/*
 * Generates DSP assembly text for signal feedback blocks. The plain block emits a marker and a
 * statement clearing feedback for each output pin, and asks for one word of circular memory. The
 * block variant asks for BlockSize words of 32-bit state instead and splits its loop between Code
 * and PostCode. Both of those open a loop labelled with Text, so Text must work as an assembler
 * label. The PCMx variant repeats that loop code with the block size left to the assembler, and
 * derives its state size from BASE_ADDRESS. On ReceiveData it writes the scaled address to the DSP
 * as an integer parameter.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using Analog.BaseLib.Pin;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Cell;
using RALDARENCtrls;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing;
using Northwoods.Go;
using System.Runtime.Serialization;

namespace SharcPubLib
{
    [Serializable()]
    [PinsAttribute(1, 1)]
    [PinNameAtt(new string[] { "Input Signal" }, new string[] { "Feedback Output"})]
    [AlgFriendlyName("Signal Feedback")]
    [TreeToolBoxAtt("DSP Functions")]
    public class FeedBkAlgo : BaseSharcAlgorithm, IFeedback, ISharcDSP, ISharc46xDSP, IGeneralFeedback
    {
        public override long SizeState32Mem { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get{return 0;}
        }
        public override long SizeState48Mem {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 0; } 
        }
        public override long SizeParamMem {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 0; } 
        }
        // One word of 32-bit circular memory is this block's only memory request; the block
        // variants below override it with zero.
        public override long SizeCirc32Mem { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 1; } 
        }
        public override long SizeCirc48Mem {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 0; } 
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FeedBkAlgo() { 
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CalculateTF() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FeedBkAlgo(SerializationInfo info, StreamingContext context) : base(info, context) { }
        #region IBaseAlgorithm Members

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReceiveData(ArrayList dataarr, int repcount)
        {
        }

        public override ArrayList Code
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                ArrayList arr = new ArrayList();
                // Every pin is scanned, but only output pins emit code; with the one-in, one-out
                // layout declared on the class, that gives a single marker line plus a statement
                // clearing feedback.
                for (int i = 0; i < PinCount; i++)
                {
                    if ((Pins[i] as BasePin).Direction == BasePin.PinDirection.Output)
                    {
                        arr.Add("/* audioOUT" + (Pins[i] as BasePin).Name + "<audio0> */");	// Pin information. input memP must have memory allocated. outputs are just what they are.
                        arr.Add("*feedback = 0;");
                    }
                }

                return arr;
            }
        }


        #endregion IBaseAlgorithm Members
    }

    [Serializable()]
    [AlgFriendlyName("Signal Feedback (Block)")]
    public class FeedBkAlgoBlk : FeedBkAlgo, IBlockAlg
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FeedBkAlgoBlk()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FeedBkAlgoBlk(SerializationInfo info, StreamingContext context) : base(info, context) { }
        /// <summary>
        /// State memory equals BlockSize in 32-bit words, so a block size of 64 asks for 64 words.
        /// </summary>
        public override long SizeState32Mem { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get{return BlockSize;}
        }
        public override long SizeCirc32Mem { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get{return 0;}
        }

        #region IBaseAlgorithm Members

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReceiveData(ArrayList dataarr, int repcount)
        {
        }

        public override ArrayList Code
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                ArrayList arr = new ArrayList();
                // I0 and M1 load the previous value, then a loop named OUTPUT plus Text opens with
                // BlockSize divided by four in integer arithmetic, so both 64 and 66 give a count
                // of 16.
                arr.Add("I0 = audioOUT;");
                arr.Add("PR_PDOn = DM(I0, M1);");
                arr.Add("PR_PD = PR_PDOn;");
                arr.Add("   NOP;");
                arr.Add("CNTR = " + (BlockSize / 4).ToString() + "; DO OUTPUT" + Text + " UNTIL CE;");
                arr.Add("   base = PR_PD;");

                arr.Add("   NC_PD = PR_PD;");
                arr.Add("   NC_PD= SR0MIN-SR1MAX;");
                // Text becomes a label here and in PostCode, so it must be a legal label and
                // unique among blocks in one program.
                arr.Add(Text + ":   BR_PD = TSTBIT 15 OF NC_PD;");
                arr.Add("   BR_PD = PR_PD;");
                arr.Add("   BR_PD = BCLR NC_PD BY 15;");

                // The cast is null only when the DSP does not implement ISharc46xDSP; any DSP that
                // does gets the bit-clear line a second time.
                if ((Dsp as ISharc46xDSP) != null)
                {
                    arr.Add("   BR_PD = BCLR NC_PD BY 15;");
                }

                return arr;
            }
        }
        /// <summary>
        /// Emitted after Code: it stores NC_PD back through I0, reopens the same loop and sets bit
        /// 15. It reads Pins[1], so the block needs at least two pins.
        /// </summary>
        public ArrayList PostCode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                ArrayList arr = new ArrayList();
                arr.Add("   DM(I0, M1) = NC_PD");
                arr.Add("   'audioInputIdx_" + (Pins[1] as BasePin).Name + " NOP;");
                arr.Add("   'audioInputIdx_Pin NOP || NOP || DM(I0, M1) = NC_PD;");
                arr.Add("CNTR = " + (BlockSize / 4).ToString() + "; DO OUTPUT" + Text + " UNTIL CE;");

                arr.Add("NC_PD= SR0MAX-SR1MIN");
                arr.Add("After: BR_PD = PR_PD;");
                arr.Add("BR_PD = TSTBIT 15 OF NC_PD;");
                arr.Add(Text + ": BR_PD = BSET NC_PD BY 15;");

                return arr;
            }
        }

        #endregion IBaseAlgorithm Members
    }



    [Serializable()]
    [TreeToolBoxAtt("DSP Functions.PCMx")]
    [AlgFriendlyName("PCMx Feedback (Block)")]
    public class PCMxFeedBkAlgoBlk : FeedBkAlgo, IBlockAlg
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PCMxFeedBkAlgoBlk() { }

         [MethodImpl(MethodImplOptions.NoInlining)]
        public PCMxFeedBkAlgoBlk(SerializationInfo info, StreamingContext context) : base(info, context) { }
        public override long SizeState32Mem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get{
                try
                {
                    // BASE_ADDRESS is read through reflection and divided by four, so 1024 gives
                    // 256 words; if the property is missing, the MissingMethodException gives
                    // zero.
                    return (long)typeof(IController).InvokeMember("BASE_ADDRESS", System.Reflection.BindingFlags.GetProperty, null, this, new object[] { })/4;
                }
                catch(MissingMethodException)
                {
                   return 0;
                }
            }
        }
        public override long SizeParamMem { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get{return 1;}
        }
        public override long SizeCirc32Mem { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get{return 0;}
        }

        #region IBaseAlgorithm Members

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReceiveData(ArrayList dataarr, int repcount)
        {
            // Each call builds a new 32-bit integer package named after Text and writes it to the
            // DSP, so every call rewrites the value.
            FixInt32Package address = new FixInt32Package(this, Dsp, Text + "_Base_Address", 32, 0, -1, "The base address for the feedback controller in memory.");
          
            try
            {
                // Here the address is divided by sixteen rather than four, so 1024 becomes 64. If
                // the property is missing, the package keeps the value it was built with and is
                // still written.
                address.DoubleValue = ((long)typeof(IController).InvokeMember("BASE_ADDRESS", System.Reflection.BindingFlags.GetProperty, null, this, new object[] { })/16);
            }
            catch (MissingMethodException)
            { }
            address.mode = Analog.BaseLib.Parse.ParseValue.numModes.INT_MODE;
            // Mode and address are set before Dsp.Write, so the write uses integer mode at address
            // 0.
            address.address = 0;            
            Dsp.Write(address);    
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool ReserveResources(int a)
        {
            // The argument is ignored. Reservation succeeds only if the entry assembly's version
            // is at least the one shown, so the result depends on the host application and not on
            // DSP resources.
            Version ver = Assembly.GetEntryAssembly().GetName().Version;
            if (ver >= new Version("2.0.7.261"))
                return true;
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
        {
            // The requested signal and data kinds are discarded, so every pin on this block is a
            // generic float pin.
            return base.MakePin(dir, BasePin.PinSignal.generic, BasePin.PinData.Float);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Initialize(BaseCell cell, string sDspName, int iAlgCellIdx)
        {
            base.Initialize(cell, sDspName, iAlgCellIdx);
            // Any exception while colouring the pins, such as a block with fewer than two pins, is
            // swallowed so that initialization still completes.
            try
            {
                (Pins[0] as BasePin).Pen = System.Drawing.Pens.Black;
                (Pins[1] as BasePin).Pen = System.Drawing.Pens.Black;
            }
            catch (Exception )
            {
            }
        }
        public override ArrayList Code
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                ArrayList arr = new ArrayList();
                arr.Add("I0 = audioOUT;");
                arr.Add("PR_PDOn = DM(I0, M1);");
                arr.Add("PR_PD = PR_PDOn;");
                arr.Add("   NOP;");
                // Unlike the block variant, the loop count is written as BLOCK_SIZE/4 for the
                // assembler to evaluate, and the counter and the DO statement go on separate
                // lines.
                arr.Add("CNTR = BLOCK_SIZE/4;");
                arr.Add("DO OUTPUT" + Text + " UNTIL CE;");
                arr.Add("   base = PR_PD;");

                arr.Add("   NC_PD = PR_PD;");
                arr.Add("   NC_PD= SR0MIN-SR1MAX;");
                arr.Add(Text + ":   BR_PD = TSTBIT 15 OF NC_PD;");
                arr.Add("   BR_PD = PR_PD;");
                arr.Add("   BR_PD = BCLR NC_PD BY 15;");

                if ((Dsp as ISharc46xDSP) != null)
                {
                    arr.Add("   BR_PD = BCLR NC_PD BY 15;");
                }

                return arr;
            }
        }
        /// <summary>
        /// Uses the same symbolic loop count as Code, reads Pins[1] for the label name, and reuses
        /// Text as the loop label.
        /// </summary>
        public ArrayList PostCode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                ArrayList arr = new ArrayList();
                arr.Add("   DM(I0, M1) = NC_PD");
                arr.Add("   'audioInputIdx_" + (Pins[1] as BasePin).Name + " NOP;");
                arr.Add("   'audioInputIdx_Pin NOP || NOP || DM(I0, M1) = NC_PD;");
                arr.Add("CNTR = BLOCK_SIZE/4;");
                arr.Add("DO OUTPUT" + Text + " UNTIL CE;");

                arr.Add("NC_PD= SR0MAX-SR1MIN");
                arr.Add("After: BR_PD = PR_PD;");
                arr.Add("BR_PD = TSTBIT 15 OF NC_PD;");
                arr.Add(Text + ": BR_PD = BSET NC_PD BY 15;");

                return arr;
            }
        }
       #endregion IBaseAlgorithm Members
    }
}
