/*
 * Sets one gain per mono input, writes each gain into the processor's parameter memory, and
 * recomputes the mixed frequency response whenever a gain changes. ReserveResources and
 * ReturnResources grow and shrink a per-repetition list, and ReceiveData, CalculateTF and the Code
 * getter all index into it by repetition number. CalculateTF sums every connected input's
 * response, weighted by that input's gain, and passes the sum on through the output pin. Code
 * emits one pair of assembly lines per input pin, in pin order.
 */
using System;
using System.Collections;

using Analog.ComplexN;
using Analog.BaseLib;
using Analog.BaseLib.IC;
using Analog.BaseLib.Algorithm;


namespace SharcPubLib
{
	/// <summary>
	/// Summary description for MulteCtrlMixerAlgo.
	/// </summary>
	/// 
	[Analog.BaseLib.Algorithm.TreeToolBoxAtt("Mixers.Multiple Control.No Slew (Standard).Mono")]
	[Serializable]
	[Analog.BaseLib.Algorithm.PinsAttribute(1,1)]
	[Analog.BaseLib.Algorithm.AlgFriendlyName("Multiple Ctrl Mixer (Standard)")]
	[Analog.BaseLib.Algorithm.PinNameAtt(new string[] {"Input","Input"}, new string[] {"Mixer Output"})]
	public class MulteCtrlMixerAlgo : BaseSharcAlgorithm, RALDARENCtrls.IMultipleCtrlMixerAlg, ISharcDSP, ISharc46xDSP
	{
		#region ALGORITHM MEMBER VARIABLES
		// Holds one AlgDataStructure per repetition, indexed by repcount, which keeps that
		// repetition's gain.
		private ArrayList gendataarr;
		// Replaced on every ReceiveData call, so it only ever holds the package for the last gain
		// written.
		private FloatPackage pack;

		//TF specific
		private ComplexArr data = null;
		// Running sum of the weighted input responses, set back to null at the start of each
		// CalculateTF so sums from earlier calls don't carry over.
		private ComplexArr result = null;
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

		public override long SizeParamMem
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				// One parameter word per repetition, matching the address repcount that
				// ReceiveData writes each gain to.
				return this.RepCount;
			}
		}
		#endregion

		#region CTOR/DTORS

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public  MulteCtrlMixerAlgo()
		{
			gendataarr = new ArrayList();
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public  MulteCtrlMixerAlgo(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
			gendataarr = new ArrayList();
		}
		#endregion
		#region ALGORITHM INTERFACE IMPLEMENTATION
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override bool ReserveResources(int repcount)
		{
			AlgDataStructure tempgendata = new AlgDataStructure();

			// Appending means the Nth reservation sits at index N-1, which is the index
			// ReceiveData and CalculateTF use to find that repetition's gain.
			gendataarr.Add(tempgendata);

			return true;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void  ReturnResources()
		{
			// Removes only the most recently reserved entry, so reservations must be returned in
			// reverse order; calling this on an empty list throws.
			gendataarr.RemoveAt(gendataarr.Count-1);
		}
  
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void ReceiveData(ArrayList dataarr, int repcount)
		{
			// The indexer throws before the try block is entered when repcount is not below the
			// number of reservations.
			AlgDataStructure gendata = (AlgDataStructure) gendataarr[repcount];

			// Every exception thrown in this block reaches the caller; steps that ran before the
			// failure keep their effect, and the steps after it are skipped.
			try
			{
				// Create and initialize the Float package 
                pack = new FloatPackage(this, Dsp, this.Text + "__" + repcount, repcount, "__");

				//Pack your floating point value and other arguments to this function
				pack.DoubleValue = (double) dataarr[0];

				pack.mode = 1;
				// Each repetition's gain goes to its own parameter word, so repetition 2 is
				// written to address 2.
				pack.address = (uint) repcount;

				// The truncated value is stored so that the displayed response uses the gain the
				// processor actually holds, not the requested double.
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
			for(int r=0;r<this.RepCount;r++)
			{
				AlgDataStructure gendata = (AlgDataStructure) gendataarr[r];

				// Pin 0 is the output, so repetition r reads pin r+1; inputs that have no response
				// yet are left out of the sum.
				if (Pins[r+1].TFarr != null)
				{
					//---This section applies the mixer 
					//---gain and sums the signals together


					// Data is the TF coming in
					data = new ComplexArr(Pins[r+1].TFarr.WArr);
					data = data + Pins[r+1].TFarr;

					//initialize next const function, if it doesn't exist
					if (result == null)
					{
						// The first connected input creates the accumulator on its own frequency
						// grid, and later inputs add onto it.
						result = new ComplexArr(data.WArr);
					}

					state = new ComplexArr(data.WArr,0);
					// Each input's term is scaled by its own gain, so for equal inputs with gains
					// 0.5 and 0.25 the second term is half the first.
					result = result + ((state * gendata.gain) * data);
                }
			}
			// When no input has a response, the output pin keeps its previous response and nothing
			// is sent on.
			if (result != null)
			{
				Pins[0].TFarr = result;
				Pins[0].SendToOpposedPin();
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override bool SetFS()
		{
			bool retval;
			retval = base.SetFS ();
			// Cleared after the base class changes the sample rate; CalculateTF builds it again on
			// the next call.
			state = null;
			return retval;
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
                // Output pins are skipped, so the lines appear only for input pins, in pin order.
                for (int r = 0; r < this.PinCount; r++ )
                {
					 
					if ((this.Pins[r] as Analog.BaseLib.Pin.BasePin).Direction == Analog.BaseLib.Pin.BasePin.PinDirection.Input)
					{
                        // The first input uses PX = PX-PY and every later one PX = PX+PY, so three
                        // inputs give -, +, +.
                        if (first == true) 
                        {
							retval.Add("  Add           " + (this.Pins[r] as Analog.BaseLib.Pin.BasePin).Name + "              by                 ,");
							retval.Add("  Add           PX              by                 ,PX = PX-PY  ;");
							first = false;
						}
						else
						{
							retval.Add("  Add           " + (this.Pins[r] as Analog.BaseLib.Pin.BasePin).Name + "              by                 ,");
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
			public double gain;
		}
		#endregion
	}
}
