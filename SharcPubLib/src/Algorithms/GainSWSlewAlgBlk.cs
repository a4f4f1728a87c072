/*
 * Produces the assembly listing for the block form of the clickless software-slewed gain; every
 * other behaviour comes from GainSWSlewAlg. The Code getter builds the listing one line at a time
 * in an ArrayList. It weaves in the instance's Text as a label and symbol prefix, and RepCount and
 * BlockSize as literal numbers. Register setup lines keep their %d-style placeholders untouched,
 * and a STUB instance yields null instead of any code.
 */
using System;
using System.Collections;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;

namespace SharcPubLib
{
	/// <summary>
	/// Summary description for GainSWSlewAlgBlk.
	/// </summary>
	[Serializable]
    [AlgFriendlyName("Volume (Clickless SW Slew - Block)")]
    [TreeToolBoxAtt("Adjustable Gain.Shared Slider.Clickless SW Slew (RC)")]
    public class GainSWSlewAlgBlk : GainSWSlewAlg, IBlockAlg
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public GainSWSlewAlgBlk()
            : base()
        { }

        /// <summary>
        /// Deserialization Constructor, defined explicitly because it inherits from ISerializable.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public GainSWSlewAlgBlk(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        { }

		/// <summary>
		/// The order of the Add calls is the order of the emitted listing, so moving a line moves
		/// it in the generated code.
		/// </summary>
		public override ArrayList Code
		{
			get
			{
				// A stub instance generates no code at all, and none of the lines below are built.
				if (STUB)
					return null;
                
                ArrayList arrSigma = new ArrayList();                
                arrSigma.Add(_ASM);
                arrSigma.Add("");
                arrSigma.Add(".PM;");
                arrSigma.Add("");
                arrSigma.Add("  I6=%d(M6%%d);");
                arrSigma.Add("  L6=%d(LM6%%d);");
                arrSigma.Add("  I7=%d(M7%%d);");
                arrSigma.Add("  L7=%d(LM7%%d);");
                arrSigma.Add("  I12=%d(M12%%d);");
                arrSigma.Add("  L12=0;");  // gain is linear
                arrSigma.Add("  I13=%d(M13%%d);");
                arrSigma.Add("  L13=0;");   // gain is linear
                arrSigma.Add("  I14=%d(M14%%d);");
                // This extra line is emitted only when the target Dsp implements ISharc46xDSP.
                if(Dsp is ISharc46xDSP)
                    arrSigma.Add("  b12=b12|b(BR);"); 

                // RepCount is written as a literal offset; for example, RepCount 3 with Text "Vol"
                // gives "pm(i3,3) = Vol;".
                arrSigma.Add("    pm(i3," + RepCount.ToString() + ") = " + Text + ";");
                arrSigma.Add("  dm(m12,i6) = r4;	// target gain");
                arrSigma.Add("");
                arrSigma.Add("  r4=0x39d146b6;");
                arrSigma.Add("  dm(m14,i6) = r4;");
                arrSigma.Add("");
                arrSigma.Add("  dm(m15,i6) = r4;");
                // BlockSize/2 is integer division, so BlockSize 64 gives 32 and an odd 65 also
                // gives 32.
                arrSigma.Add("    pm(i3," + (this.BlockSize/2).ToString() + ") = " + Text + "_Buffer;");
                arrSigma.Add("  r4=0x3f75db14;	// coefficient for a factor of exp(-1/3277) (99.997 percent of previous output)");
                arrSigma.Add("  dm(m7,i6) = r4;");
                // Labels are prefixed with Text, so two instances get distinct labels only if
                // their Text differs.
                arrSigma.Add(Text + "_Back_To_1:");
                arrSigma.Add(Text + "_Toggle:");
                arrSigma.Add("    m12=0;");
                // The shift amount is -2*RepCount; RepCount 3 emits "LSHIFT -6 BY 3".
                arrSigma.Add("  r4 = LSHIFT " + (-2 * RepCount).ToString() + " BY 3;");
                if(Dsp is ISharc46xDSP)
                    arrSigma.Add("  b12=b12|b(BR);"); 

                arrSigma.Add(".ENDMOD;");

                return arrSigma;
            }
        }
    }
}
