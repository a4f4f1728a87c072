/*
 * Mixes several mono inputs into one output, with one gain for each repeat. ReserveResources adds
 * an AlgDataStructure to gendataarr for each repeat. ReceiveData writes that repeat's gain to
 * parameter memory and then calls CalculateTF, which rebuilds the combined response and pushes it
 * to output pin 0. Reading Code emits the block's code lines and arms InitialDownload, so the next
 * ReceiveData writes the shared slew step to address 0 before its gain.
 */
using System;
using System.Collections;
using Microsoft.VisualBasic;
using System.Windows.Forms; 
using System.Runtime.Serialization;
using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;
using Analog.BaseLib.Algorithm;
using Analog.ComplexN;
using RALDARENCtrls;

namespace SharcPubLib
{
	[Serializable(), 
		Pins(1, 1),
		PinNameAtt(new string[] {"Input","Input"},new string[] {"Mixer Output"}),
		TreeToolBoxAtt("Mixers.Multiple Control.Clickless SW Slew.Mono"),
		AlgFriendlyName("Multiple Ctrl Mixer (SW Slew)")]
	public class MulteCtrlMixerSlewAlgo : SharcPubLib.BaseSharcAlgorithm,IMultipleCtrlMixerAlg, ISharcDSP, ISharc46xDSP
	{
		#region Fields
		// Holds one AlgDataStructure for each repeat, indexed by repeat number; ReserveResources
		// appends and ReturnResources removes the last one, so calls must pair up in stack order.
		private ArrayList gendataarr;
		private FloatPackage gainpack;
		private FloatPackage steppack;
		// Starts false, so a ReceiveData that comes before any Code read never sends the slew
		// step; once the step is written it stays cleared until Code is read again.
		private bool InitialDownload;
		private Analog.ComplexN.ComplexArr data=null;
		private Analog.ComplexN.ComplexArr result=null;
		private Analog.ComplexN.ComplexArr state=null;
		#endregion

		public override long SizeState32Mem
		{
			get { return RepCount; }
		}
		public override long SizeState48Mem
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
		public override long SizeParamMem
		{
			// One word for the slew step at address 0 plus one gain for each repeat: for RepCount
			// 3 that is 4 words, at addresses 0 to 3.
			get { return RepCount + 1; }
		}
		public override long SizeScratchMem
		{
			get { return RepCount; }
		}
		#region Constructors / Destructors
		public MulteCtrlMixerSlewAlgo() : base()
		{
			gendataarr = new ArrayList();
		}
		public MulteCtrlMixerSlewAlgo(System.Runtime.Serialization.SerializationInfo info, StreamingContext context):base(info,context)
		{
			gendataarr = new ArrayList();
		}
		
		public override bool ReserveResources(int repcount)
		{
			AlgDataStructure alg = new AlgDataStructure();
			gendataarr.Add(alg);	//for every detected repeat, an allocated data strcture is created
			return true;
		}
		private class AlgDataStructure
		{
			public double gain;
		}
		// Exponent of the slew step: ReceiveData sends 2^-10, which is 0.0009765625.
		private int SlewStepFactor
		{
			get { return 10; }
		}
		public override void ReturnResources()
		{
			gendataarr.RemoveAt(gendataarr.Count - 1);
		}

		#endregion

		#region Outvokable methods used by C#, VB or internal

		public override void ReceiveData(ArrayList dataarr, int repcount)
		{
		
			// The lookup sits outside the try, so a repcount with no reserved structure throws to
			// the caller instead of being swallowed.
			AlgDataStructure gendata = (AlgDataStructure)(gendataarr[repcount]);
			try
			{
                if (InitialDownload)
                {
                    double stepsize = System.Math.Pow(2, -SlewStepFactor);
                    steppack = new FloatPackage(this, this.Dsp, Text + ".slewstep", -1, ".slewstep");
                    steppack.DoubleValue = stepsize;
                    steppack.mode = 1;
                    steppack.address = 0;
                    InitialDownload = false;

                    Dsp.Write(steppack);
                }

                gainpack = new FloatPackage(this, this.Dsp, Text + ".gain" + repcount.ToString(), repcount, ".gain");
				// dataarr[0] must be a boxed double; any other type fails the cast, and the
				// exception skips the rest of the update and reaches the caller, so the stored gain
				// and the response stay unchanged.
				gainpack.DoubleValue = (double)dataarr[0];
				
				gainpack.mode = 1;
                // Repeat 0 lands at address 1 and repeat 2 at address 3, which leaves address 0
                // for the slew step.
                gainpack.address = (uint)(repcount + 1);// offset by one because of the slew factor
				// The response is built from the package's TruncatedValue, not from the raw input
				// value.
				gendata.gain = gainpack.TruncatedValue;
				Dsp.Write(gainpack);
				CalculateTF();
			}
			catch{throw;}
		}

