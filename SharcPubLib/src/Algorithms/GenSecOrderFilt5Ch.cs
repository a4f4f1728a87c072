/*
 * Implements a five-channel cascade of second-order filter sections, where each reserved
 * repetition holds one section whose coefficients are shared by all five channels.
 * ReserveResources and ReturnResources grow and shrink the per-repetition coefficient list.
 * ReceiveData turns one repetition's settings into coefficients, writes them to the processor and
 * keeps the truncated values. CalculateTF then multiplies each input pin's response by every
 * section and passes it to the matching output pin. The z^-1, z^-2 and result arrays are cached on
 * the first available frequency grid until SetFS clears them, and Code emits the register defines
 * and instructions, in a loop form when there is more than one repetition.
 */
namespace SharcPubLib
{
	using Analog.BaseLib;
	using Analog.Data;
	using Analog.ComplexN;
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Runtime.Serialization;
	using System.Windows.Forms;
	using System.Collections;
	using Analog.BaseLib.Pin;
	using Analog.BaseLib.Algorithm;
	using Analog.BaseLib.IC;
	using RALDARENCtrls;
	using WeldeLin;

	/// <summary>
	///  Five channel single precision second order filter algorithm.
	/// </summary>
	[AlgFriendlyName("5 Channel Single Precision Floating Point")]
	[PinsAttribute(5,5)]
	[PinNameAtt(new string[]{"Ch1 Input", "Ch2 Input", "Ch3 Input", "Ch4 Input", "Ch5 Input"},new string[]{"Ch1 Output", "Ch2 Output", "Ch3 Output", "Ch4 Output", "Ch5 Output"})]	
	[TreeToolBoxAtt("Second Order.Single Precision.5 Ch")]
	[Serializable]
	public class GenSecOrderFilt5Ch: BaseSharcAlgorithm, IEQ, ISharcDSP, ISharc46xDSP
	{
		// One AlgDataStructure per reserved repetition, indexed by the repcount that ReceiveData
		// receives and walked in order by CalculateTF.
		private ArrayList gendataarr;
		// Rebuilt on every ReceiveData call; element k carries coefficient k of the section being
		// written.
		private FloatPackage[] packarr;
		// Per-channel responses rebuilt by CalculateTF in slots 0 to 4.
		private ComplexArr[] data;
		// Built lazily from the first connected input's frequency grid and reused for every
		// channel and section; SetFS sets them to null to force a rebuild.
		private ComplexArr zminusone, zminustwo, result;

		/// <summary>
		/// Size of the 32-bit state space for this algorithm 
		/// </summary>
		public override long SizeState32Mem
		{ get { return 1; } }

		/// <summary>
		/// Size of the 40-bit state space for this algorithm 
		/// </summary>
		public override long SizeState48Mem
		{ get { return 0; } }

		/// <summary>
		/// Size of the parameter space for thsi algorithm
		/// </summary>
		public override long SizeParamMem
		{ get { return this.RepCount*5; } }

		/// <summary>
		/// Size of the 32-bit Circular Buffer Locations
		/// </summary>
		public override long SizeCirc32Mem
		{ get { return 0; } }

		/// <summary>
		/// Size of the SIMD 32-bit Circular Buffer Locations
		/// </summary>
		public override long SizeSIMDCirc32Mem
		{ get { return 18+this.RepCount*12; } }

		/// <summary>
		/// Size of the 40-bit Circular Buffer Locations
		/// </summary>
		public override long SizeCirc48Mem
		{ get { return 0; } }

		/// <summary>
		/// number of Scratch Uses
		/// </summary>
		public override long SizeScratchMem
		{ get { return 6; } }

		/// <summary>
		/// Constructor, does nothing special
		/// </summary>
		public GenSecOrderFilt5Ch()
		{
			// Starts with no sections; ReserveResources adds them.
			gendataarr = new ArrayList();
		}

		/// <summary>
		/// deserialize
		/// </summary>
		/// <param name="info">Serialized Info</param>
		/// <param name="context">Streaming Context</param>
		public GenSecOrderFilt5Ch(SerializationInfo info, StreamingContext context):
			base(info, context)
		{
			// The coefficients are not read from info, so after deserialization the list is empty
			// until ReserveResources and ReceiveData run again.
			gendataarr = new ArrayList();
		}

