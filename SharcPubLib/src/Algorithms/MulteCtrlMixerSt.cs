/*
 * Stereo form of the multiple-control mixer: each repetition is a pair of input pins that share
 * one gain. The gain is written into the processor's parameter memory, and the mixed response is
 * recomputed for both channels. ReserveResources and ReturnResources keep one gain entry per
 * repetition. CalculateTF sums each channel separately into output pins 0 and 1. Code walks the
 * input pins two at a time and emits assembly lines for each pair.
 */
using System;
using System.Collections;

using Analog.ComplexN;
using Analog.BaseLib;
using Analog.BaseLib.IC;
using Analog.BaseLib.Algorithm;

namespace SharcPubLib
{
    [Analog.BaseLib.Algorithm.TreeToolBoxAtt("Mixers.Multiple Control.No Slew (Standard).Stereo")]
	/// <summary>
	/// Summary description for MulteCtrlMixerSt.
	/// </summary>
	/// 
	[Serializable]
    [Analog.BaseLib.Algorithm.AlgFriendlyName("Multiple Ctrl Mixer Stereo (Standard)")]
    [Analog.BaseLib.Algorithm.PinNameAtt(new string[] { "Input", "Input" }, new string[] { "Mixer Output", "Mixer Output" })]
    [Analog.BaseLib.Algorithm.PinsAttribute(2, 2)]
    public class MulteCtrlMixerSt : BaseSharcAlgorithm, RALDARENCtrls.IStereoMixerAlg, ISharcDSP, ISharc46xDSP
	{
		#region ALGORITHM MEMBER VARIABLES
		// One AlgDataStructure per stereo repetition, indexed by repcount; its single gain covers
		// both channels of the pair.
		private ArrayList gendataarr;
		private FloatPackage pack;

		//TF specific
		private ComplexArr[] data = null;
		// Two running sums, one per channel; index p matches output pin p.
		private ComplexArr[] result = null;
		private ComplexArr state = null;
		#endregion

		#region MEMORY SIZES
		public override long SizeState32Mem
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return 0;
			}
		}

		public override long SizeState48Mem
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return 0;
			}
		}

		public override long SizeParamMem
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				// One parameter word per repetition, because both channels of a pair share the
				// same gain.
				return this.RepCount;
			}
		}

		public override long SizeCirc32Mem
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return 0;
			}
		}

		public override long SizeCirc48Mem
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return 0;
			}
		}
		#endregion

		#region CTOR/DTORS
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public  MulteCtrlMixerSt()
		{
			gendataarr = new ArrayList();
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public  MulteCtrlMixerSt(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
			gendataarr = new ArrayList();
		}
		#endregion
		#region ALGORITHM INTERFACE IMPLEMENTATION
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override bool ReserveResources(int repcount)
		{
			AlgDataStructure tempgendata = new AlgDataStructure();

			gendataarr.Add(tempgendata);

			return true;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void  ReturnResources()
		{
			// Drops only the newest entry, so reservations must be returned in reverse order;
			// calling this on an empty list throws.
			gendataarr.RemoveAt(gendataarr.Count-1);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void  ReceiveData(ArrayList dataarr, int repcount)
		{
			// Throws outside the try block when repcount is not below the number of reservations.
			AlgDataStructure gendata = (AlgDataStructure) gendataarr[repcount];

			// Every exception in this block reaches the caller, and the steps after the failing one
			// are skipped.
			try
			{
				// Create and initialize the Float package 
                pack = new FloatPackage(this, Dsp, this.Text + "__" + repcount, repcount, "__");

				//Pack your floating point value and other arguments to this function
				pack.DoubleValue = (double) dataarr[0];

				pack.mode = 1;
				pack.address = (uint) repcount;

				// The truncated gain is kept so that the response of both channels matches the
				// value the processor holds.
				gendata.gain = pack.TruncatedValue;

				// Load it into local DM buffer
				Dsp.Write(pack);

				// calculate the TFs
				this.CalculateTF();
				
			}
			catch{throw;};
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void CalculateTF()
		{
			result = null;
			// Two channels; the arrays are rebuilt on every call, so sums from earlier calls don't
			// carry over.
			int nr = 2;
			data = new ComplexArr[nr];
			result = new ComplexArr[nr];
			for(int r=0;r<this.RepCount;r++)
			{
				AlgDataStructure gendata = (AlgDataStructure) gendataarr[r];

				for(int p=0;p<nr;p++)
				{
					// Pins 0 and 1 are the outputs, so channel p of repetition r is pin 2(r+1)+p;
					// for example r=1, p=0 gives pin 4.
					if (Pins[(nr*(r+1))+p].TFarr != null)
					{
						//---This section applies the mixer 
						//---gain and sums the signals together

						// Data is the TF coming in
						data[p] = new ComplexArr(Pins[(nr*(r+1))+p].TFarr.WArr);
						data[p] = data[p] + Pins[(nr*(r+1))+p].TFarr;

						//initialize next const function, if it doesn't exist
						if (result[p] == null)
						{
							// The first connected input of a channel creates that channel's
							// accumulator on its frequency grid.
							result[p] = new ComplexArr(data[p].WArr);
						}

						state = new ComplexArr(data[p].WArr,0);
						// Both channels of repetition r are weighted by the same gain, so the pair
						// stays balanced.
						result[p] = result[p] + ((state * gendata.gain) * data[p]);
					}
				}
			}
			for(int p=0;p<nr;p++)
			{
				// A channel with no connected input leaves its output pin unchanged and sends
				// nothing on.
				if (result[p] != null)
				{
					Pins[p].TFarr = result[p];
					Pins[p].SendToOpposedPin();
				}
			}
		}

		public override ArrayList Code
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				ArrayList retval;

				retval = new System.Collections.ArrayList();
				bool first = true;
				retval.Add("###############################");
                // Output pins are skipped by the direction check below, so only input pairs
                // produce lines.
                for (int r = 0; r < this.PinCount; r++)
                {
					if ((this.Pins[r] as Analog.BaseLib.Pin.BasePin).Direction == Analog.BaseLib.Pin.BasePin.PinDirection.Input)
					{
						// r++ consumes the partner pin, so the loop steps over pairs: at r=2 this
						// names pins 2 and 3, r becomes 3, and the loop moves on to 4. This relies
						// on the inputs sitting in adjacent pairs.
						retval.Add("  Add           "+(this.Pins[r++] as Analog.BaseLib.Pin.BasePin).Name+"              by                 ,");
						retval.Add("  Add           "+(this.Pins[r] as Analog.BaseLib.Pin.BasePin).Name+"              by                 ,");
                        // Each pair emits the MODIFYA line; the first pair then uses PX = PX-PY
                        // and every later pair PX = PX+PY.
                        if (first == true)
                        {
                            retval.Add(" MODIFYA(BL3,1)  (BIT_REV);");
							retval.Add("  Add           PX              by                 ,PX = PX-PY  ;");
							first = false;
						}
						else
						{
							retval.Add(" MODIFYA(BL3,1)  (BIT_REV);");
							retval.Add("  Add           PX              by                 ,PX = PX+PY  ;");
						}
					}
				}
				retval.Add("###############################");
				retval.Add("Pop loop_counter ;");

				return retval;
			}
		}
		#endregion

		#region CLASS PRIVATE DATA STUCTURE
		private class AlgDataStructure
		{
			/// <summary>
			/// Holds the truncated gain from ReceiveData; CalculateTF reads it for both channels.
			/// </summary>
			public double gain;
		}
		#endregion
	}
}
