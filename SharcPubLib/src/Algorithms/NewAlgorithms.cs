/*
 * Three selector blocks (one, two and six channels) share one pattern. The host reserves one
 * AlgDataStructure per repetition through ReserveResources. ReceiveData then stores each
 * repetition's scale, writes the index of the last non-zero entry to the processor through a
 * FixInt32Package, and recomputes the response. The mono and stereo blocks scale and sum the
 * responses on their input pins and push the sums to their output pins. Each Code property lists
 * assembler data declarations built from input pin names and the block's Text.
 */
using System;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;

namespace SharcPubLib
{
	[Serializable]
	[TreeToolBoxAtt("Multiplexers.Switch.No Slew (Standard).1 Ch")]
	[AlgFriendlyName("Nx1 Mono Mux Switch")]
	[PinNameAtt(new string[] {"Input", "Input"}, new string[] {"Output"})]
	[Pins(1,1)]
	public class MuxMonoSwitch : BaseSharcAlgorithm, RALDARENCtrls.IMux, ISharcDSP, ISharc46xDSP
	{
		// Rebuilt on every ReceiveData call, so it carries only the selection from the latest
		// call.
		private	Analog.BaseLib.IC.FixInt32Package pack;
		// One AlgDataStructure per reserved repetition, indexed by repetition number in
		// ReceiveData and CalculateTF; it must hold at least as many entries as either loop
		// visits.
		private System.Collections.ArrayList gendataarr;
		private Analog.ComplexN.ComplexArr data;
		private Analog.ComplexN.ComplexArr result;
		private Analog.ComplexN.ComplexArr state;
		private Analog.ComplexN.ComplexArr temp;

		public override long SizeState32Mem{get{return	0;}}
		public override long SizeState48Mem{get{return	0;}}
		// One parameter word carries the selected input index; no state or circular memory is
		// requested.
		public override long SizeParamMem{get{return	1;}}
		public override long SizeCirc32Mem{get{return	0;}}
		public override long SizeCirc48Mem{get{return	0;}}


		public override bool ReserveResources( int	b)
		{
			// Each call appends a fresh entry whose scale starts at 0.0, so after three calls
			// repetitions 0, 1 and 2 exist.
			AlgDataStructure agds = new AlgDataStructure();
			gendataarr.Add(agds);
			return true;
		}
		public override void ReturnResources()
		{
			// Drops the newest entry, undoing the latest ReserveResources; on an empty list
			// RemoveAt(-1) throws ArgumentOutOfRangeException.
			gendataarr.RemoveAt(gendataarr.Count - 1);
		}



		#region	Ctor and Serialization
		/// <summary>Creates a new object of this type</summary>
		public MuxMonoSwitch()
		{
			gendataarr = new System.Collections.ArrayList();
		}

		/// <summary>
		/// Desrializes this algorithm. See <see cref="System.Runtime.Serialization.ISerializable"/>.
		/// </summary>
		/// <param name="info">Serialization information parameter.</param>
		/// <param name="context">Serialization context parameter</param>
		public MuxMonoSwitch(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context):base(info,context)
		{
			gendataarr = new System.Collections.ArrayList();
		}
		#endregion


		/// <summary>Creates control object</summary>
		private void InitializePack(int rep)
		{
			pack = new	Analog.BaseLib.IC.FixInt32Package((object)this, (object) base.Dsp,"",32,0, -1, "_inputs");
		}

		public override void ReceiveData(System.Collections.ArrayList dataarr, int repcount)
		{
			try
			{
				// A new package replaces the previous one, so a selection set by an earlier call
				// does not carry over.
				InitializePack(dataarr.Count);
				{
					AlgDataStructure agds;
					for (int r	=	0;	r	<	dataarr.Count;	r++)
					{
						agds = (AlgDataStructure)gendataarr[r];
						// Each entry must be a boxed double; a boxed int or null fails the
						// unboxing cast, and the exception then skips both the write and the
						// response update and reaches the caller.
						agds.scale = (double)dataarr[r];
						// Only a non-zero entry selects an input, and the last one wins: for {0.0,
						// 1.0, 0.5} the package ends with DoubleValue 2. If every entry is zero,
						// DoubleValue keeps the package's initial value.
						if ((double)dataarr[r] != 0)
						{
							pack.DoubleValue = (double)r;
							pack.mode = 1;
							pack.parameterName = this.Text + "_inputs";
							pack.address = 0;
						}
					}
				}
				// Written once, after the loop, so the processor sees only the final selection;
				// CalculateTF then reads the scales just stored.
				base.Dsp.Write(pack);
				CalculateTF();
			}
			catch
			{
				throw;
			}
		}    
	