		/// <summary>
		/// Reserve Resources on the algorithm
		/// </summary>
		/// <param name="b">Buffer index</param>
		/// <returns>true if space is available</returns>
		public override bool ReserveResources(int b)
		{
			AlgDataStructure gendata = new AlgDataStructure();

			// The list position taken here becomes the repcount that ReceiveData later uses for
			// this section.
			gendataarr.Add(gendata);

			return true;
		}

		/// <summary>
		/// Return the reserved resources
		/// </summary>
		public override void ReturnResources()
		{
			// Removes the most recently reserved section, so reserve and return pair in stack
			// order; on an empty list RemoveAt(-1) throws ArgumentOutOfRangeException.
			gendataarr.RemoveAt(gendataarr.Count-1);

		}

		// Creates fresh packages for the five coefficients of repetition rep; the letters c to g
		// are passed through as given.
		private void InitializePack(int rep)
		{
			packarr = new FloatPackage[5];
			packarr[0] = new FloatPackage(this, Dsp, "", rep, "c");
			packarr[1] = new FloatPackage(this, Dsp, "", rep, "d");
			packarr[2] = new FloatPackage(this, Dsp, "", rep, "e");
			packarr[3] = new FloatPackage(this, Dsp, "", rep, "f");
			packarr[4] = new FloatPackage(this, Dsp, "", rep, "g");
		}

		/// <summary>
		/// Receive coefficients for generator
		/// </summary>
		/// <param name="rarr">Coefficients</param>
		/// <param name="repcount">value to index into the array list</param>
		public override void ReceiveData(ArrayList rarr, int repcount)
		{
			// This cast sits outside the try, so an invalid repcount throws straight from
			// ArrayList instead of reaching the catch below.
			AlgDataStructure gendata = (AlgDataStructure)gendataarr[repcount];

			FilterCoefficients coefarr = EQAlg.GetCoef(rarr, FS);

			// Defaults used when the UI entry lacks a setting: if only Invert is present and
			// true, the numerator is still negated because invertOutput stays true.
			bool phaseInvert = false;
			bool invertOutput = true;

			int i, loc = 0;

			// loc sums the repeat lengths of the cells before this one, so loc+repcount addresses
			// this repetition's UI entry; for example, with index 2 and earlier lengths 1 and 3,
			// loc is 4 and repetition 1 reads entry 5.
			i = _algCellIdx;

			try
			{
				InitializePack(repcount);

				if(i > 0)
				{
					for(int ii = 0; ii < i; ii++)
					{
						loc += _cell.UIs.RepeatLength(ii);
					}
				}

				if(_cell.UIs.GetUIRep(loc+repcount)["Invert"] is UIData)
					phaseInvert = (bool)((_cell.UIs.GetUIRep(loc+repcount)["Invert"]as UIData).Data);

				if(_cell.UIs.GetUIRep(loc+repcount)["InvertOutput"] is UIData)
					invertOutput = (bool)((_cell.UIs.GetUIRep(loc+repcount)["InvertOutput"]as UIData).Data);

				// Negating only b0, b1 and b2 flips the sign of the whole response and leaves the
				// poles unchanged.
				if(phaseInvert)
				{
					if(invertOutput)
					{
						coefarr.B0 = -coefarr.B0;
						coefarr.B1 = -coefarr.B1;
						coefarr.B2 = -coefarr.B2;
					}
				}

				// The five coefficients go to consecutive parameter words starting at 5*repcount,
				// matching SizeParamMem of RepCount*5, so repetition index 2 uses addresses 10 to
				// 14. gendata keeps the truncated value so the computed response matches what the
				// processor holds.
				packarr[0].DoubleValue = coefarr.B0;
				packarr[0].mode = 0x1;
				packarr[0].parameterName = this.Text + "_K_"+(repcount+1).ToString();
				packarr[0].address = (uint)(5*repcount);
				gendata.b0 = packarr[0].TruncatedValue;

				packarr[1].DoubleValue = coefarr.B1;
				packarr[1].mode = 0x1;
				packarr[1].parameterName = this.Text + "_K_"+(repcount+1).ToString();
				packarr[1].address = (uint)(5*repcount+1);
				gendata.b1 = packarr[1].TruncatedValue;

				packarr[2].DoubleValue = coefarr.B2;
				packarr[2].mode = 0x1;
				packarr[2].parameterName = this.Text + "_K_"+(repcount+1).ToString();
				packarr[2].address = (uint)(5*repcount+2);
				gendata.b2 = packarr[2].TruncatedValue;

				// The feedback terms are written negated, and the stored a1 and a2 negate the
				// truncated value back, so gendata keeps A1 and A2 in the sign GetCoef returned.
				packarr[3].DoubleValue = -coefarr.A1;
				packarr[3].mode = 0x1;
				packarr[3].parameterName = this.Text + "_K_"+(repcount+1).ToString();
				packarr[3].address = (uint)(5*repcount+3);
				gendata.a1 = -packarr[3].TruncatedValue;

				packarr[4].DoubleValue = -coefarr.A2;
				packarr[4].mode = 0x1;
				packarr[4].parameterName = this.Text + "_K_"+(repcount+1).ToString();
				packarr[4].address = (uint)(5*repcount+4);
				gendata.a2 = -packarr[4].TruncatedValue;

				// All five packages are written in one call.
				Dsp.Write(packarr);
			}
			catch
			{
				// Any failure above, including one in Dsp.Write, leaves this section zeroed, and
				// the throw skips CalculateTF.
				gendata.a1 = 0;
				gendata.a2 = 0;
				gendata.b0 = 0;
				gendata.b1 = 0;
				gendata.b2 = 0;
				throw new System.ArgumentOutOfRangeException("", "Put some error message in here!");
			}
			// Recomputes every channel, because one section's coefficients affect all five
			// outputs.
			CalculateTF();
		}

