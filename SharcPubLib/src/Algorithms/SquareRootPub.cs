/*
 * Three block-processing algorithm classes each extend an existing algorithm and add the IBlockAlg
 * marker. Their Code getters build an ordered ArrayList of directive strings. Lines are added when
 * Dsp is an ISharc46xDSP. Jump-table and label names are built from Text, so each block instance
 * gets distinct names. RMSMaxAlgBlk also changes its state memory size, pin creation and input pin
 * count, and emits one group of lines per input wave pin.
 */
using System;
using System.Collections;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;



namespace SharcPubLib
{
    /// <summary>
    /// Only Code is overridden here; both constructors pass straight to SquareRootInvAlg, so all
    /// other behaviour and serialized state come from the base class.
    /// </summary>
    [Serializable]
    [AlgFriendlyName("Square Root Inverse (Block)")]
    public class SquareRootInvAlgBlk : SquareRootInvAlg, IBlockAlg
    {
          public SquareRootInvAlgBlk() : base() { }

          /// <summary>
          /// The formatter uses this constructor when it deserializes an instance; the base class
          /// restores the fields.
          /// </summary>
          public SquareRootInvAlgBlk(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public override ArrayList Code
      {
          get
          {
              ArrayList x=new ArrayList();
              
              x.Add("maxblk 4012;");
              x.Add("maxname 4092;");
              x.Add("mincount 4188;");
              x.Add("a0data 4342;");
              x.Add("a0data 4422;");
              x.Add("a1data 4518;");
              x.Add("a1data 4280;");
              x.Add("auxdata 5268;");

              // The same ISharc46xDSP test appears again at the end of the list, so lines at both
              // ends of the list change together when the DSP type changes.
              if (Dsp is ISharc46xDSP)
              {
                  x.Add("auxdata 5268;");
              }
              
              x.Add("b0data 1246;");
              x.Add("b0data 1268;");
              x.Add("b0data 1290;");
              
              // The count uses integer division, so a BlockSize of 64 gives "jumptable 32" and a
              // BlockSize of 65 also gives 32.
              x.Add("jumptable " + (BlockSize / 2) + ", JUMPTABLE" + Text + ";");
              
              x.Add("databank 5636;");
              x.Add("global 1384;");
              x.Add("global 1716;");

              x.Add("global 1750;");
              x.Add("code 1782;");
              x.Add("extern 1816;");
              x.Add("extern 1878;");

              x.Add("global 1750;");
              x.Add("code 1782;");
              x.Add("extern 1816;");
              x.Add("extern 1878;");

              x.Add("global 1750;");
              x.Add("code 1782;");
              x.Add("extern 1816;");
              x.Add("extern 1878;");


              // This label is built from Text, so two blocks on one diagram emit different names.
              x.Add(Text + "Finish;");
              x.Add("databank 5206;");
              x.Add("auxdata 5268;");
              if (Dsp is ISharc46xDSP)
              {
                x.Add("auxdata 5268;");
              }


              return x;
          }
      }
    }

    [Serializable]
    [AlgFriendlyName("Square Root (Block)")]
    public class SqRootAlgBlk : SqRoot, IBlockAlg
    {
          public SqRootAlgBlk() : base() { }

          public SqRootAlgBlk(SerializationInfo info, StreamingContext context)
          : base(info, context) { }


        public override ArrayList Code
      {
          get
          {
              ArrayList x=new ArrayList();
              x.Add("maxblk 4012;");
              x.Add("maxname 4092;");
              x.Add("mincount 4188;");
              x.Add("a0data 4342;");
              x.Add("a0data 4422;");
              x.Add("a1data 4518;");
              x.Add("a1data 4280;");
              x.Add("auxdata 5268;");
              
              if (Dsp is ISharc46xDSP)
              {
                  x.Add("auxdata 5268;");
              }
              
              x.Add("b0data 1246;");
              x.Add("b0data 1268;");
              x.Add("b0data 1290;");
              
              x.Add("jumptable " + (BlockSize / 2) + ", JUMPTABLE" + Text + ";");
              
              x.Add("databank 5636;");
              x.Add("global 1384;");
              x.Add("global 1716;");

              x.Add("global 1750;");
              x.Add("code 1782;");
              x.Add("extern 1816;");
              x.Add("extern 1878;");

              x.Add("global 1750;");
              x.Add("code 1782;");
              x.Add("extern 1816;");
              x.Add("extern 1878;");

              x.Add("global 1750;");
              x.Add("code 1782;");
              x.Add("extern 1816;");
              x.Add("extern 1878;");


              // This extra databank line, placed before the Finish label, is where this list
              // differs from the inverse variant's list.
              x.Add("databank 4856;");
              x.Add(Text + "Finish;");
              x.Add("databank 5206;");
              x.Add("auxdata 5268;");
              if (Dsp is ISharc46xDSP)
              {
                x.Add("auxdata 5268;");
              }
              

              return x;
          }
      }
    }


	
    #region RMSMax

    [Serializable]
	[AlgFriendlyName("RMS Max and hold With Reset (Block)")]
	public class RMSMaxAlgBlk : RMSMaximumAlg, IBlockAlg
	{
		/// <summary>
		/// State memory is two words per repetition plus one; for example, a RepCount of 3 reserves
		/// 7. This matches the RepCount * 2 sizes that Code emits.
		/// </summary>
		public override long SizeState32Mem
		{
			get
			{
				return (this.RepCount * 2 + 1);
			}
		}
        public RMSMaxAlgBlk() : base() { }
        public RMSMaxAlgBlk(SerializationInfo info, StreamingContext context)
            : base(info, context) { }

