/*
 * Takes the external volume control algorithm and overrides only its assembly output; construction
 * and serialization pass straight to the base class. The emitted text reads a pointer through the
 * _shift location. It then runs a RepCount outer loop around a BlockSize/2 inner loop. Extra NOP
 * lines are added for 46x-type DSPs.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.Serialization;
using Northwoods.Go;
using Analog.BaseLib.IC;
using Analog.ComplexN;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using SharcPubLib;
using Analog;


namespace SharcPubLib
{
    // Gain Alg specially modified for algorithms residing behind a BLOCK Algorithm- 
    // Use this in conjunction with the BLOCK Algorithm only to access external volume control (Volume_Mod)

    [Serializable]
    [AlgFriendlyName("Ext Vol Control (Block)")]
      public  class ExtVolCtrlAlgBlk : ExtVolCtrlAlg, IBlockAlg
    {
        #region ISerialized Members

          [obfu(obfuscation.Feature.obfid,
obfuscation.Feature.noInlining)]
          public ExtVolCtrlAlgBlk()
            : base()
        {
           

        }

          /// <summary>
          /// The class adds no fields, so deserialization restores only what the base class saved.
          /// </summary>
          [obfu(obfuscation.Feature.obfid,
obfuscation.Feature.noInlining)]
          public ExtVolCtrlAlgBlk(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }
       #endregion
     

          [obfu(obfuscation.Feature.erdw, obfuscation.Feature.rename,
obfuscation.Feature.noInlining)]
        public override ArrayList Code
        {

            get
            {
                ArrayList codestrings = new ArrayList();
                 codestrings.Add(".EXTERNAL_MODIFY _shift;");
                 codestrings.Add("I0=I0+M2;");
                 codestrings.Add("M14=1;");
                 codestrings.Add("L14=0;");
                 codestrings.Add(".VAR  _LocInDataBuf;");
                 codestrings.Add(".VAR  _LocOutDataBuf;");
                 codestrings.Add(".VAR  _count;");
                 codestrings.Add("i0=_shift+0;");
                 codestrings.Add("i4=DM(I0,M6);");
                 codestrings.Add("i2=dm(_LocInDataBuf+0);");
                 codestrings.Add("SE=DM(_count+0);");
                 // This count comes from the value stored at _count when the code runs, plus one,
                 // rather than from a number fixed when the text is generated.
                 codestrings.Add("CNTR=SE+1;");
                 codestrings.Add("i0=_LocOutDataBuf+0;");
                 codestrings.Add("dm(i0,m6)=i2;");
                 codestrings.Add("F0=DM(I4,M6);");
                 codestrings.Add("M5=1;");
                  // 46x-type DSPs get an extra NOP here and another before the closing line.
                  if (this.Dsp is ISharc46xDSP)
                {
                    codestrings.Add("NOP;");
                }

                // The outer loop runs RepCount times, and its labels are formed from Text plus a
                // suffix.
                codestrings.Add("CNTR=" + this.RepCount + "; DO " + this.Text + "_REPLOOP UNTIL CE;");
                codestrings.Add("R0=DM(I2,M1);");
                codestrings.Add("I0=I0+M2;");
                codestrings.Add("M14=1;");
                codestrings.Add("L14=0;");
                codestrings.Add("M6=1;");
                codestrings.Add("M14=1;");
                codestrings.Add("L5=0;");
                // The inner count uses integer division, so BlockSize 64 gives 32 and BlockSize 63
                // gives 31.
                codestrings.Add("CNTR=" + this.BlockSize / 2 + "; DO " + this.Text + "_LOOP UNTIL CE;");
                codestrings.Add("SR0=LSHIFT R2 BY 1;");
                codestrings.Add("SR1=LSHIFT R2 BY 6;");
                // In this text the COPYPINS labels enclose no instructions.
                codestrings.Add(this.Text + "_COPYPINS:");
                codestrings.Add(this.Text + "_COPYPINS_END:");
                codestrings.Add("MODIFY(I12,M12);");
                // Rewinds I14 by the pin count; two pins give MODIFY(I14,-2).
                codestrings.Add("MODIFY(I14," + (-1 * this.PinCount) + ");");
                 if (this.Dsp is ISharc46xDSP)
                {
                    codestrings.Add("NOP;");
                }
                codestrings.Add(";;");
                return codestrings;
            }
        }


       
    }
}
