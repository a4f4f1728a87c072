/*
 * Zero comparator with one condition input and one flag output; it declares one parameter word and
 * no state or circular memory. ReceiveData packs the first received value into a 32-bit
 * fixed-point package and writes it only when repcount is 0. Code emits a placeholder for each
 * input pin, a test register header after the first input, a different header after each later
 * input, and one closing line at the end.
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
	[AlgFriendlyName("Zero Comparator")]
    [PinsAttribute(1, 1)]
    [PinNameAtt(new string[] { "Condition Input" }, new string[] { "Flag Output" })]
    [TreeToolBoxAtt("Logic.Invert")]
	public class ZeroCompAlg : BaseSharcAlgorithm, RALDARENCtrls.IZeroComparator, ISharcDSP, ISharc46xDSP
	{
        FixInt32Package packarr;
        public override long SizeState32Mem
		{
			get{return 0;}
		}
		public override long SizeState48Mem
		{
			get{return 0;}
		}
		public override long SizeCirc32Mem
		{
			get{return 0;}
		}
		public override long SizeCirc48Mem
		{
			get{return 0;}
		}
		public override long SizeParamMem
		{
			get{return 1;}
		}

        public ZeroCompAlg()
            : base()
        {
        }

        public ZeroCompAlg(System.Runtime.Serialization.SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }


        // Always reports success without reserving anything, so ReturnResources has nothing to
        // release.
        public override bool ReserveResources(int b)
        {
            return true;
        }

        public override void ReturnResources()
        {
        }
		
        
        

        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            try
            {
                // The package is built and filled on every call, so a bad first element raises the
                // error even when repcount is nonzero and nothing would be written.
                packarr = new FixInt32Package(this, Dsp, Text + ".TestVar", 32, 0, -1, "");

                packarr.DoubleValue = (double)rarr[0];
                packarr.mode = 1;
                packarr.address = 0;
                // For any other repcount the package is prepared and then discarded without
                // reaching the chip.
                if (repcount == 0)
                {
                    Dsp.Write(packarr);
                }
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

           // The first input pin gets the test header; output pins are skipped without clearing
           // the flag.
           bool once = true;
            int i;
            for (i = 0; i < PinCount; i++)
            {
                if (((Pins[i]) as BasePin).Direction == BasePin.PinDirection.Input)
                {
                    alst.Add("${" + (Pins[i] as BasePin).Name + ".sharc}");

                    if (once == true)
                    {
                        alst.Add("/* Test */");
                        alst.Add("#pragma file_attribute MemoryMappedReg=sec1_regTest.h,sec1_regTest.asm,sec1_regTest.c");
                        alst.Add("#include <def21469.h>");
                        once = false;
                    }
                    else
                    {
                        alst.Add("#pragma file_attribute MemoryMappedReg=sec1_reg.h,sec1_reg.asm,sec1_reg.c");
                        alst.Add("/* Out */");
                        alst.Add("#include <def21469.h>");
                    }
                    continue;
                }
                
            }
            alst.Add("} // Code Rate: ");
			
	
			return alst;	
			}
		}
	}
}
