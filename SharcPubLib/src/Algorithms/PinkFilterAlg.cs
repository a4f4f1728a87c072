/*
 * Models a pink-noise shaping block. It sends a fixed table of filter coefficients and two gains
 * to the target DSP, and computes the block's frequency response for the diagram. The coefficient
 * table is written only after SetParamFlags sets a flag. ReceiveIOData writes the gains and then
 * recomputes the response. CalculateTF scales the input pin's transfer array by the input gain,
 * sums six first-order sections and a two-tap term, scales by the output gain, and passes the
 * result to the output pin.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using Northwoods.Go;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;
using Analog.ComplexN;
using RALDARENCtrls;

namespace SharcPubLib
{
	/// <summary>
	/// Represents a pink filter
	/// </summary>
	[ Serializable ]
	[AlgFriendlyName("Pink Filter")]
	[TreeToolBoxAtt("Miscellaneous")] 
	[PinNameAtt( new String[] {"White Noise"}, new String[] {"Pink Noise"} )]
	[PinsAttribute(1,1)]
	public class PinkFilterAlg : BaseSharcAlgorithm, IPinkF, ISharcDSP, ISharc46xDSP
	{
		// Cleared after a successful write, so the table goes out once per SetParamFlags call
		// rather than on every ReceiveData.
		private bool PackAllParams = false; //flag to tell whether to send filter coefficients
		// Both gains stay zero until ReceiveIOData runs, so any response computed before then is
		// all zero.
		private double inputGain;
		private double outputGain;

		private FloatPackage[] packarr; //array to store values of the parameters being sent
		private FloatArrayPackage packinitarr; //initialization array

		private ComplexArr data;
		// Built once from the first input's frequency grid and reused on later calls.
		private ComplexArr zminusone;
		private ComplexArr total;

		#region Size of Memory 
		public override long SizeState32Mem { get { return 7; } }
		public override long SizeState48Mem { get { return 0; } }
		// Sixteen matches the fourteen table values plus the two gains.
		public override long SizeParamMem { get { return 16; } }
		public override long SizeCirc32Mem { get { return 0; } }
		public override long SizeCirc48Mem { get { return 0; } }
		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		public PinkFilterAlg() : base()
		{
			Init();
		}

		/// <summary>
		/// Deserialization constructor
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public PinkFilterAlg(SerializationInfo info, StreamingContext context) : base(info,context)
		{
			Init();
		}

		// While set, ReceiveData and ReceiveIOData send nothing.
		private bool SuppressUpdateData;

		/// <summary>
		/// Lets updates through; the table waits for SetParamFlags and the gains for ReceiveIOData.
		/// </summary>
		private void Init()
		{
			SuppressUpdateData = false;
		}
		
		/// <summary>
		/// This sets the flag that tells whether the parameter data needs to be sent.
		/// This is neseccary because some become invalidated when updating the algorithm.
		/// </summary>
		public override void SetParamFlags()
		{
			PackAllParams = true;
		}

		/// <summary>
		/// Sets memory tags and instructions to be used in code generation
		/// </summary>
		/// <param name="rarr"></param>
		/// <param name="repcount"></param>
		public override void ReceiveData( ArrayList rarr, int repcount )
		{
			if(SuppressUpdateData == true)
			{
				//do nothing
			}
			else
			{
				try
				{
					if (PackAllParams==true)
					{
                        packinitarr = new FloatArrayPackage(this, this.Dsp, this.Text + "pinkfilterparam", 14);
						packinitarr.FriendlyName  = "PinkFilter";
						// The table holds the pole values two at a time, each pair followed by its
						// two section gains, as CalculateTF uses them, ending with the two-tap
						// weights 0.115926 and 0.5362. A value changed here without changing its
						// constant there makes the displayed response differ from what the chip
						// runs.
						packinitarr.DoubleValues = (
							new Double[]{0.99886,0.99332,0.0555179,0.0750759,0.969,0.8665,0.153852,0.3104856,0.55,-0.7616,0.5329522,-0.016898,0.115926,0.5362}
							);
						packinitarr.mode = 1;
						packinitarr.address = 1; // words 1 to 14, between the input gain (0) and the output gain (15)
						Dsp.Write(packinitarr);
						PackAllParams = false;
					}
					//else do nothing
				}
				catch
				{
					// If Write throws, the flag is still set, so the next call tries again.
					throw new ArgumentOutOfRangeException("","Cannot format data package");
				}
			}
		}

		public void ReceiveIOData(double input, double output)
		{
			if(SuppressUpdateData == true)
			{
				//do nothing
			}
			else
			{
				try
				{
					packarr = new FloatPackage[2];
					packarr[0] = new FloatPackage(this, this.Dsp, this.Text + "inputgain", -1,"inputgain");
					packarr[0].DoubleValue = input; 
					packarr[0].mode = 1;
					packarr[0].address = 0;
					inputGain = input;

					packarr[1] = new FloatPackage(this, this.Dsp, this.Text + "outputgain", -1,"outputgain");
					packarr[1].DoubleValue = output; 
					packarr[1].mode = 1;
					packarr[1].address= 15;
					outputGain = output;
						
					Dsp.Write(packarr);
					// Runs only after a successful write. Both gain fields are already updated
					// before Dsp.Write, so if packing or writing throws, they hold the new values
					// while the response is not recomputed.
					CalculateTF();
				}
				catch{}
			}
		}

		public override void CalculateTF()
		{
			if(EnableTF == true)
			{
			if( (Pins[0] as BasePin).TFarr != null)
			{
				#region Calculate Input TF
				data = (Pins[0] as BasePin).TFarr;

				if(zminusone == null)
				{
					zminusone = new ComplexArr(data.WArr, -1.0);
				}
				data*=inputGain;
				Double a = -0.99886;
				Double b = 0.0555179;
				// Each section adds data·b/(1 + a·z⁻¹). For example, the first is 0.0555179/(1 −
				// 0.99886 z⁻¹), whose gain at zero frequency is 0.0555179/0.00114 ≈ 48.7.
				total = data*b / (1.0 + a*zminusone);
				a = -0.99332;
				b = 0.0750759;
				total += data*b / (1.0 + a*zminusone);
				a = -0.969;
				b = 0.153852;
				total += data*b / (1.0 + a*zminusone);
				a = -0.8665;
				b = 0.3104856;
				total += data*b / (1.0 + a*zminusone);
				a = -0.55;
				b = 0.5329522;
				total += data*b / (1.0 + a*zminusone);
				a = 0.7616;
				b = -0.016898;
				total += data*b / (1.0 + a*zminusone);
				b = 0.5362;
				Double c = 0.115926;
				total += data*(b+c*zminusone);

				total*=outputGain;

				(Pins[1] as BasePin).TFarr = total;
				(Pins[1] as BasePin).SendToOpposedPin();
				#endregion
			}
			}
		}
	}
}
