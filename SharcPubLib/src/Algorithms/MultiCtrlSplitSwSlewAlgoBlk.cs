/*
 * Defines a block-processing variant of the multi-control splitter with slew that inherits all
 * behaviour from MultiCtrlSplitSwSlewAlgo and replaces only the emitted source code. The Code
 * getter builds a new list of source lines on every read. It mixes fixed text with RepCount,
 * BlockSize and the block's Text. It adds a 48-bit parameter load line only when the target DSP
 * implements ISharc46xDSP.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Windows.Forms;

using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;

using Analog;
using RALDARENCtrls;

namespace SharcPubLib
{
	/// <summary>
	/// A block version of MultiCtrlSplitSwSlewAlgo
	/// </summary>
	[Serializable]
    [AlgFriendlyName("Multiple Ctrl Splitter Slew (Block)")]
	public class MultiCtrlSplitSwSlewAlgoBlk : MultiCtrlSplitSwSlewAlgo, IBlockAlg
	{
        /// <summary>
        /// MultiCtrlSplitSwSlewAlgoBlk
        /// </summary>
        /// <exclude/>
		public MultiCtrlSplitSwSlewAlgoBlk() : base()
		{
		}

        /// <summary>
        /// MultiCtrlSplitSwSlewAlgoBlk
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        /// <exclude/>
        public MultiCtrlSplitSwSlewAlgoBlk(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

		/// <summary>
		/// A block version of the code
		/// </summary>
        /// <exclude/>
		public override System.Collections.ArrayList Code
		{
			get
			{
				// A fresh list is built on each read, so the lines always reflect the current
				// RepCount, BlockSize, Text and Dsp.
				ArrayList codearr = new ArrayList();
				codearr.Add("ZONE ");
				codearr.Add("LCIRC 1024");
				codearr.Add("LDM 8");
				codearr.Add("data (71) = 0;");
                codearr.Add("DMOVLAY 188;");
				// The label "init" plus Text here names the same routine that the later "Text:
				// call init" line refers to, so both lines depend on Text being the same string.
				codearr.Add("data (22 + LN_M) = 0, (23 + LN_M) = "+RepCount+", (24 + LN_M) = init"+Text+
					", (25 + LN_M) = 0, (26 + LN_M) = 0., (27 + LN_M) = 0.R;");
				codearr.Add("KCIRC 22 + LN_M");
				// The blank entries are emitted as empty lines and keep the position of every
				// later line in the list fixed.
				codearr.Add("");
				codearr.Add("");
				codearr.Add("");
				codearr.Add("");
				codearr.Add("");
				codearr.Add("");
				codearr.Add("");
				codearr.Add("");
				codearr.Add("");
				codearr.Add("");
				codearr.Add("");
				codearr.Add("");
				codearr.Add("LDM 8");
				codearr.Add("");
				// Integer division halves the block size, rounding down: BlockSize 64 gives 32,
				// and BlockSize 65 also gives 32.
				codearr.Add("data (22 + LN_M) = 0, (23 + LN_M) = "+(BlockSize/2)+", (24 + LN_M) = init"+Text+"");
				codearr.Add("");
				codearr.Add("");
				codearr.Add(Text + ": call init;");
				codearr.Add("");

				// The extra load line is emitted only for targets that implement ISharc46xDSP;
				// other targets get no line here.
				if(Dsp is ISharc46xDSP)
					codearr.Add("pm(1)=dm(dm29++) (48bits);");
                codearr.Add("DISABLEKCIRC;");
				codearr.Add(Text + ": MX0 = DM(I7,M7), PX1 = PM(I6, M6), MYO = DM(I0,M0), PY1 = PM(I4, M4);");
				// For RepCount 4 this emits "L6 = -5;".
				codearr.Add("L6 = "+(-1-RepCount)+";");
				return codearr;
			}
		}

	}
}
