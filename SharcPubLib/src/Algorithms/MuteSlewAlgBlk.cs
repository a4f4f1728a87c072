/*
 * Supplies assembler text for a block form of the software-slewed mute, on top of what
 * MuteRCSlewAlg already provides. The Code getter builds a new list on every read. The list holds
 * state variables and ports, then a circular buffer sized by RepCount. After that comes a
 * program-memory segment with a second buffer sized by half of BlockSize, and a pointer step set
 * by PinCount.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using SharcPubLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;

namespace SharcPubLib
{
	[Serializable]
    [AlgFriendlyName("Mute (RC type SW Slew - Block)")]
	public class MuteSlewAlgBlk : MuteRCSlewAlg, IBlockAlg
	{
		public MuteSlewAlgBlk()
		{
		}

		/// <summary>
		/// Deserialization constructor: it passes the stored values to the base constructor and
		/// adds nothing of its own.
		/// </summary>
		public MuteSlewAlgBlk(SerializationInfo info,StreamingContext context):base(info,context)
		{
		}

		#region Code

		public override ArrayList Code
		{
            get
            {
                ArrayList CA = new ArrayList();

                CA.Add(".bss trptr;");
                CA.Add(".var ispt;");
                CA.Add(".var covalue;");
                CA.Add(".var macoff;");
                CA.Add(".var mixoff;");
                CA.Add(".var accoff;");
                CA.Add(".var slew;");
                CA.Add(".var mute_value_r; //read by c model");
                CA.Add(".var mute_value_w; //write by c model");
                CA.Add(".var mute_mode;    //read   by c model");
                CA.Add(".var mute_cmd;      //write  by c model");
                CA.Add(".port  _MUTE__port      ;");
                CA.Add(".global  _MUTE_UpDn     ;");
                // The dummy variable is emitted only when the target DSP implements ISharc46xDSP;
                // the same check repeats before the closing segment line.
                if (Dsp is ISharc46xDSP)
                {
                    CA.Add(".var       __dummy = 0;");
                }
                CA.Add(".var / circ / dm covalue_buffer[" + this.RepCount.ToString() + "] = " + Text + ";");
                CA.Add(".endseg;");

                CA.Add(".segment/pm  seg_pmco;");
                CA.Add("");
                CA.Add(".global   MUTE_sigma_write;");
                CA.Add(".extern   MUTE_sigma;");
                CA.Add("");
                CA.Add(".align 128;");
                // BlockSize / 2 is integer division, so a BlockSize of 64 gives 32 entries, and 65
                // also gives 32.
                CA.Add(".var / circ / dm covalue_blk_buffer[" + (this.BlockSize / 2).ToString() + "] = " + Text + "_buf;");
                CA.Add("MUTE_sigma=0x411;");
                CA.Add(".port  _MUTE__port;");
                CA.Add(Text + "_in bufoffset _buf;");
                CA.Add(Text + "_out bufoffset _buf;");
                CA.Add(".endseg;");
                // The step is the negated PinCount, so a block with two pins emits
                // "modify(i0,-2);".
                CA.Add("  modify(i0," + (-1 * PinCount).ToString() + ");");
                if (Dsp is ISharc46xDSP)
                {
                    CA.Add(".var       __dummy = 0;");
                }
                CA.Add(".endseg;");

                return CA;
            }
        }
        #endregion

	}

}
