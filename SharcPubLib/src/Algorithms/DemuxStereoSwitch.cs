/*
 * Demultiplexer Switch
 */
using System;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using Analog.BaseLib;
using System.Collections;
using Microsoft.Win32;
using RALDARENCtrls;
using Analog.ComplexN;
using Analog.BaseLib.Algorithm;

namespace SharcPubLib
{
	/// <summary>
	/// Summary description for DeMuxStereoSwitch.
	/// </summary>
	/// 
	[Serializable()]
	[AlgFriendlyName("2xN Stereo DeMux Switch")]
	[PinNameAtt(new string[]{"Input","Input"},
		 new string[]{"Output","Output","Output","Output"})]
	[PinsAttribute(2,2)]
	[TreeToolBoxAtt("Demultiplexers.Switch.No Slew (Standard).2 Ch")]
	public class DeMuxStereoSwitch: BaseSharcAlgorithm, ISDeMux, ISharcDSP, ISharc46xDSP  
	{
		// Rebuilt on every ReceiveData call, this package carries one value to the processor: the
		// index of the output that is switched on.
		FixInt32Package  pack;

		// Holds one output's scale, meaning the value last received for that repetition;
		// CalculateTF multiplies both channels' responses by it.
		private class AlgDataStructure
		{
			public double scale;

		}
														
		// Has one AlgDataStructure per repetition, indexed 0..RepCount-1; ReserveResources appends
		// and ReturnResources removes from the end.
		ArrayList gendataarr;

		/// <summary>
		/// Constructor 
		/// </summary>
		public DeMuxStereoSwitch()
		{
			gendataarr  = new ArrayList();
			
		}


		//Sharc 26xx Format
		public override long SizeState32Mem
		{
			get{return 0;}
		}
		
		public override long SizeState48Mem
		{
			get{return 0;}
		}
		
		public override long SizeParamMem
		{
			// One parameter word, the selected channel index, however many outputs exist.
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



		/// <summary>
		/// Reserves Resources for the algorithm.
		/// </summary>
		/// <returns> Returns a bool false if resource Reservation Failed </returns>
		public override bool ReserveResources(int nRep)
		{
			AlgDataStructure algdata = new AlgDataStructure();

			// Each reservation adds exactly one entry, so the list's count follows the number of
			// reservations that ReceiveData and CalculateTF index into.
			gendataarr.Add(algdata);
			return true;
		}

		/// <summary>
		/// Frees reserved resources
		/// </summary>
		public override void ReturnResources()
		{
			// Removes the newest entry; on an empty list RemoveAt(-1) throws
			// ArgumentOutOfRangeException.
			gendataarr.RemoveAt (gendataarr.Count - 1);
		}

		/// <summary>
		/// Constructor with serialization info
		/// </summary>
		public DeMuxStereoSwitch(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
			// After deserialization the list starts empty, so ReceiveData's lookups fail (and are
			// passed on to the caller) until resources are reserved again.
			gendataarr = new ArrayList();
		}


		void InitializePack(int rep)
		{
			pack = new FixInt32Package(this,Dsp,"",32,0,-1,"_Ch");

		}
		public override void ReceiveData( ArrayList dataarr, int repcount)
		{
			try
			{
				InitializePack(dataarr.Count);
				AlgDataStructure algdata;
				// Each dataarr entry is one output's scale; the index of a nonzero entry becomes
				// the sent value, e.g. {0,1,0} sends 1.0. If several are nonzero the last wins,
				// and if all are zero the package keeps its constructor values.
				for (int i=0; i<dataarr.Count; i++)
				{
					algdata = (AlgDataStructure ) gendataarr[i];
                    algdata.scale = (double)dataarr[i];
				
					if ((double)dataarr[i] != 0)
					{
					
						pack.DoubleValue = (double)i;
                        pack.mode = 1;
                        pack.parameterName = Text + "_Ch";
                        pack.address = 0;
					}
						
				}
				// One write after the loop, then responses are recomputed with the new scales; any
				// exception is passed on to the caller.
				Dsp.Write(pack);
				CalculateTF();
			}
			catch{ throw; };
		}

									
		ComplexArr  data;
		ComplexArr result;
		ComplexArr state;
		public override void CalculateTF()
		{
			result = null;
			// Input pins are 0 (left) and 1 (right); repetition i drives output pins 2i+2 and
			// 2i+3, so i=1 uses pins 4 and 5.
			if (((BasePin)Pins[0]).TFarr != null)
			{
				data = new ComplexArr(((BasePin)Pins[0]).TFarr.WArr);
				data += (((BasePin)Pins[0]).TFarr);
				AlgDataStructure algdata;
				for (int i = 0; i < RepCount; i++)
				{
					algdata = (AlgDataStructure ) gendataarr[i];
					result = new ComplexArr(data.WArr);

					state = new ComplexArr(data.WArr , 0);
                    // The output's response is built from the input response and this repetition's
                    // scale, then pushed to the connected pin.
                    result += state * algdata.scale * (data);

					((BasePin)Pins[2*i+2]).TFarr = result;
					((BasePin)Pins[2*i+2]).SendToOpposedPin();
				}
			}
	

			if (((BasePin)Pins[1]).TFarr != null)
			{
				data = new ComplexArr(((BasePin)Pins[1]).TFarr.WArr);
				data += (((BasePin)Pins[1]).TFarr);

				AlgDataStructure algdata;
				for (int i = 0; i < RepCount; i++)
				{
					algdata = (AlgDataStructure ) gendataarr[i];
					result = new ComplexArr(data.WArr);

					state = new ComplexArr(data.WArr , 0);
                    result += state * algdata.scale * (data);
			
					((BasePin)Pins[2*i+3]).TFarr = result;
					((BasePin)Pins[2*i+3]).SendToOpposedPin();
				}
			}
		}


		public override ArrayList Code
		{
			get
			{
			
				ArrayList comp = new ArrayList();
				// An input pin's block also consumes the next pin through p++, so the left/right
				// input pair emits a single block.
				for (int p = 0 ; p < PinCount; p ++)
				{
					if (((BasePin )Pins[p]).Direction == BasePin.PinDirection.Input)
					{
						comp.Add ("   PMUX0 = PMUX"+((BasePin)Pins[p++]).Name+";\n");
						comp.Add ("   MMUX0 = MMUX"+((BasePin)Pins[p]).Name+";\n");
				
                        comp.Add("   call SwitchChannel;\n");
				
						comp.Add("   R3 = dm(_Ch);\n");
						// For 46x processors the load line is emitted twice.
						if(Dsp is ISharc46xDSP)
							comp.Add("   R3 = dm(_Ch);\n");
						comp.Add("   dm(\"+R3);\n");
						comp.Add("   pm(\"+R3)\n");
						// The repetition count is embedded as text, e.g. RepCount 3 gives "dm(3)".
						comp.Add("   dm("+RepCount.ToString()+") = "+Text+";\n");
						comp.Add("   MMUX0;\n\n"	);

						comp.Add(Text+" \"+R3);\n");
						comp.Add("   nop;\n");
						comp.Add("   R3 = dm(_Ch);\n");
						if(Dsp is ISharc46xDSP)
							comp.Add("   R3 = dm(_Ch);\n");
					}
				}
				return comp;
			}
		}

	}
}