		/// <summary>
		/// Calculate the transfer function
		/// </summary>
		public override void CalculateTF()
		{
			data = new ComplexArr[6];

			for(int i = 0; i < 5; i++)
			{
				// Pins 0 to 4 are inputs and pin i+5 is the output for input i; an input with no
				// response leaves its output pin untouched.
				data[i] = ((BasePin)Pins[i]).TFarr;
				if(((BasePin)Pins[i]).TFarr != null)
				{
					// The cache is built once per sample rate on the first available grid, and
					// later channels reuse it.
					if(zminustwo == null || zminusone == null || result == null)
					{
						this.zminusone = new ComplexArr(data[i].WArr, -1);
						this.zminustwo = new ComplexArr(data[i].WArr, -2);
						this.result = new ComplexArr(data[i].WArr);
					}
					// Sections are applied in reservation order; multiplying their responses
					// cascades them, so with two sections the output is input times H1 times H2.
					for(int rep = 0; rep < gendataarr.Count; rep++)
					{
						data[i] = data[i]*this.result.Polinomial(
							((AlgDataStructure)gendataarr[rep]).a1,
							((AlgDataStructure)gendataarr[rep]).a2,
							((AlgDataStructure)gendataarr[rep]).b0,
							((AlgDataStructure)gendataarr[rep]).b1,
							((AlgDataStructure)gendataarr[rep]).b2,
							this.zminusone,
							this.zminustwo);
					}
					((BasePin)Pins[i+5]).TFarr = data[i];
					((BasePin)Pins[i+5]).SendToOpposedPin();
				}
			}
		}

		/// <summary>
		/// Set the sample rate of the pins of the moduel
		/// </summary>
		/// <returns>true passes to children, false does not</returns>
		/// <remarks>if true is returned then all pins with this as thier parent will get setFS() called on them</remarks>
		public override bool SetFS()
		{
			bool rtn = base.SetFS();

			
			// Clearing the cache makes the next CalculateTF rebuild the z arrays on the grid for
			// the new sample rate.
			zminusone = null;
			zminustwo = null;
			result = null;
			return rtn;
		}

		/// <summary>
		/// Data structure holding the filter coefficients of one repetition
		/// </summary>
		private class AlgDataStructure
		{
			public double a1, a2, b0, b1, b2;
		}