		public override void CalculateTF()
		{
			AlgDataStructure agds;
			result	=	null;

			// Loops over RepCount, not the count ReceiveData saw; inputs start at pin 1 because
			// Pins[0] receives the result, so repetition 2 reads Pins[3].
			for (int r = 0; r < RepCount; r++)
			{
				agds = (AlgDataStructure)gendataarr[r];
				
				if (((Analog.BaseLib.Pin.BasePin) Pins[r + 1]).TFarr != null)
				{
					data = new Analog.ComplexN.ComplexArr(((Analog.BaseLib.Pin.BasePin) Pins[r + 1]).TFarr.WArr);
					data += ((Analog.BaseLib.Pin.BasePin) Pins[r + 1]).TFarr;
					
					// The first connected input fixes result's frequency points (WArr); later
					// inputs are summed onto it, so they are expected to share that grid.
					if(result==null)
						result = new Analog.ComplexN.ComplexArr(data.WArr);					

					temp = new Analog.ComplexN.ComplexArr(data.WArr);
					state = new Analog.ComplexN.ComplexArr(data.WArr, 0.0);
					// Weights each connected input's response by a term built from its stored
					// scale and adds it to the running sum.
					result += (temp + state * agds.scale) * data;
				}
			}

			// With no connected input, result stays null and the output keeps its previous
			// response; otherwise the sum goes to Pins[0] and is passed to the connected pin.
			if (result != null)
			{
				((Analog.BaseLib.Pin.BasePin) Pins[0]).TFarr = result;
				((Analog.BaseLib.Pin.BasePin) Pins[0]).SendToOpposedPin();
			}
		}

		public override System.Collections.ArrayList Code
		{
			get
			{
				System.Collections.ArrayList retVal = new System.Collections.ArrayList();
				retVal.Add("#include <def21160.h>");
				retVal.Add("\t.SECTION/DM data1;");
				// Three lines are added per input pin; for Text "Mux1" and pin "In" they are
				// "\t.VAR/CIRC  _In;" followed by the _Mux1_inputs and _Mux1_states declarations.
				for (int n=0; n<this.PinCount;++n)
				{
					if((Pins[n] as Analog.BaseLib.Pin.BasePin).Direction == Analog.BaseLib.Pin.BasePin.PinDirection.Input)
					{
						retVal.Add("\t.VAR/CIRC  _" + (Pins[n] as Analog.BaseLib.Pin.BasePin).Name + ";");
						retVal.Add("\t.VAR/DM/CIRC/RAMDATA _" + this.Text + "_inputs = 0;");
						retVal.Add("\t.VAR/DM/CIRC/RAMDATA _" + this.Text + "_states = 0;");
					}
				}

				return retVal;
			}
		}

		// Holds the last weight received for one repetition.
		private class AlgDataStructure
		{
			public double scale;
		}
	}



	[Serializable]
	[TreeToolBoxAtt("Multiplexers.Switch.No Slew (Standard).2 Ch")]
	[AlgFriendlyName("Nx2 Stereo Mux Switch")]
	[PinNameAtt(new string[] {"Input", "Input"}, new string[] {"Output ch1", "Output ch2"})]
	[Pins(2,2)]
	public class MuxStereoSwitch : BaseSharcAlgorithm, RALDARENCtrls.ISMux, ISharcDSP, ISharc46xDSP
	{
		private	Analog.BaseLib.IC.FixInt32Package pack;
		private System.Collections.ArrayList gendataarr;
		// Per-channel working arrays, recreated on every CalculateTF call.
		private Analog.ComplexN.ComplexArr[] data;
		private Analog.ComplexN.ComplexArr[] result;
		private Analog.ComplexN.ComplexArr state;

		public override long SizeState32Mem{get{return	0;}}
		public override long SizeState48Mem{get{return	0;}}
		public override long SizeParamMem{get{return	1;}}
		public override long SizeCirc32Mem{get{return	0;}}
		public override long SizeCirc48Mem{get{return	0;}}


		public override bool ReserveResources( int	b)
		{
			AlgDataStructure agds = new AlgDataStructure();
			gendataarr.Add(agds);
			return true;
		}
		public override void ReturnResources()
		{
			gendataarr.RemoveAt(gendataarr.Count - 1);
		}

		#region	Ctor and Serialization
		/// <summary>Creates a new object of this type</summary>
		public MuxStereoSwitch()
		{
			gendataarr = new System.Collections.ArrayList();
		}

		/// <summary>
		/// Desrializes this algorithm. See <see cref="System.Runtime.Serialization.ISerializable"/>.
		/// </summary>
		/// <param name="info">Serialization information parameter.</param>
		/// <param name="context">Serialization context parameter</param>
		public MuxStereoSwitch(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context):base(info,context)
		{
			gendataarr = new System.Collections.ArrayList();
		}
		#endregion


