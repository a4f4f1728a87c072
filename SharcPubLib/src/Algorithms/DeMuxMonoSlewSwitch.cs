/*
 * Demultiplexer Switch with software slew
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
	/// Summary description for DeMuxMonoSlewSwitch.
	/// </summary>
	/// 
	[Serializable()]
	[AlgFriendlyName("1xN Mono DeMux Switch (SW Slew)")]
	[PinNameAtt(new string[]{"Input"},
		new string[]{"Output","Output"})]
	[PinsAttribute(1,1)]
	[TreeToolBoxAtt("Demultiplexers.Switch.Clickless SW Slew.1 Ch")]
	public class DeMuxMonoSlewSwitch: BaseSharcAlgorithm, IDeMux, ISharcDSP, ISharc46xDSP  
	{
		// Has one package per output, each sending that output's own scale.
		FloatPackage[] packarr;

		private class AlgDataStructure
		{
			public double scale;

		}
														



		ArrayList gendataarr;
		/// <summary>
		/// Constructor
		/// </summary>
		public DeMuxMonoSlewSwitch()
		{
			gendataarr  = new ArrayList();
			
		}

		//Sharc 26xx Format
		public override long SizeState32Mem
		{
			// State and parameter memory each grow by one word per output.
			get{return RepCount;}
		}
		
		public override long SizeState48Mem
		{
			get{return 0;}
		}
		
		public override long SizeParamMem
		{
			get{return RepCount;}
		}
		
		
		public override long SizeCirc32Mem
		{
			get{return 0;}
		}

		public override long SizeCirc48Mem
		{
			get{return 0;}
		}

		// Used as a power-of-two exponent in Code: 2^-12 gives a step of 0.000244140625.
		double SlewStepFactor
		{
			get{return 12;}
		}

		/// <summary>
		/// Reserves Resources for the algorithm.
		/// </summary>
		/// <returns> Returns a bool false if resource Reservation Failed </returns>
		public override bool ReserveResources(int nRep)
		{
			AlgDataStructure algdata = new AlgDataStructure();

			gendataarr.Add(algdata);
			return true;
		}

		/// <summary>
		/// Frees reserved resources
		/// </summary>
		public override void ReturnResources()
		{
			gendataarr.RemoveAt (gendataarr.Count - 1);
		}

		/// <summary>
		/// Constructor with serialization info
		/// </summary>
		public DeMuxMonoSlewSwitch(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
			gendataarr = new ArrayList();
		}


		void InitializePack(int rep)
		{
			// Sized from the incoming data count; names run "_Ch0", "_Ch1", and so on.
			packarr = new FloatPackage[rep];
			for (int i = 0 ; i < rep ; i ++)
			{
				packarr[i] = new FloatPackage(this,Dsp,"",-1,"_Ch"+i.ToString());
			}

		}
		public override void ReceiveData( ArrayList dataarr, int repcount)
		{
            try
            {
                InitializePack(dataarr.Count);
                AlgDataStructure algdata;
                for (int i = 0; i < dataarr.Count; i++)
                {
                    // Unlike the stereo switch, every output's scale is sent as a separate
                    // parameter at address i; {0,1} writes 0 to _Ch0 and 1 to _Ch1. A shorter
                    // gendataarr throws, which the catch passes on.
                    algdata = (AlgDataStructure)gendataarr[i];
                    algdata.scale = (double)dataarr[i];

                    packarr[i].DoubleValue = algdata.scale;
                    packarr[i].mode = 1;
                    packarr[i].parameterName = Text + "_Ch" + i.ToString();
                    packarr[i].address = (uint)i;
                }
                // All packages go in one write before the responses are recomputed.
                Dsp.Write(packarr);
                CalculateTF();
            }
            catch { throw; };
		}
		ComplexArr  data;
		ComplexArr result;
		ComplexArr state;

		public override void CalculateTF()
		{
			result = null;
			// Pin 0 is the only input; output i sits at pin i+1.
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
					// Scales the input response by this output's stored value and sends it on.
					result += state * algdata.scale * (data);

					((BasePin)Pins[i+1]).TFarr = result;
					((BasePin)Pins[i+1]).SendToOpposedPin();
				}
			}
		}


		public override ArrayList Code
		{
			get
			{
				ArrayList comp = new ArrayList();

				// The slew step passed to the routine, computed from SlewStepFactor.
				double a = Math.Pow(2 , - SlewStepFactor);

				for (int p = 0 ; p < PinCount; p ++)
				{
				
					// Only the single input pin emits a block.
					if (((BasePin )Pins[p]).Direction == BasePin.PinDirection.Input)
					{
						comp.Add ("   PMX0 = PMUX"+((BasePin)Pins[p]).Name+";\n");
					
						comp.Add ("   call SwitchSlewChannel("+a.ToString(System.Globalization.CultureInfo.InvariantCulture)+");\n");
						comp.Add("   rts (db);\n");
						comp.Add("   dm("+RepCount.ToString()+") = "+Text+";\n");
						comp.Add("   nop;\n\n");

						comp.Add ("   dm(\"+AR) = AY1;\n");
						comp.Add ("   AY1 = dm(\"+AR);\n");
						comp.Add ("   MR0F = pm(\"+AR);\n");
						// Embeds RepCount-1 and, below, RepCount; with two outputs these become
						// "1" and "2".
						comp.Add (Text+" \"+AR+("+(RepCount-1).ToString()+")) = MR0F;\n\n");
						comp.Add ("   dm("+RepCount.ToString()+");\n\n");
					}
				}

				return comp;
			}
		}

	}
}
