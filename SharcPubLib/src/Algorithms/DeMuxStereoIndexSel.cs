/*
 * Index-selected stereo demultiplexer that, like the mono version, holds no parameters or state
 * and only produces code. Its index input is forced to Int32, and two audio inputs are counted
 * once repetitions exist. With exactly two repetitions, Code declares the first output and stores
 * later outputs as left/right pairs to program and data memory. For any other count it emits a
 * compare sequence built from the first output and the pins after it.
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
	[Analog.BaseLib.Algorithm.PinsAttribute(3, 2)]
	[Analog.BaseLib.Algorithm.TreeToolBoxAtt("DeMultiplexers.Index Selectable.Stereo")]    
	[Analog.BaseLib.Algorithm.PinNameAtt(new string[] { "Index Select Input", "Input", "Input" }, new string[] { "Output", "Output", "Output", "Output" })]
    [Analog.BaseLib.Algorithm.AlgFriendlyName("Index Selectable DeMux Stereo")]
	public class DeMuxStereoIndexSel : BaseSharcAlgorithm, IDCinputDEmuxAlg, ISharcDSP, ISharc46xDSP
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

		public DeMuxStereoIndexSel() : base()
		{			
		}

		public DeMuxStereoIndexSel(SerializationInfo info, StreamingContext context) : base (info, context)
		{						
		}       

		public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
		{
			// The index select input is made first, so it is forced to Int32.
			if (PinCount == 0) data = Analog.BaseLib.Pin.BasePin.PinData.Int32;
			return base.MakePin(dir,signal,data);
		}

		public override Int64 InputPinCount 
		{
			get 
			{				
				if (RepCount == 0)
					return base.InputPinCount;
				
				// Counts the left and right audio inputs; the index input is not counted once
				// repetitions exist.
				return 2;
			}
		}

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
			// Two repetitions use the pair-store layout; any other count falls through to the
			// compare layout below.
			if (RepCount == 2)
			{
				for(int i = 0; i < PinCount; i++)
				{
					if ((Pins[i] as BasePin).Direction == BasePin.PinDirection.Output)
					{
						if (first)
						{
							code.Add("     .VAR " + (Pins[i] as BasePin).Name + ";");
							code.Add(".SECTION/DM seg_dmda;");
							code.Add("           .VAR indexer = " + ((int)(RepCount-1)).ToString() +";");
							code.Add(".ENDSEG;");
							code.Add(".SECTION/PM data5;");
							first = false;
						}
						else
						{
							// The index is advanced inside the body so one pass consumes both a
							// left and a right pin, and the loop increment then moves to the next
							// pair.
							code.Add("  PM(I1,M3) = " + (Pins[i] as BasePin).Name + ";");
							if (i + 1 < PinCount)
								code.Add("  DM(I2,M1) = " + (Pins[++i] as BasePin).Name + ";");
						}
					}
				}

				code.Add("MODIFY(M11,-" + RepCount.ToString() + ");\r\n" + Text + ":");
				code.Add("  AR = DM(I2,M1);");
				code.Add("	R14 = AR - R15;");
				code.Add("	NOP;");
				code.Add("	NOP;");
				code.Add(Text + "_2:	RTI;");
				return code;
			}

			for(int i = 0; i < PinCount; i++)
			{
				// Only the first output found is used. Advancing the index inside the body
				// declares pin i, stores pins i and i+1, and loads pin i+2 into R5 when it exists.
				if ((Pins[i] as BasePin).Direction == BasePin.PinDirection.Output && first)
				{
					code.Add(".VAR " + (Pins[i] as BasePin).Name + ";");
					code.Add("     DM(I3,M6) = " + (Pins[i++] as BasePin).Name + ";");
					code.Add("  PM(I1,M3) = " + (Pins[i++] as BasePin).Name + ";");
					if (i < PinCount)
						code.Add("  R5 = " + (Pins[i] as BasePin).Name + ";");
					code.Add("	NONE = R4 - R5;");
					code.Add("	NOP;");
					code.Add(".SECTION/DM seg_dmda;");
					// The indexer holds RepCount-1, the highest index.
					code.Add("           .VAR indexer = " + ((int)(RepCount-1)).ToString() +";");
					code.Add(".ENDSEG;");
					code.Add(".SECTION/PM seg_pmco;");
					first = false;
				}
			}

			code.Add("MODIFY(M11,-" + RepCount.ToString() + ");\r\n" + Text + ":");
			code.Add("  NONE = R15 - AR;");
			code.Add("	R14 = DM(I0,M3);");
			code.Add(Text + "_2:	RTI;");
			code.Add("     F0 = 0;");
			code.Add("	NOP;");
			// One extra NOP is appended only when Dsp implements ISharc46xDSP.
			if (Dsp is ISharc46xDSP)
				code.Add("	NOP;");

			return code;
		}

		}
	}	
}