		public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
		{
			// The first pin created is always given State data, whatever the caller asked for.
			// Because Code only handles input Wave pins, pin 0 never produces a code group.
			if ((base.PinCount == 0))
			{
				data = BasePin.PinData.State;
			}
			return base.MakePin(dir, signal, data);
		}

		public override long InputPinCount
		{
			get
			{
				// A RepCount of zero keeps the base class's input count; any other value fixes the
				// block at a single input.
				if ((this.RepCount == 0))
				{
					return base.InputPinCount;
				}
				return 1;
			}
		}

		public override ArrayList Code
		{
			get
			{
                ArrayList gen = new ArrayList();
               
				// One group of lines is emitted for each input pin that carries Wave data. The pin
				// index i goes into every label, which keeps the labels unique between groups; for
				// pin 2, the labels end in "num2", "flag_num2" and so on.
				for (int i = 0; (i < base.PinCount); i++)
				{
					if (((((this.Pins[i] as BasePin).Direction == BasePin.PinDirection.Input) 
                        && ((this.Pins[i] as BasePin).Data == BasePin.PinData.Wave))))
					{
						gen.Add("maxblk 4012;");
                        gen.Add("maxname 4092;");
                        gen.Add("mincount 4188;");
                        gen.Add("dmsegment 5404;");
						gen.Add("global initflagnum" + i + ";");
						gen.Add("incompatible globalinitflag;");
						gen.Add("a0data 4342;");
						// This line uses i + 1, so for pin 2 it names initflagnum3 while the
						// earlier line named initflagnum2.
						gen.Add("global initflagnum" + (i + 1) + ";");
						gen.Add("a1data 4518;");
                        gen.Add("databank 1794;"); 
				        // The same size is written as a positive and then a negated value; a
				        // RepCount of 3 gives 6 and then -6.
				        gen.Add("data trainingflag_num[" + (this.RepCount * 2) + ";");
						gen.Add("data trainingflag_num[" + -(this.RepCount * 2) + ";");
                        gen.Add("local 2102;");
                        gen.Add("local 9128;");
                        gen.Add("local 9254;");
						// With a BlockSize of 64, this jump table counts 63, and the code line
						// below emits -64.
						gen.Add("jumptable " + (this.BlockSize - 1) + ", JUMPTABLE" + Text + "num" + i + ";");
						gen.Add("local 9462;");
						gen.Add("local 9614;");
						gen.Add(Text + "num" + i + ";");
						gen.Add("data 9890;");
						gen.Add("data 9922;");
						gen.Add("data 10012;");
						gen.Add("code " + (-(1 * this.BlockSize)) + ";");
						gen.Add("a1data 4280;");
						gen.Add("auxdata 5268;");
						if (Dsp is ISharc46xDSP)
						{
							gen.Add("auxdata 5268;");
						}
						gen.Add("code 10096;");
						gen.Add("code 10118;");
						gen.Add("code 10142;");

						// Integer division again: a BlockSize of 64 gives 32.
						gen.Add("jumptable " + (this.BlockSize / 2) + ", JUMPTABLE" + Text + "flag_num" + i + ";");
						gen.Add("code 10240;");
						gen.Add("code 10332;");
						gen.Add("code 10362;");
						gen.Add("code 10394;");
						gen.Add("code 10438;");
						gen.Add("code 2938;");

						// The table size follows logcoeffs.Length. The matching negative line
						// below uses Length + 1, so 8 coefficients give 8 here and -9 there.
						gen.Add("code " + logcoeffs.Length + ", JUMPTABLE" + Text + "cfg_num" + i + ";");
						gen.Add("btitestifZ;");
						gen.Add(Text + "cfg_num" + i + ";");
						gen.Add("code 1;");
						gen.Add("code 10712;");
						gen.Add("code " + (-1 * (logcoeffs.Length + 1)) + ";");
						gen.Add("code 3256;");
						gen.Add(Text + "flag_num" + i + ";");
						gen.Add("databank 5206;");
						gen.Add("code 10884;");
						gen.Add("code " + (-(1 * this.BlockSize)) + ";");
						gen.Add("code 10940;");

						// This table counts the full BlockSize, where the earlier tables used
						// BlockSize - 1 and BlockSize / 2.
						gen.Add("jumptable " + this.BlockSize + ", JUMPTABLE" + Text + "trainingflag_num" + i + ";");
						gen.Add("code 11060;");
						gen.Add("code 11150;");
						gen.Add("code 3398;");
						gen.Add("code 3794;");
						gen.Add("code 3824;");
						gen.Add("code 3856;");
						gen.Add("code 11270;");
						gen.Add(Text + "trainingflag_num" + i + ";");
						gen.Add("code 11400;");
					}
				}
				
				// These two lines come after the loop and are added exactly once. If no pin is an
				// input Wave pin, the list holds only these two lines.
				gen.Add("code 11482;");
				gen.Add("code " + (logcoeffs.Length + 1) + ";");
				return gen;
			}
		}
	}
	#endregion
    
}