		public override void CalculateTF()
		{
			// Reset on each call so the sum is rebuilt from all current gains instead of being
			// added onto the previous result.
			result = null;
			for(int i = 0; i < RepCount; i++)
			{
				AlgDataStructure gendata = (AlgDataStructure)(gendataarr[i]);
				// Pin 0 is the output, so repeat i reads input pin i+1; inputs that have no
				// response yet are skipped.
				if(((BasePin)Pins[i+1]).TFarr != null)
				{
					data = new Analog.ComplexN.ComplexArr(((BasePin)Pins[i+1]).TFarr.WArr);
					data = data + ((BasePin)Pins[i+1]).TFarr;
					if (result == null)
					{
						result = new Analog.ComplexN.ComplexArr(data.WArr); 
					}
					state = new Analog.ComplexN.ComplexArr(data.WArr, 0);
					// Each connected input adds a term built from its stored gain and its own
					// response, on the frequency grid of the first connected input.
					result = result + (state*gendata.gain)*data;

				}
			}
			// If no input is connected, the output pin keeps its old response and nothing is sent.
			if(result != null)
			{
				((BasePin)Pins[0]).TFarr = result;		// send combined tfarray to the other side
				((BasePin)Pins[0]).SendToOpposedPin();
			}
	
		}

		#endregion

		#region Code property
		public override ArrayList Code
		{
			get
			{
				ArrayList result;

				result = new ArrayList();
				// Arms the slew-step write for the next ReceiveData, so each code generation is
				// followed by a fresh step download.
				InitialDownload = true;
				
				// the InPin and OutPin in Simulink must be defined above the _118dba26afcd40f49ddd0ab8959c934b_.
				bool first=true;
				// for a stereo mixer, we have two inputs and only one output
				if(RepCount == 2)
				{
					// Only the first input pin is listed as InPin; every later input is listed as
					// OutPin, and no trailer line follows in this branch.
					for (int i = 0; i < PinCount; i++)
					{
						if (((Analog.BaseLib.Pin.BasePin)Pins[i]).Direction == BasePin.PinDirection.Input)
						{
							if (first)
							{
								result.Add("InPin " + ((Analog.BaseLib.Pin.BasePin)Pins[i]).Name + ";");
								first = false;
							}
							else
							{
								result.Add("OutPin " + ((Analog.BaseLib.Pin.BasePin)Pins[i]).Name + ";");
							}
						}
					}
					result.Add("_118dba26afcd40f49ddd0ab8959c934b_");
					result.Add("Subroutine(3," + RepCount.ToString() + "," + this.Text + ", rshelf_sample)");
					result.Add("{");
					result.Add("float *out, *samples, *params;");
					result.Add("out = sample0InPin;");
					result.Add(Text + ";");
					result.Add("rshelf_sample(1, 4.0, 4.0, 4.0, 4.0, 4.0, 4.0, 4.0, 0.5, 0.5, 2, samples, out, params);");
					result.Add("}");
				}
				else	// for all other count, we assume it's mono for the moment
				{
					int count=0;
					// Every input gets an InPin line followed by a numbered OutPin line, _0 for
					// the first input, _1 for the next and so on; both arms below emit the same
					// line.
					for (int i = 0; i < PinCount; i++)
					{
						if (((Analog.BaseLib.Pin.BasePin)Pins[i]).Direction == BasePin.PinDirection.Input)
						{
							result.Add("InPin " + ((Analog.BaseLib.Pin.BasePin)Pins[i]).Name + ";");
							
							if (first)
							{	// must define the topology that has only one output pin, otherwise will error
								result.Add("OutPin _" + count++ + ";");
								first = false;
							}
							else
							{	// for all the other input pins
								result.Add("OutPin _" + count++ + ";");
							}
						}
					}
					result.Add("_118dba26afcd40f49ddd0ab8959c934b_");
					result.Add("Subroutine(3," + RepCount.ToString() + "," + this.Text + ", rshelf_sample)");
					result.Add("{");
					result.Add("float *out, *samples, *params;");
					result.Add("out = sample0InPin;");
					result.Add(Text + ";");
					result.Add("rshelf_sample(1, 4.0, 4.0, 4.0, 4.0, 4.0, 4.0, 4.0, 0.5, 0.5, 2, samples, out, params);");
					result.Add("}");
					// The trailer carries the negated repeat count, for example -3 for three
					// repeats.
					result.Add("_7c2e91d0a4b35f6e8d19c0b2a3f4e5d6_" + (-1L * RepCount).ToString() + "_e4a90b1c2d3f45a6b7c8d9e0f1a2b3c4_");
				}
				return result;
			}
		}
		#endregion
	}
}
