/*
 * Models an audio output block that claims one free output channel on the signal processor, saves
 * its block size and generates the processor code that sends each audio block out. Choosing a
 * channel flows through ReceiveData, which releases the previously held channel, parses the new
 * channel text into selectedchannel and calls ReserveResources to mark it used.
 * GetAvailableResources lists the channels not yet marked used and fills in a default block size
 * if none is set. The Code property then builds the processor instructions from blksize and the
 * block's Text.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Cell;
using Analog.BaseLib.Pin;

namespace SharcPubLib
{
    [Serializable()]
    [AlgFriendlyName("Audio Output PCMx Algorithm (Block)")]
    [TreeToolBoxAtt("PCMx Output")]
    [Pins(1, 0)]
    [PinNameAtt(new string[] { "Output PCMx" }, new string[] { })]
    public class BlkOutPCMxAlg : BaseSharcAlgorithm, IOutputPCMxResources, ISharcDSP, ISharc46xDSP, IOutput, IBlockAlg
    {
        // Channel number text taken from the chosen resource string and used directly as an index
        // into Outputs(); null or empty means no channel is held.
        private string selectedchannel;
        // Zero means unset: GetAvailableResources replaces it with three times the processor's
        // global block size, and Code divides it by four to pick the transmit routine.
        private int blksize;

        public BlkOutPCMxAlg()
        {
            blksize = 0;
        }

        public BlkOutPCMxAlg(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            selectedchannel = (string)info.GetValue("SelectedChannel", typeof(string));
            // Saved data without a "Buffer4Size" entry makes GetValue throw, so the block size
            // falls back to three times BlockSize.
            try
            {
                blksize = (int)info.GetValue("Buffer4Size", typeof(int));
            }
            catch
            {
                blksize = 3 * BlockSize;
            }

        }

        public string SelectCh
        {
            get { return selectedchannel; }
        }

        // All memory sizes are zero, so this block reserves no state, parameter or circular memory
        // on the processor.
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

        public override void GetObjectData(SerializationInfo info,
                   StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("SelectedChannel", selectedchannel);
            info.AddValue("Buffer4Size", blksize);
        }

        public override void AddAlgorithmMenuItemContextMenu(ContextMenu cm)
        {
            MenuItem miBlockSize = new MenuItem("Block Size", new EventHandler(ChangeBlockSize));
            cm.MenuItems.Add("-");
            cm.MenuItems.Add(miBlockSize);
        }

        protected virtual void ChangeBlockSize(Object sender, EventArgs e)
        {

            BlockSizeWnd blkSizeWnd = new BlockSizeWnd();
            blkSizeWnd.BlockSize = blksize;

            // Only a Yes result commits the new size; any other way of closing the dialog leaves
            // blksize unchanged.
            if (blkSizeWnd.ShowDialog() == DialogResult.Yes)
            {
                blksize = blkSizeWnd.BlockSize;
            }

        }

        public override bool SetOutputBlockSize(int nPCMxBlocksize)
        {
            blksize = nPCMxBlocksize;
            return true;
        }

        public override void ReceiveData(ArrayList arr, int repcount)
        {
            // The old channel is released before the new one is parsed, so switching channels does
            // not leave the previous one marked used.
            this.SetSelectedChannel(false);

            // The selection is taken from the third piece of the split, e.g. "a Chan_b Chan_3"
            // splits into "a", "b" and "3", giving "3"; text with no " Chan_" yields one piece and
            // clears the selection.
            string[] strings = Regex.Split((string)arr[0], " Chan_");
            if (strings.Length == 1)
            {
                selectedchannel = null;
            }
            else
            {
                selectedchannel = strings[2];
            }
            // Marks the newly parsed channel as used; the boolean result is not checked here.
            ReserveResources(0);

        }

        private void SetSelectedChannel(bool a)
        {
            // With no channel held there is nothing to claim or release; otherwise the text must
            // parse as an integer index.
            if (selectedchannel == null | selectedchannel == "")
                return;
            ((IDSPSharcIC)Dsp).Outputs()[int.Parse(selectedchannel)].used = a;
        }

        public override bool ReserveResources(int a)
        {
            SetSelectedChannel(true);
            // Counts channels still free after claiming this block's channel; with no processor
            // the count stays zero and the method reports false.
            int counter = 0;
            if (Dsp != null)
            {
                for (int i = 0; i < ((IDSPSharcIC)Dsp).MaxOutputChannels; i++)
                {
                    if (!((IDSPSharcIC)Dsp).Outputs()[i].used)
                        counter++;
                }
            }

            if (counter == 0)
                return false;

            return true;
        }

        public ArrayList GetAvailableResources()
        {
            if (blksize == 0)
                blksize = 3 * ((BaseSharcIC)Dsp).GlobalBlockSize;

            ArrayList resources = new ArrayList();

            // List PCMx Output Channels
            for (int i = 0; i < ((IDSPSharcIC)Dsp).MaxOutputChannels; i++)
            {
                if (((IDSPSharcIC)Dsp).Outputs()[i].used)
                    continue;
                // Labels use the channel number minus one, e.g. an output numbered 1 is offered as
                // "Chan_0".
                int j = ((IDSPSharcIC)Dsp).Outputs()[i].number - 1;
                resources.Add("Chan_" + j.ToString());
            }
            return resources;
        }

        public override void ReturnResources()
        {
            SetSelectedChannel(false);
        }

        public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
        {
            // The requested signal and data kinds are ignored: every pin is positive Audio32_PCMx.
            return base.MakePin(dir, BasePin.PinSignal.POS, BasePin.PinData.Audio32_PCMx);
        }

        public override ArrayList Code
        {
            get
            {
                ArrayList codeArr;
                codeArr = new ArrayList();
                codeArr.Add("TCB  = SharcAudioFrame_PCMx;");
                codeArr.Add("DM  = IIP0;");
                codeArr.Add("PM  = IIP0;");
                codeArr.Add("CALL BlkOutHelper_PCMx;");
                codeArr.Add("DM = IIEP0;");
                codeArr.Add("PM = IIEP0;");
                codeArr.Add("CALL BlkNextFrame_PCMx;");
                codeArr.Add("0xFFFFFFFF [cb7o] = I14;");
                codeArr.Add("0xFFFFFFFF [cb8o] = M2;");
                codeArr.Add("0xFFFFFFFF [cb9o] = M3;");

                // The transmit routine is chosen by a quarter of the block size, using integer
                // division, e.g. blksize 96 calls "BlkTransmitPCMx24_" followed by the block's
                // Text.
                codeArr.Add("CALL BlkTransmitPCMx" + (blksize / 4).ToString() + "_" + Text + ";");
                codeArr.Add("CALL UpdateBufferCount;");
                codeArr.Add("PM = IIEP1;");
                codeArr.Add("DM = IIEP1;");
                // The block's Text serves both as the suffix of the called routine and as a label
                // in the generated code.
                codeArr.Add(Text + ":");
                codeArr.Add("DM = IIEP2;");
                codeArr.Add("RTS;");

                // Processors implementing ISharc46xDSP get one more RTS appended after the first.
                if (Dsp is ISharc46xDSP)
                    codeArr.Add("RTS;");
                return codeArr;
            }
        }
    }
}