		/// <summary>
		/// Gets the code that represents the assembly of this algorithm
		/// </summary>
		public override ArrayList Code
		{
			get
			{
				ArrayList rtnval = new ArrayList();

				// A single section uses straight-line code, while more sections use a hardware
				// loop that runs RepCount times.
				if (this.RepCount == 1)
				{
					// On the first input pin, the loop maps five consecutive pin names to r4, r0,
					// r8, r12 and r14 and advances i past them, so the five inputs are expected to
					// be adjacent.
					for(int i = 0; i < PinCount; i++)
					{
						if(((BasePin)Pins[i]).Direction==BasePin.PinDirection.Input)
						{
							rtnval.Add("#define "+((BasePin)Pins[i++]).Name+" r4");
							rtnval.Add("#define "+((BasePin)Pins[i++]).Name+" r0");
							rtnval.Add("#define "+((BasePin)Pins[i++]).Name+" r8");
							rtnval.Add("#define "+((BasePin)Pins[i++]).Name+" r12");
							rtnval.Add("#define "+((BasePin)Pins[i]).Name+" r14");
							rtnval.Add(" ");
							rtnval.Add("I5 = r8;");
							// The I12 line is emitted only when the Dsp object implements
							// ISharc46xDSP.
							if( (Dsp as ISharc46xDSP) != null)
								rtnval.Add("I12 = r0;");
							rtnval.Add("I13 = r0;");
							rtnval.Add("I14 = I13;");
						}
					}
					// Labels and memory symbols are prefixed with the block's Text, so several
					// instances can share one program without name clashes.
					rtnval.Add("F0 = dm("+this.Text+"_MEM_1_32);");
					rtnval.Add("F2 = pm(i1, m1), F8 = pm(i1, m1);");

					rtnval.Add("F3 = DM(I5,M1), F7 = dm(i7, m1);");
					rtnval.Add("F10 = PM(I1,M1);");
					rtnval.Add("F0 = F3*F2, F6 = F8*F7, dm(i14, m1) = F12;");
					rtnval.Add("F12 = F0-F6, F4 = PM(I1,M1);");
					rtnval.Add("F1 = MRF, F12 = F8*F12, dm(i14, m1) = F12;");
					rtnval.Add("F2 = pm(i1, m1), F0 = MRF+F12, F8 = pm(i1, m1) , DM(I7,M1)=F12;");
					rtnval.Add("F8 = F7+F0, F0 = F3*F4,  dm(i13, m1) = F12;");
					rtnval.Add(this.Text+"_end: nop;");
					rtnval.Add("F1 = MRF,F12 = F8*F10,  DM(I5,M1)=F12;");
					rtnval.Add("F12 = F0-F1, DM(I13, m1) = F12;");
					rtnval.Add(" ");
				}
				else
				{
					for(int i = 0; i < PinCount; i++)
					{
						if(((BasePin)Pins[i]).Direction==BasePin.PinDirection.Input)
						{
							rtnval.Add("#define "+((BasePin)Pins[i++]).Name+" r4");
							rtnval.Add("#define "+((BasePin)Pins[i++]).Name+" r0");
							rtnval.Add("#define "+((BasePin)Pins[i++]).Name+" r8");
							rtnval.Add("#define "+((BasePin)Pins[i++]).Name+" r12");
							rtnval.Add("#define "+((BasePin)Pins[i]).Name+" r14");
							rtnval.Add(" ");

							if( (Dsp as ISharc46xDSP) != null)
								rtnval.Add("I12 = r0;");
							rtnval.Add("I13 = r0;");
							rtnval.Add("I14 = I13;");
						}
					}
					rtnval.Add("I5 = r8;");
					rtnval.Add("F0 = dm("+this.Text+"_MEM_1_32);");
					rtnval.Add("F1 = pm(i1, m1), F9 = pm(i1, m1);");
					rtnval.Add("I7 = r12;");
					rtnval.Add("nop;");
					// The loop runs once per section, so RepCount 3 emits lcntr = 3.
					rtnval.Add("lcntr = "+this.RepCount+", do "+this.Text+"_loop until lce;");
					rtnval.Add("F2 = DM(I5,M1), F8 = dm(i7, m1), f7 = pm(i1, m1), f11 = pm(i1, m1);");
					rtnval.Add("F10 = PM(I1,M1), F12 = F7, f3 = f11, f8 = F7*f8, f9 = f3*f9, dm(i14, m1) = F8;");
					rtnval.Add("F12 = F9-F8, F4 = PM(I1,M1), f8 = f11, f9 = f7, f12 = f8*f12;");
					rtnval.Add("F1 = MRF, f3 = f8, f8 = f9, f11 = f11+f12;");
					rtnval.Add(this.Text+"_mid: nop;");
					rtnval.Add("f8 = f6+F11, f9 = f2*f10, f4 = f10, f12 = f3+F3, DM(I7,M1)=f11;");
					rtnval.Add("F9 = F2*F4, f11 = f9*f12, DM(I5,M1)=F9;");
					rtnval.Add(this.Text+"_loop: nop;");
					rtnval.Add("F11 = F9-F12, DM(I13, m1) = F11;");
					// Advances the coefficient pointer i1 by the total parameter count, for
					// example 20 words for four sections.
					rtnval.Add("modify(i1, "+(5*this.RepCount)+");");
					rtnval.Add(" ");
				}

				return rtnval;
			}
		}
	}
}