		/// <summary>Creates control object</summary>
		private void InitializePack(int rep)
		{
			pack = new	Analog.BaseLib.IC.FixInt32Package((object)this, (object) base.Dsp,"",32,0, -1, "_inputs");
		}

		public override void ReceiveData(System.Collections.ArrayList dataarr, int repcount)
		{
			try
			{
				InitializePack(dataarr.Count);
				{
					AlgDataStructure agds;
					for (int r	=	0;	r	<	dataarr.Count;	r++)
					{
						agds = (AlgDataStructure)gendataarr[r];
						agds.scale = (double)dataarr[r];
						// Same selection rule as the mono block: the index of the last non-zero
						// entry is what gets written.
						if ((double)dataarr[r] != 0)
						{
							pack.DoubleValue = (double)r;
							pack.mode = 1;
							pack.parameterName = this.Text + "_inputs";
							pack.address = 0;
						}
					}
				}
				base.Dsp.Write(pack);
				CalculateTF();
			}
			catch
			{
				throw;
			}
		}    
	
		public override void CalculateTF()
		{
			AlgDataStructure agds;
			result = null;
			int channels = 2;
			data = new Analog.ComplexN.ComplexArr[channels];
			result = new Analog.ComplexN.ComplexArr[channels];

			for (int r = 0; r < RepCount; r++)
			{
				agds = (AlgDataStructure)gendataarr[r];
				for (int c =	0;	c <	channels;	c++)
				{
					// Inputs follow the two outputs in channel pairs: repetition r, channel c
					// reads Pins[2*(r+1)+c], so repetition 0 uses pins 2 and 3, and repetition 1
					// uses pins 4 and 5.
					if (((Analog.BaseLib.Pin.BasePin) Pins[channels * (r + 1) + c]).TFarr != null)
					{
						data[c]= new Analog.ComplexN.ComplexArr(((Analog.BaseLib.Pin.BasePin) Pins[channels * (r + 1) + c]).TFarr.WArr);
						data[c] += ((Analog.BaseLib.Pin.BasePin) Pins[channels * (r + 1) + c]).TFarr;
						
						// Each channel's sum starts from the first connected input on that
						// channel, independently of the other channel.
						if(result[c]==null)
							result[c] = new Analog.ComplexN.ComplexArr(data[c].WArr);					
	
						state = new Analog.ComplexN.ComplexArr(data[c].WArr, 0.0);
						// Weights this channel's response by the repetition's scale and adds it
						// into that channel's sum.
						result[c] += state * agds.scale * data[c];
					}
				}
			}

			// Only channels that received at least one input response are updated and forwarded.
			for (int c = 0; c < channels; c++)
			{
				if (result[c] != null)
				{
					((Analog.BaseLib.Pin.BasePin) Pins[c]).TFarr = result[c];
					((Analog.BaseLib.Pin.BasePin) Pins[c]).SendToOpposedPin();
				}
			}

		}

		public override bool SetFS()
		{
			bool retval =	base.SetFS();
			// Clears the cached array after base.SetFS runs; CalculateTF always rebuilds it before
			// use.
			state = null;
			return retval;
		}


		public override System.Collections.ArrayList Code
		{
			get
			{
				System.Collections.ArrayList retVal = new System.Collections.ArrayList();
				retVal.Add("#include <def21160.h>");
				retVal.Add("\t.SECTION/DM data1;");
				for (int n=0; n<this.PinCount;++n)
				{
					if((Pins[n] as Analog.BaseLib.Pin.BasePin).Direction == Analog.BaseLib.Pin.BasePin.PinDirection.Input)
					{
						// Finding an input pin consumes it and the next pin through n++, so one
						// stereo input declares both channels. With pins out1, out2, inL, inR, n=2
						// emits inL and inR, and the loop resumes at n=4.
						retVal.Add("\t.VAR/CIRC  _" + (Pins[n++] as Analog.BaseLib.Pin.BasePin).Name + ";");
						retVal.Add("\t.VAR/CIRC  _" + (Pins[n] as Analog.BaseLib.Pin.BasePin).Name + ";");
						retVal.Add("\t.VAR/DM/CIRC/RAMDATA _" + this.Text + "_inputs = 0;");
						retVal.Add("\t.VAR/DM/CIRC/RAMDATA _" + this.Text + "_states = 0;");
						retVal.Add("");
					}
				}

				return retVal;
			}
		}

		private class AlgDataStructure
		{
			public double scale;
		}
	}


