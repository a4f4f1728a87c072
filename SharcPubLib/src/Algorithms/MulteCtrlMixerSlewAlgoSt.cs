/*
 * Mixes several stereo input pairs into one stereo output, with one gain for each pair applied to
 * both channels. gendataarr keeps one AlgDataStructure for each pair. ReceiveData writes that
 * pair's gain, first sending the shared slew step if the Code getter has armed InitialDownload.
 * CalculateTF then sums each channel separately into output pins 0 and 1. Parameter memory holds
 * the step at address 0 and the gains from address 1 up; scratch memory uses two words for each
 * pair.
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
		TreeToolBoxAtt("Mixers.Multiple Control.Clickless SW Slew.Stereo"), 
		Pins(2, 2),
		PinNameAtt(new string[] {"Input","Input"},new string[] {"Mixer Output", "Mixer Output"}),
		AlgFriendlyName("Multiple Ctrl Mixer Stereo (SW Slew)")]
	public class MulteCtrlMixerSlewAlgoSt : SharcPubLib.BaseSharcAlgorithm,IStereoMixerAlg, ISharcDSP, ISharc46xDSP
	{
		#region Fields
		private ArrayList gendataarr;
		private FloatPackage pack;
		private FloatPackage steppack;
		private bool InitialDownload;
		// Working arrays indexed by channel, recreated on every CalculateTF call; index j feeds
		// output pin j.
		private ComplexArr[] data=null;
		private ComplexArr[] result=null;
		private ComplexArr state=null;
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
			// For RepCount 2: the step at address 0 and the pair gains at 1 and 2, which is 3
			// words.
			get { return RepCount + 1; }
		}
		public override long SizeScratchMem
		{
			get { return 2 * RepCount; }
		}
		#region Constructors / Destructors
		public MulteCtrlMixerSlewAlgoSt() : base()
		{
			gendataarr = new ArrayList();
		}
		public MulteCtrlMixerSlewAlgoSt(System.Runtime.Serialization.SerializationInfo info, StreamingContext context):base(info,context)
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
		public override void ReturnResources()
		{
			gendataarr.RemoveAt(gendataarr.Count - 1);
		}
		private int SlewStepFactor
		{
			get { return 10; }
		}
		#endregion

		#region Outvokable methods used by C#, VB or internal

		public override void ReceiveData(ArrayList dataarr, int repcount)
		{
			// Indexed by pair; the lookup sits outside the try, so a pair with no reserved
			// structure throws to the caller.
			AlgDataStructure gendata = (AlgDataStructure)(gendataarr[repcount]);
			try
			{
                if (InitialDownload)
                {
                    // 2^-10 = 0.0009765625, written at address 0 once after each Code read.
                    double stepsize = System.Math.Pow(2, -SlewStepFactor);
                    steppack = new FloatPackage(this, this.Dsp, Text + ".slewstep", -1, ".slewstep");
                    steppack.DoubleValue = stepsize;
                    steppack.mode = 1;
                    steppack.address = 0;
                    InitialDownload = false;

                    Dsp.Write(steppack);
                }
				pack = new FloatPackage(this, this.Dsp, Text + ".gain" + repcount.ToString(), repcount, ".gain");
				// A value in dataarr[0] that is not a double fails the cast, and the exception
				// skips the update and reaches the caller, so the stored gain stays unchanged.
				pack.DoubleValue = (double)dataarr[0];
				
				pack.mode = 1;
                pack.address = (uint)(1 + repcount);  // offset by one because of the slew factor
				// One gain for each pair, taken from the package's TruncatedValue and used for
				// both channels in CalculateTF.
				gendata.gain = pack.TruncatedValue;
				Dsp.Write(pack);
				CalculateTF();
			}
			catch{throw;}
	
		}

		public override void CalculateTF()
		{
			result = null;
			AlgDataStructure gendata;
			int stereo = 2;
			data = new ComplexArr[stereo];
			result = new ComplexArr[stereo];
			
			for(int i = 0; i < RepCount; i++)
			{
				
				gendata = (AlgDataStructure)(gendataarr[i]);
				for(int j = 0; j < stereo; j++)
				{
					// Outputs occupy pins 0 and 1, so pair i, channel j reads pin 2(i+1)+j: pair 0
					// uses pins 2 and 3, and pair 1 uses pins 4 and 5.
					if(((BasePin)Pins[stereo*(i+1)+j]).TFarr != null)
					{
						// i+1 because of the stereo input and the 2 output pin of the mixer
						data[j] = new Analog.ComplexN.ComplexArr(((BasePin)Pins[stereo*(i+1)+j]).TFarr.WArr);
						data[j] = data[j] + ((BasePin)Pins[stereo*(i+1)+j]).TFarr;
						if (result[j] == null)
						{
							result[j] = new Analog.ComplexN.ComplexArr(data[j].WArr); 
						}
						state = new Analog.ComplexN.ComplexArr(data[j].WArr, 0);
						// Each channel sums on its own, so a pair connected on only one side still
						// adds to that side.
						result[j] = result[j] + (state*gendata.gain)*data[j];
					}
				}

			}
			for (int i=0; i < stereo; i++)
			{
				// An output channel with no connected input keeps its old response and is not
				// sent.
				if(result[i] != null)
				{
					((BasePin)Pins[i]).TFarr = result[i];		// send combined tfarray to the other side
					((BasePin)Pins[i]).SendToOpposedPin();
				}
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
				// the InPin and OutPin in Simulink must be defined above the _118dba26afcd40f49ddd0ab8959c934b_.
				InitialDownload = true;
				bool first=true;
				int count=0;
				for (int i = 0; i < PinCount; i++)
				{
					// Input pins are expected in adjacent pairs: the i++ consumes the second pin
					// of the pair, so the loop resumes at the next pair.
					if (((Analog.BaseLib.Pin.BasePin)Pins[i]).Direction == BasePin.PinDirection.Input)
					{
						result.Add("InPin " + ((Analog.BaseLib.Pin.BasePin)Pins[i++]).Name + ";");
						result.Add("InPin " + ((Analog.BaseLib.Pin.BasePin)Pins[i]).Name + ";");
							
						// Each pair gets two InPin lines and two numbered OutPin lines, _0 and _1
						// for the first pair and _2 and _3 for the next; both arms emit the same
						// lines.
						if (first)
						{	// must define the topology that has only one output pin, otherwise will error
							result.Add("OutPin _" + count++ + ";");
							result.Add("OutPin _" + count++ + ";");
							first = false;
						}
						else
						{	// for all the other input pins
							result.Add("OutPin _" + count++ + ";");
							result.Add("OutPin _" + count++ + ";");
						}
					}
				}

				result.Add("_118dba26afcd40f49ddd0ab8959c934b_");
				result.Add("Subroutine(3," + RepCount.ToString() + "," + this.Text + ", rshelf_sample)");
				result.Add("{");
				result.Add("float *out, *samples, *params;");
				result.Add("out = sample0InPin;");
				result.Add("samples = sample0;");
				result.Add(Text + ";");
				result.Add("rshelf_sample(1, 4.0, 4.0, 4.0, 4.0, 4.0, 4.0, 4.0, 0.5, 0.5, 2, samples, out, params);");
				result.Add("}");
				// The trailer carries -2 times RepCount, for example -6 for three pairs.
				result.Add("_7c2e91d0a4b35f6e8d19c0b2a3f4e5d6_" + (-2L * RepCount).ToString() + "_e4a90b1c2d3f45a6b7c8d9e0f1a2b3c4_");
				return result;
			}
		}
		#endregion
	}
}
