/*
 * One-shot block with a rising-edge input and a reset input. It reserves two 32-bit state words
 * and one parameter word. It gives fixed-point data to any pin made while PinCount is 1 or 2.
 * ReceiveData packs the first received value into a 32-bit fixed-point package and writes it to
 * the chip. Code walks the input pins in order, emitting a placeholder for each and a register
 * header with a comment block after each fixed-point input.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.Serialization;

using Analog.BaseLib;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using Analog.BaseLib.Algorithm;
using SharcPubLib;

namespace SharcPubLib
{
	[AlgFriendlyName("Oneshot Reset - Rise Edge")]
	[TreeToolBoxAtt("Logic.Toggle")]
	[PinNameAtt( new string[] { "Rising Edge Input", "Reset" },new string[]{"One Shot Flag Output"})]
    [PinsAttribute(2, 1)]
	[Serializable]
	public class OneshotRiseResetAlg : BaseSharcAlgorithm, RALDARENCtrls.IOneShotRR, ISharcDSP, ISharc46xDSP
	{
        // InitializePack replaces this package on every ReceiveData call, so only the latest value
        // is kept.
        FixInt32Package packarr;
        public override long SizeState32Mem 
		{
			get{return 2;}
		}
		public override long SizeState48Mem
		{
			get{return 0;}
		}
		public override long SizeParamMem
		{
			get{return 1;}
		}
		public override long SizeCirc32Mem
		{
			get{return 0;}
		}
		public override long SizeCirc48Mem
		{
			get{return 0;}
		}
        public OneshotRiseResetAlg()
            : base()
        {
        }

        public OneshotRiseResetAlg(System.Runtime.Serialization.SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }


		public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
		{
            // Only a call that finds PinCount equal to 1 or 2 forces Fix32; at any other count the
            // requested data type is kept.
            if (PinCount == 1 || PinCount == 2)
            {
                data = BasePin.PinData.Fix32;
            }
			return base.MakePin(dir, signal, data);
		}
        private void InitializePack(int rep)
        {
            // The package name is the block's current Text with ".dead" appended, so it tracks any
            // rename.
            packarr = new FixInt32Package(this, Dsp, Text + ".dead", 32, 0, -1, "");
        }

        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            // Any failure is rethrown as one ArgumentOutOfRangeException, whatever its cause, and
            // the original exception is lost. Causes include an empty list, a first element that
            // is not a boxed double, and an error while writing.
            try
            {
                InitializePack(repcount);
                // Only the first element is used; extra elements are ignored.
                packarr.DoubleValue = (double)rarr[0];
                packarr.mode = 1;
                packarr.address = 0;

                Dsp.Write(packarr);
            }
            catch
            {
                throw (new ArgumentOutOfRangeException("", "Error 1: Invalid input data."));
            }
        }


		public override ArrayList Code
		{
			get
			{ArrayList alst = new ArrayList();

            int i;
            {
                // Output pins contribute nothing; input pins contribute in pin order, according to
                // their data type.
                for (i = 0; i < PinCount; i++)
                {
                    if (((Pins[i]) as BasePin).Direction == BasePin.PinDirection.Input && ((Pins[i]) as BasePin).Data == BasePin.PinData.Data)
                    {
                        alst.Add("${" + (Pins[i] as BasePin).Name + ".sharc}");
                    }
                    // The header block repeats for each Fix32 input: two such inputs named A and B
                    // give nine lines each, "${A.sharc}" through the empty string and then the
                    // same for B, eighteen lines in all.
                    if (((Pins[i]) as BasePin).Direction == BasePin.PinDirection.Input && ((Pins[i]) as BasePin).Data == BasePin.PinData.Fix32)
                    {
                        alst.Add("${" + (Pins[i] as BasePin).Name + ".sharc}");

                        alst.Add("#pragma file_attribute MemoryMappedReg=sec1_reg.h,sec1_reg.asm,sec1_reg.c");
                        alst.Add("#include <def21469.h>");
                        {
                            alst.Add("/*");

                            alst.Add("* This Code portion declare the GPIO port set on the rising edge");
                            alst.Add("* as a General Purpose Output. In this program this portion is");
                            alst.Add("* added so that the output signals trigger at specified intervals");
                            alst.Add("*/");

                            alst.Add("} // Code Rate: ");
                            alst.Add("");
                        }
                    }
                }
            }
			
			
			return alst;	
			}
		}
	}
}