	[Serializable]
	[TreeToolBoxAtt("Multiplexers.Switch.No Slew (Standard).6 Ch")]
	[AlgFriendlyName("6 Channel Mux")]
	[PinNameAtt(new string[] {"Input", "Input", "Input", "Input", "Input", "Input"}, new string[] {"Output ch1", "Output ch2", "Output ch3", "Output ch4", "Output ch5", "Output ch6"})]
	[Pins(6,6)]
	public class Mux6ChSwitch : BaseSharcAlgorithm, RALDARENCtrls.ISMux6, ISharcDSP, ISharc46xDSP
	{
		private	Analog.BaseLib.IC.FixInt32Package pack;
		private System.Collections.ArrayList gendataarr;

		public override long SizeState32Mem{get{return	0;}}
		public override long SizeState48Mem{get{return	0;}}
		public override long SizeParamMem{get{return	1;}}
		public override long SizeCirc32Mem{get{return	0;}}
		public override long SizeCirc48Mem{get{return	0;}}


		public override bool ReserveResources( int	b)
		{
			AlgDataStructure agds = new AlgDataStructure();
			gendataarr.Add(agds);
			return true;
		}
		public override void ReturnResources()
		{
			gendataarr.RemoveAt(gendataarr.Count - 1);
		}


		#region	Ctor and Serialization
		/// <summary>Creates a new object of this type</summary>
		public Mux6ChSwitch()
		{
			gendataarr = new System.Collections.ArrayList();
		}

		/// <summary>
		/// Desrializes this algorithm. See <see cref="System.Runtime.Serialization.ISerializable"/>.
		/// </summary>
		/// <param name="info">Serialization information parameter.</param>
		/// <param name="context">Serialization context parameter</param>
		public Mux6ChSwitch(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context):base(info,context)
		{
			gendataarr = new System.Collections.ArrayList();
		}
		#endregion


		/// <summary>Creates control object</summary>
		private void InitializePack(int rep)
		{
			pack = new	Analog.BaseLib.IC.FixInt32Package((object)this, (object) base.Dsp,"",32,0, -1, "_inputs");
		}

		public override void ReceiveData(System.Collections.ArrayList dataarr, int repcount)
		{
			try
			{
				InitializePack(dataarr.Count);
				{
					AlgDataStructure agds;
					for (int r	=	0;	r	<	dataarr.Count;	r++)
					{
						agds = (AlgDataStructure)gendataarr[r];
						agds.scale = (double)dataarr[r];
						if ((double)dataarr[r] != 0)
						{
							pack.DoubleValue = (double)r;
							pack.mode = 1;
							pack.parameterName = this.Text + "_inputs";
							pack.address = 0;
						}
					}
				}
				base.Dsp.Write(pack);
				// This class does not override CalculateTF, so the inherited BaseSharcAlgorithm
				// version runs here.
				CalculateTF();
			}
			catch
			{
				throw;
			}
		}    
	
		public override System.Collections.ArrayList Code
		{
			get
			{
				System.Collections.ArrayList retVal = new System.Collections.ArrayList();
				retVal.Add("#include <def21160.h>");
				retVal.Add("\t.SECTION/DM data1;");
				for (int n=0; n<this.PinCount;++n)
				{
					if((Pins[n] as Analog.BaseLib.Pin.BasePin).Direction == Analog.BaseLib.Pin.BasePin.PinDirection.Input)
					{
						// Each input pin found starts a group of six consumed through n++. The
						// first two names become .VAR/CIRC lines, as do the next four, and five
						// empty strings follow the data declarations. With
						// pins 0 to 5 as outputs, n=6 covers pins 6 to 11 and the loop resumes at
						// 12.
						retVal.Add("\t.VAR/CIRC  _" + (Pins[n++] as Analog.BaseLib.Pin.BasePin).Name + ";");
						retVal.Add("\t.VAR/CIRC  _" + (Pins[n++] as Analog.BaseLib.Pin.BasePin).Name + ";");
						retVal.Add("\t.VAR/CIRC  _" + (Pins[n++] as Analog.BaseLib.Pin.BasePin).Name + ";");
						retVal.Add("\t.VAR/CIRC  _" + (Pins[n++] as Analog.BaseLib.Pin.BasePin).Name + ";");
						retVal.Add("\t.VAR/CIRC  _" + (Pins[n++] as Analog.BaseLib.Pin.BasePin).Name + ";");
						retVal.Add("\t.VAR/CIRC  _" + (Pins[n] as Analog.BaseLib.Pin.BasePin).Name + ";");
						retVal.Add("\t.VAR/DM/CIRC/RAMDATA _" + this.Text + "_inputs = 0;");
						retVal.Add("\t.VAR/DM/CIRC/RAMDATA _" + this.Text + "_states = 0;");
						retVal.Add("");
						retVal.Add("");
						retVal.Add("");
						retVal.Add("");
						retVal.Add("");
					}
				}

				return retVal;
			}
		}

		// Same per-repetition weight holder as in the other blocks, filled by ReceiveData.
		private class AlgDataStructure
		{
			public double scale;
		}
	}
}
