/*
 * Generates assembly text for an audio output block and for blocked input, output and bitstream
 * input blocks, and keeps the DSP's channel-in-use flags in step with each block's selection.
 * Output blocks hold one output channel, given as text, and mark it in the Dsp object's Outputs
 * array; bitstream blocks mark entries in its Bitstreams array. Every reservation must be paired
 * with a release, or channels stay marked used for other blocks. Each Code property returns one
 * list entry per emitted line and picks between two instruction forms by the DSP's code generator
 * version.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using System.Runtime.Serialization;
using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using RALDARENCtrls;
using WeldeLin;
using FixIntLib;

namespace SharcPubLib
{
	#region Audio Sources

	/// <summary>
	/// Audio Output Algorithm.
	/// </summary>
	/// 
	[Serializable]
    [PinsAttribute(1, 0)]
    [AlgFriendlyName("Audio Output Algorithm")]
    [TreeToolBoxAtt("Output")]
    [PinNameAtt(new string[] { "Output" }, new string[] { })]
	public class AudioOutputAlgorithm : BaseSharcAlgorithm, IOutputResources, ISharcDSP, ISharc46xDSP, IOutput
	{
        #region Properties

        // Channel index held as text; null or empty means no output is held, and
        // SetSelectedChannel then does nothing.
        private string selectedchannel;
        public string SelectCh
        {
            get { return selectedchannel; }
        }

        // All memory sizes are zero: the block keeps no state, parameters or circular buffers of
        // its own, so the memory layout reserves nothing for it.
        public override long SizeState32Mem
        {
            get { return 0; }
        }

        public override long SizeState48Mem
        {
            get { return 0; }
        }

        public override long SizeParamMem
        {
            get { return 0; }
        }

        public override long SizeCirc32Mem
        {
            get { return 0; }
        }

        public override long SizeCirc48Mem
        {
            get { return 0; }
        }

        #endregion

        /// <summary>
        /// Default Constructor. 
        /// </summary>
        /// 
        public AudioOutputAlgorithm()
            : base()
        {

        }

        /// <summary>
        /// Deserialization Constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        /// 
        public AudioOutputAlgorithm(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The key must match the one written in GetObjectData exactly, or a saved design will
            // not restore its channel.
            selectedchannel = (string)info.GetValue("Select number of output channels", typeof(string));
        }
        
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Select number of output channels", selectedchannel);
        }

        #region Receive and Reserve Resource Functions

        // Frees the channel held so far before parsing, so switching channels never leaves the old
        // output marked used. The selection is split on colons and the third field (index 2)
        // becomes the channel; a string with no colon clears the selection. The result of the
        // final reservation is discarded here.
        public override void ReceiveData(ArrayList arr, int repcount)
        {
            SetSelectedChannel(false);
            string[] Splitstring = System.Text.RegularExpressions.Regex.Split((string)arr[0], ":");

            if(Splitstring.Length ==1)
            {
                selectedchannel = null;
            }
            else
            {
                selectedchannel = Splitstring[2];
            }
            ReserveResources(0);           
        }

        private void SetSelectedChannel(bool a)
        {
            // The single | evaluates both comparisons, which is harmless because comparing a null
            // string with == does not dereference it.
            if(selectedchannel == null | selectedchannel == "")
            {
                return;
            }

            (Dsp as IDSPSharcIC).Outputs()[int.Parse(selectedchannel)].used = a;
        }

        // Marks the selected channel used, then counts the free outputs among the first
        // MaxOutputChannels; the argument is not read. A held channel counts as used, so a block
        // that takes the last free output of four gets false, since the count after marking is
        // zero.
        public override bool ReserveResources(int a)
        {
            SetSelectedChannel(true);
            int avail=0;
            if (Dsp != null)
            {
                for (int i = 0; i < (Dsp as IDSPSharcIC).MaxOutputChannels; i++) 
                { 
                    if (!(Dsp as IDSPSharcIC).Outputs()[i].used) avail = avail+1; 
                }
            }
            if (avail ==0) //if no channels left then get out with error 
            { return false; } return true; 
        }

        // Lists each free output by its number minus one, so an output whose number is 3 appears
        // as "Channel No.:2".
        public ArrayList GetAvailableResources()
        {
            ArrayList validitems = new ArrayList();

            for (int i = 0; i < (Dsp as IDSPSharcIC).MaxOutputChannels; i++)
            {
                if (! (Dsp as IDSPSharcIC).Outputs()[i].used)
                {
                    int zero_indexed_out_number = ((Dsp as IDSPSharcIC).Outputs()[i].number -1);
                    validitems.Add("Channel No.:" + zero_indexed_out_number.ToString());
                }
            }
            return validitems;
        }

        // Releases only the channel this block selected; nothing happens when none is selected.
        public override void ReturnResources()
        {
            SetSelectedChannel(false);
        }
        #endregion

        #region IAlgorithm Members

        public override ArrayList Code
        {
            get
            {
                ArrayList retStr = new ArrayList();

                // The generator version picks the form: above the threshold the block calls a
                // transfer routine named after the channel, otherwise it sets the channel's bit in
                // leg directly. Both forms then clear the input pin's bit and return from the
                // interrupt.
                if((Dsp as BaseSharcIC)._CodeGenVer > 0x20000000u)
                {
                    retStr.Add(".SECTION/pm seg_pmco;");
                    retStr.Add("call TransferOutBuffer_CH" + selectedchannel + ";");
                    retStr.Add("jump (pc,0);");
                    retStr.Add("rts;");
                }
                else
                {
                    retStr.Add("bit set leg "+ selectedchannel +"; //Connect to Output Channel with No:");
                }
                retStr.Add("bit clr leg "+((this.Pins[0]) as BasePin).Name+";");
                retStr.Add("rti;");

                return retStr;
            }
        }

        #endregion
    }
	#endregion

    #region Blocked Algorithms

    [Serializable]
    [AlgFriendlyName("Audio Input Algorithm (Block)")]
    [Obsolete]
    public class BlkInAlg : AudioInputAlgorithm, IBlockAlg
    {
        public BlkInAlg()
            : base()
        {
        }

        public BlkInAlg(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            
        }

        public override bool ReserveResources(int a)
        {
            // Block size is copied from the DSP's global setting at each reservation, so Code uses
            // the value from the most recent reservation.
            blockSize = (Dsp as BaseSharcIC).GlobalBlockSize;
            return base.ReserveResources(a);
        }

        #region IAlgorithm Members

        public override ArrayList Code
        {
            get
            {
                ArrayList retStr = new ArrayList();

                // The flag test is emitted at most once, and only when at least one repeated input
                // is checked; the break stops a second copy.
                for (int i= 0; i<RepCount ; i++)
                {
                    if (((InputCtrl)algcontrols[i]).Checked == true)
                    {
                        retStr.Add("if flag_in skip ; // Skip if not flag0 interrupt");
                        break;
                    }
                }

                bool bufface_done = false;

                // Each checked input gets its own transfer entry; with inputs 0 and 2 checked, two
                // entries numbered 0 and 2 are produced and unchecked inputs emit nothing.
                for (int i = 0; i < RepCount; i++)
                {
                    if (((InputCtrl)algcontrols[i]).Checked == true)
                    {
                        if((Dsp as BaseSharcIC)._CodeGenVer > 0x20000000u)
                        {
                            retStr.Add(".SECTION/PM seg_pmco;");
                            retStr.Add("call TransferInBuffer_CH" + i.ToString() + ";");
                            retStr.Add("jump (pc,0);");
                            retStr.Add(".ENDSEG;");
                            retStr.Add("rts;");
                        }
                        else
                        {
                            retStr.Add("bit set leg " + i.ToString() + ";");
                            retStr.Add(".SECTION/PM seg_pmco;");
                        }

                        retStr.Add("");
                        retStr.Add("");
                        retStr.Add("" + i.ToString() + "");
                        retStr.Add("");
                        // The buffer line is built from half the block size (32 for a block size
                        // of 64), the block's Text and the channel index.
                        retStr.Add("" + (BlockSize / 2).ToString() + "" + this.Text + "" + i.ToString() + "");
                        retStr.Add("");
                        retStr.Add(this.Text + "" + i.ToString() + "");
                        bufface_done = true;
                    }
                }

                // bufface_done picks the closing lines: a trailer when any input was emitted, with
                // one more entry for ISharc46x parts, and a single different line otherwise.
                if (bufface_done)
                {
                    retStr.Add("");
                    retStr.Add("");
                    if (Dsp is ISharc46xDSP)
                        retStr.Add("");
                }
                else
                {
                    retStr.Add("");
                }

                return retStr;
            }
        }

        #endregion
    }

	[Serializable]
	[AlgFriendlyName ("Audio Output Algorithm (Block)")]
	public class BlkOutAlg : AudioOutputAlgorithm, IBlockAlg
	{
		public BlkOutAlg () : 
				base()
		{
		}

		public BlkOutAlg (SerializationInfo info, StreamingContext context) : 
				base (info, context)
		{
		}

		#region IAlgorithm Members

        /// <summary>
        /// The emitted text does not depend on the selected channel; only the generator version,
        /// block size, Text and DSP family change it.
        /// </summary>
        public override ArrayList Code
        {
            get
            {
                ArrayList retStr = new ArrayList();

                retStr.Add("nop;");
                retStr.Add("");
                retStr.Add("");

                // Newer generators place the flag test earlier and end the routine with rts; in
                // the older branch the flag test comes later and no rts is emitted.
                if((Dsp as BaseSharcIC)._CodeGenVer > 0x20000000u)
                {
                    retStr.Add("");
                    retStr.Add("");
                    retStr.Add("if flag_in skip ; // Skip if not flag0 interrupt");
                    retStr.Add("");
                    retStr.Add("");
                    retStr.Add("");
                    retStr.Add("");
                    retStr.Add("rts;");
                    retStr.Add("");
                }
                else
                {
                    retStr.Add("");
                    retStr.Add("");
                    retStr.Add("");
                    retStr.Add("");
                    retStr.Add("");
                    retStr.Add("if flag_in skip ; // Skip if not flag0 interrupt");
                    retStr.Add("");
                    retStr.Add("");
                }

                // Half the block size again, for example 128 for a block size of 256.
                retStr.Add("" + (BlockSize / 2).ToString() + "" + this.Text + "");
                retStr.Add("");
                retStr.Add(this.Text + "");
                retStr.Add("");
                retStr.Add("");

                if (Dsp is ISharc46xDSP)
                    retStr.Add("");
                return retStr;
            }
        }

		#endregion
	}

    [Serializable]
    [Obsolete]
    [TreeToolBoxAtt("Bitstream Input")]
    [AlgFriendlyName("Bitstream Input (Block)")]
    public class BlkBSInAlg : AudioInputAlgorithm, IBlockAlg
    {
        public BlkBSInAlg()
            : base()
        {
        }

        public BlkBSInAlg(SerializationInfo info, StreamingContext context) : 
				base (info, context)
		{
		}

        /// <summary>
        /// Bitstream inputs are bounded by the DSP's bitstream channel count; without a DSP the
        /// current repeat count is the limit.
        /// </summary>
        protected override int GetMaxNumberOfDspInputs()
        {
            if(Dsp != null)
                return (Dsp as IDSPSharcIC).MaxBitsteamChannels;
            return (int)RepCount;            
        }

        /// <summary>
        /// MaxBitsteamChannels only grows here: with a value of 2, channel 5 raises it to 5, while
        /// channel 1 leaves it at 2.
        /// </summary>
        public override void UpdateLastActiveChannel(int channel)
        {
            (Dsp as IDSPSharcIC).LastActiveInputChannel = channel;
            (Dsp as IDSPSharcIC).MaxBitsteamChannels = Math.Max((Dsp as IDSPSharcIC).MaxBitsteamChannels, channel);
        }

        // Index of the bitstream this block holds, or -1 when it holds none.
        private int reservedBitstream = -1;

        /// <summary>
        /// Claims the lowest-indexed free bitstream and returns true, or false when all are used.
        /// With count zero, bitstream 0 must be free, otherwise the call fails without taking a
        /// later one.
        /// </summary>
        public override bool ReserveResources(int count)
        {
            blockSize = (Dsp as BaseSharcIC).GlobalBlockSize;
            if(count == 0 && (Dsp as IDSPSharcIC).Bitstreams()[0].used)
                return false;

            for(int i=0; i<(Dsp as IDSPSharcIC).Bitstreams().Length; i++)
            {
                if((Dsp as IDSPSharcIC).Bitstreams()[i].used)
                    continue;

                (Dsp as IDSPSharcIC).Bitstreams()[i].used = true;
                reservedBitstream = i;
                return true;
            }
            return false;         
        }

        public override void ReturnResources()
        {
            // Walks down from the last bitstream and frees only the one this block reserved,
            // leaving bitstreams held by other blocks marked used.
            for (int i = (Dsp as IDSPSharcIC).Bitstreams().Length; i > 0; i--)
            {
                if (i-1 == reservedBitstream && (Dsp as IDSPSharcIC).Bitstreams()[i-1].used)
                {
                    (Dsp as IDSPSharcIC).Bitstreams()[i-1].used = false;
                    reservedBitstream = -1;
                    return;
                }
            }
        }

        public override  BasePin  MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
        {
            // Pin direction is kept, but signal and data type are always replaced with CHARACTER
            // and BOTH, whatever the caller passes.
            return base.MakePin(dir, BasePin.PinSignal.CHARACTER, BasePin.PinData.BOTH);
        }

        #region IAlgorithm Members

        public override ArrayList Code
        {
            get
            {
                ArrayList retStr = new ArrayList();

                for (int i = 0; i < RepCount; i++)
                {
                    if (((InputCtrl)algcontrols[i]).Checked == true)
                    {
                        retStr.Add("if flag_in skip ; // Skip if not flag0 interrupt");
                        break;
                    }
                }

                bool bufface_done = false;

                for (int i = 0; i < RepCount; i++)
                {
                    if (((InputCtrl)algcontrols[i]).Checked == true)
                    {
                        // Every checked input sets its own leg bit and calls the transfer with
                        // its own index, which the lines that follow repeat.
                        retStr.Add("bit set leg " + i.ToString()+ ";");
                        retStr.Add("call TransferInBuffer(" + i.ToString() + ");");
                        retStr.Add("");
                        retStr.Add("");
                        retStr.Add("");
                        retStr.Add("" + i.ToString() + "");
                        retStr.Add("");
                        // The buffer size here is one and a half block sizes, for example 96 for a
                        // block size of 64.
                        retStr.Add("" + (BlockSize * 1.5).ToString() + "" + this.Text + "" + i.ToString() + "");
                        retStr.Add("");
                        retStr.Add(this.Text + "" + i.ToString() + "");
                        bufface_done = true;
                    }
                }

                // Same closing rule as the blocked audio input: a trailer when any input was
                // emitted, with an extra entry for ISharc46x parts.
                if (bufface_done)
                {
                    retStr.Add("");
                    retStr.Add("");
                    if (Dsp is ISharc46xDSP)
                        retStr.Add("");
                }
                else
                {
                    retStr.Add("");
                }

                return retStr;
            }
        }

        #endregion
    }
    #endregion
}
