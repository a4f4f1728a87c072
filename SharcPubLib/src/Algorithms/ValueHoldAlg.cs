/*
 * Hold block with a hold condition input and a signal input that outputs a held value. It reserves
 * one 32-bit state word and no parameter memory, so ReceiveData has nothing to write. Only the pin
 * made while PinCount is 0 is forced to fixed-point. Code emits a placeholder for each input pin
 * and a register header after each plain data input.
 */
using System;
using System.Collections;
using SharcPubLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;

namespace SharcPubLib
{
    [AlgFriendlyName("Value - Hold")]
    [PinsAttribute(2, 1)]
    [PinNameAtt(new string[] { "Hold Condition", "Input Signal" }, new string[] { "Held Value" })]
	[TreeToolBoxAtt("DSP Functions.Hold")]
	[Serializable]
	public class ValueHoldAlg : BaseSharcAlgorithm, RALDARENCtrls.IValueHold, ISharcDSP, ISharc46xDSP
	{
		public override long SizeState32Mem 
		{
			get{return 1;}
		}
		public override long SizeState48Mem
		{
			get{return 0;}
		}
		public override long SizeParamMem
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
        
        public ValueHoldAlg()
            : base()
        {
        }

        public ValueHoldAlg(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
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

		public override Analog.BaseLib.Pin.BasePin MakePin(Analog.BaseLib.Pin.BasePin.PinDirection dir, Analog.BaseLib.Pin.BasePin.PinSignal signal, Analog.BaseLib.Pin.BasePin.PinData data)
		{
			// Only the call that finds PinCount at 0 forces Fix32; every later pin keeps the
			// requested type.
			if (PinCount == 0)
			{
				data = BasePin.PinData.Fix32;
			}
			return base.MakePin(dir, signal, data);
		}

		// Received data is discarded, since with SizeParamMem at 0 the block has no parameter slot
		// to write.
		public override void ReceiveData(ArrayList dataarr, int repcount)
		{
		}



		public override ArrayList Code
		{
			get
			{ArrayList alst = new ArrayList();

            int i;
            {
                for (i = 0; i < PinCount; i++)
                {
                    if (((Pins[i]) as BasePin).Direction == BasePin.PinDirection.Input && ((Pins[i]) as BasePin).Data == BasePin.PinData.Fix32)
                    {
                        alst.Add("${" + (Pins[i] as BasePin).Name + ".sharc}");
                    }
                    // Each Data input appends its own copy of the header and closing line, so two
                    // Data inputs produce two copies.
                    if (((Pins[i]) as BasePin).Direction == BasePin.PinDirection.Input && ((Pins[i]) as BasePin).Data == BasePin.PinData.Data)
                    {
                        alst.Add("${" + (Pins[i] as BasePin).Name + ".sharc}");

                        alst.Add("#pragma file_attribute MemoryMappedReg=sec1_reg.h,sec1_reg.asm,sec1_reg.c");
                        alst.Add("#include <def21469.h>");
                        alst.Add("} // Code Rate: ");
                        alst.Add("");
                    }
                }
            }

		
		
			return alst;	
			}
		}
	}
}
