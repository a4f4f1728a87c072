/*
 * Index-selected mono demultiplexer that has no parameters or state memory and only emits code.
 * The first pin made is forced to 32-bit integer data for the index. Code declares the first
 * output and an indexer variable, adds one program-memory store per further output, then appends
 * the dispatch routine.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;

using RALDARENCtrls;

using Analog.ComplexN;
using Analog.BaseLib;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;

namespace SharcPubLib
{
	[Serializable]
	[Analog.BaseLib.Algorithm.TreeToolBoxAtt("DeMultiplexers.Index Selectable.Mono")]    
    [Analog.BaseLib.Algorithm.PinsAttribute(2, 1)]
    [Analog.BaseLib.Algorithm.AlgFriendlyName("Index Selectable DeMux Mono")]
    [Analog.BaseLib.Algorithm.PinNameAtt(new string[] { "Index Select Input", "Input" }, new string[] { "Output", "Output" })]
	public class DeMuxMonoIndexSel : BaseSharcAlgorithm, IDCinputDEmuxAlg, ISharcDSP, ISharc46xDSP
	{                    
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

		public override bool ReserveResources(int b)
		{				
			return true;
		}

		public override void ReturnResources()
		{
		}

		public DeMuxMonoIndexSel() : base()
		{			
		}

		public DeMuxMonoIndexSel(SerializationInfo info, StreamingContext context) : base (info, context)
		{						
		}       

		// The first pin created is the index select input, so it is always made as Int32 whatever
		// type is requested.
		public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
		{
			if (PinCount == 0) data = Analog.BaseLib.Pin.BasePin.PinData.Int32;
			return base.MakePin(dir,signal,data);
		}

		public override Int64 InputPinCount 
		{
			get 
			{				
				// Before any repetitions exist the base count applies; afterwards only the single
				// audio input is counted.
				if (RepCount == 0)
					return base.InputPinCount;
				
				return 1;
			}
		}

		// Left empty because the block writes no parameters, matching its zero memory sizes.
		public override void ReceiveData(ArrayList dataarr, int repcount)
		{
		}
         
		public override ArrayList Code
		{
			get
			{				
				if (!ShowMessage()) return null;

				ArrayList code  = new ArrayList( );				
				bool first = true;
				for(int i = 0; i < PinCount; i++)
				{
					if ((Pins[i]   as BasePin).Direction == BasePin.PinDirection.Output)
					{
						if (first)
						{
							code.Add(".VAR " + (Pins[i]   as BasePin).Name + ";");
							code.Add(".SECTION/DM seg_dmda;");
							// Holds the highest selectable index; for example, RepCount 3 gives
							// indexer = 2.
							code.Add("           .VAR indexer = " + ((int)(RepCount-1)).ToString() +";");
							code.Add(".ENDSEG;");
							code.Add(".SECTION/PM seg_pmco;");
							first = false;
						}
						else
						{
							// Outputs after the first are written through the PM pointer in pin
							// order.
							code.Add("  PM(I1,M3) = " + (Pins[i]   as BasePin).Name + ";");
						}
					}					
				}

				// The embedded line break places the block's label on its own line after the
				// pointer adjustment by the repetition count.
				code.Add("MODIFY(M11,-" + RepCount.ToString() + ");\r\n" + Text + ":");
				code.Add("  AR = DM(I2,M1);");
				code.Add("	NOP;");
				code.Add(Text + "_2:	RTI;");
            return code;
            }
		}
	}
}
