/*
 * Acts as a stereo demultiplexer whose per-output gains are written to the DSP and used to scale
 * frequency responses. ReserveResources and ReturnResources grow and shrink a stack of
 * per-repetition gain records. ReceiveData fills those records from the incoming values, writes
 * them to the processor as float packages and then recomputes the responses. CalculateTF sends the
 * left input to every even output pin and the right input to every odd one, each scaled by its
 * repetition's gain. Code emits per-pair variable declarations followed by the switch routine.
 */
using System;
using System.Diagnostics;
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
	[Analog.BaseLib.Algorithm.TreeToolBoxAtt("Demultiplexers.Switch.Clickless SW Slew.2 Ch")]
    [Analog.BaseLib.Algorithm.PinsAttribute(2, 2)]
    [Analog.BaseLib.Algorithm.AlgFriendlyName("2xN Stereo DeMux Switch (SW Slew)")]
    [Analog.BaseLib.Algorithm.PinNameAtt(new string[] { "Input", "Input" }, new string[] { "Output", "Output", "Output", "Output" })]
	public class DeMuxStereoSlewSwitch : BaseSharcAlgorithm, ISDeMux, ISharcDSP, ISharc46xDSP
	{
		FloatPackage[] packarr;
		// Holds one AlgDataStructure per reserved repetition. Both constructors create it empty,
		// so after deserialization ReserveResources must add records again before ReceiveData or
		// CalculateTF index them.
		ArrayList gendataarr;
		ComplexArr data, result, state;		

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
			// One gain word per repetition, matching the one package written per value in
			// ReceiveData.
			get { return RepCount; }
		}

		public override long SizeCirc32Mem 
		{
			get { return RepCount+1; }
		}
 
		public override long SizeCirc48Mem      
		{
			get { return 0; }
		}

		#region SlewStepFactor
		double SlewStepFactor 
		{
			get {return 12;}            
		}
		#endregion

		// Each call pushes one gain record and ReturnResources pops the most recent one, so calls
		// must pair up in stack order.
		public override bool ReserveResources(int b)
		{
			AlgDataStructure ads = new AlgDataStructure();
			gendataarr.Add(ads);          
			return true;
		}		

		public override void ReturnResources()
		{
			gendataarr.RemoveAt(gendataarr.Count-1);
		}

		#region Constructors
		public DeMuxStereoSlewSwitch() : base()
		{
			gendataarr = new ArrayList();
		}
      
        public DeMuxStereoSlewSwitch(SerializationInfo info, StreamingContext context) : base (info, context)
		{
			gendataarr = new ArrayList();
		}      	
		#endregion

		private void InitializePack(int rep)
		{		
			packarr = new FloatPackage[rep];		
			for(int i = 0; i < rep; i++)
			{								
				packarr[i]	= new FloatPackage(this, Dsp, "", -1, "_" + i.ToString( ));					
			}
		}

		public override void ReceiveData(ArrayList dataarr, int repcount)
		{
			if (!ShowMessage (dataarr, repcount)) 
				return; 			
			try {
				// Each element of dataarr must be a boxed double and needs a matching record in
				// gendataarr, so the number of values may not exceed the number of reserved
				// repetitions.
				InitializePack(dataarr.Count);				
				for(int i = 0; i < dataarr.Count; i++)
				{
					AlgDataStructure algds = gendataarr[i] as AlgDataStructure;                                       
					algds.scale =(double) dataarr[i];
					packarr[i].DoubleValue = algds.scale;
					packarr[i].mode = 1;
					packarr[i].parameterName = Text + "_" + i.ToString();
					// Package addresses run from 0 upward in repetition order; for example, three
					// values give addresses 0, 1 and 2.
					packarr[i].address = (uint)i;					
				}
				Dsp.Write(packarr);
				CalculateTF();
			} catch  { throw; };
		}

		public override void CalculateTF()
		{			
			if (!ShowMessage ()) return;

			result = null;			
			// Pins 0 and 1 are the left and right inputs, and the outputs follow as left/right
			// pairs. With RepCount 2, the left response reaches pins 2 and 4 and the right reaches
			// pins 3 and 5.
			if (((BasePin)Pins[0]).TFarr != null)
			{
				data = new ComplexArr(((BasePin)Pins[0]).TFarr.WArr);
				data += ((BasePin) Pins[0]).TFarr;						        								
				for (int i = 0; i < RepCount; i++)
				{
					AlgDataStructure ads = gendataarr[i] as AlgDataStructure;
					result = new ComplexArr(data.WArr);
					state = new ComplexArr(data.WArr,0);		            
					// A fresh result array is built on each pass, so no two output pins share one
					// response object.
					result += state * ads.scale * data;	
					((BasePin)Pins[2*i+2]).TFarr = result;
					((BasePin)Pins[2*i+2]).SendToOpposedPin();										
				}
			}
			// The right input is handled on its own, so the left outputs still update when the
			// right input has no response.
			if (((BasePin)Pins[1]).TFarr != null)
			{
				data = new ComplexArr(((BasePin)Pins[1]).TFarr.WArr);
				data += ((BasePin) Pins[1]).TFarr;						        								
				for (int i = 0; i < RepCount; i++)
				{
					AlgDataStructure ads = gendataarr[i] as AlgDataStructure;
					result = new ComplexArr(data.WArr);
					state = new ComplexArr(data.WArr,0);		            
					result += state * ads.scale * data;	
					((BasePin)Pins[2*i+3]).TFarr = result;
					((BasePin)Pins[2*i+3]).SendToOpposedPin();										
				}
			}

		}
		
		private class AlgDataStructure
		{
			public double scale;            
		}
			
		public override ArrayList Code
		{
			get
			{														
				if (!ShowMessage()) return null;
				
				ArrayList code = new ArrayList( );				
				// With the fixed step factor of 12 this is 2^-12, i.e. 0.000244140625, written as
				// each pair's coefficient.
				double scale = Math.Pow(2,-SlewStepFactor);				
				// Stepping by two visits the first pin of each left/right pair, and only output
				// pairs receive declarations.
				for(int i = 0; i < PinCount; i+=2)
				{
					if ((Pins[i]   as BasePin).Direction == BasePin.PinDirection.Output)
					{
						code.Add(".VAR " + (base.Pins[i] as BasePin).Name +";");
						code.Add(".VAR " + (base.Pins[i+1]   as BasePin).Name +";");
						code.Add(".VAR/DM/CIRC coeff = " + scale.ToString(System.Globalization.CultureInfo.InvariantCulture) +";");
						code.Add(".VAR/CIRC hold_slew = 0;");
					} 				
				}
							
				// The embedded line break puts the label on its own line after the pointer
				// adjustment by the repetition count.
				code.Add("MODIFY(M11,-" + RepCount.ToString() + ");\r\n" + Text + ":");
				code.Add("	SSTORE(I11,M11);");
				code.Add("	F15 = DM(I8,M12);");
				code.Add("	F12 = PM(I8,M10);");
				code.Add("	F12 = F12 - F15;");
				code.Add("	AR  = PASS F12 , DM(I8,M8);");
				code.Add("	DIS M_MODE;");
				// This label marks the end of the block's routine.
				code.Add(Text + "_FE:");
			return code;
			}
		}
	}	
}
