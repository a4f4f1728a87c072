/*
 * Turns each stage's equalizer settings into five second-order coefficients, writes them to the
 * processor's parameter memory, and cascades all stages into the frequency response of both
 * channels. Each ReserveResources call appends one coefficient record and ReturnResources drops
 * the last one. ReceiveData fills the record for one stage index and writes its five words, then
 * CalculateTF multiplies each input pin's response by every stage and passes the result to the
 * matching output pin. SetFS clears the cached delay arrays so they are rebuilt at the new rate.
 * Code emits straight-line assembly for one stage and a hardware loop for several.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Analog.ComplexN;
using Analog.Data;

using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;

namespace SharcPubLib
{
	[Serializable]
	[PinNameAtt(new string[] {"Ch1 Input", "Ch2 Input"}, new string[] {"Ch1 Output", "Ch2 Output"})]
	[AlgFriendlyName("2 Channel Single Precision Floating Point")]
	[TreeToolBoxAtt("Second Order.Single Precision.2 Ch")]
	[PinsAttribute(2, 2)]
	public class GenSecOrderFilt2Ch : BaseSharcAlgorithm, RALDARENCtrls.IEQ, ISharcDSP, ISharc46xDSP
	{
		// Per-channel responses, rebuilt on every CalculateTF call.
		private ComplexArr[] data;
		protected ArrayList gendataarr;
		// Built lazily from the first available frequency grid and reused until SetFS clears them.
		private ComplexArr zminusone;
		private ComplexArr zminustwo;
		private ComplexArr result;
		// Recreated on every ReceiveData call, so it only holds the last stage written.
		protected Analog.BaseLib.IC.FloatPackage[] packarr;

		#region Memory
		// ReceiveData indexes these records by stage number, so records must be reserved in stage
		// order before any stage is updated.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool ReserveResources(int b)
		{
			AlgDataStructure d = new AlgDataStructure();
			gendataarr.Add(d);
			
			return true;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReturnResources()
		{
			// ArrayList.RemoveAt throws ArgumentOutOfRangeException if no record is left.
			gendataarr.RemoveAt(gendataarr.Count - 1); 
		}


		public override long SizeState32Mem
		{
			get
			{
				return 0;
			}
		}

		public override long SizeState48Mem
		{
			get
			{
				return 0;
			}
		}

		public override long SizeParamMem
		{
			get
			{
				// Five coefficient words per stage, so RepCount 3 needs 15 words.
				return RepCount * 5;
			}
		}

		public override long SizeCirc32Mem
		{
			get
			{
				return 0;
			}
		}

		public override long SizeSIMDCirc32Mem
		{
			get
			{
				// For example, RepCount 2 gives 6 + 8 = 14 words.
				return 6 + RepCount * 4;
			}
		}

		public override long SizeCirc48Mem
		{
			get
			{
				return 0;
			}
		}
		#endregion

		public GenSecOrderFilt2Ch() : base()
		{
			gendataarr = new ArrayList();
		}


		/// <summary>
		/// Use serilization constructor for creating of new object from existing file 
		/// </summary>
		public GenSecOrderFilt2Ch(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// The record list always starts empty here, so stages must be reserved again after
			// loading.
			gendataarr = new ArrayList();
		}
		
		
		
		#region Methods

		// All five packages share the stage index rep and differ only in their names.
		protected void InitializePack(int rep)
		{
			packarr = new Analog.BaseLib.IC.FloatPackage[5];
		  
			packarr[0] = new Analog.BaseLib.IC.FloatPackage(this, Dsp, "", rep, "fib0");
			packarr[1] = new Analog.BaseLib.IC.FloatPackage(this, Dsp, "", rep, "fib1");
			packarr[2] = new Analog.BaseLib.IC.FloatPackage(this, Dsp, "", rep, "fib2");
			packarr[3] = new Analog.BaseLib.IC.FloatPackage(this, Dsp, "", rep, "fib3");
			packarr[4] = new Analog.BaseLib.IC.FloatPackage(this, Dsp, "", rep, "fib4");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReceiveData(ArrayList rarr, int repcount)
		{
			AlgDataStructure g = gendataarr[repcount] as AlgDataStructure;

			// Coefficients are derived from the settings at the current sample rate FS.
			WeldeLin.FilterCoefficients coef = RALDARENCtrls.EQAlg.GetCoef(rarr, FS);

			bool invert = false;
			bool enabled = true;
			int cellIndex = _algCellIdx;
			int offset = 0;

			try
			{
				InitializePack(repcount);

				// Summing the repeat lengths of earlier cells makes offset + repcount select this
				// stage's settings entry. For example, if the earlier lengths are 3 and 1, the
				// offset is 4 and stage 0 reads entry 4.
				if (cellIndex > 0)
				{
					for (int n = 0; n < cellIndex; n++)
					{
						offset += _cell.UIs.RepeatLength(n);
					}
				}

				// A missing entry, or one that is not UIData, keeps the defaults: invert false and
				// enabled true.
				if (_cell.UIs.GetUIRep(offset + repcount)["Invert"] is UIData)
					invert = (bool)(_cell.UIs.GetUIRep(offset + repcount)["Invert"] as UIData).Data;

				if (_cell.UIs.GetUIRep(offset + repcount)["Enable"] is UIData)
					enabled = (bool)(_cell.UIs.GetUIRep(offset + repcount)["Enable"] as UIData).Data;

				// Negating only the numerator terms flips the output's sign and leaves the poles
				// unchanged.
				if (invert && enabled)
				{
					coef.B0 = -coef.B0;
					coef.B1 = -coef.B1;
					coef.B2 = -coef.B2;
				}

				// Stage n occupies words 5n to 5n+4, so stage 1 uses addresses 5 to 9.
				packarr[0].DoubleValue = coef.B0;
				packarr[0].mode = 1;
				packarr[0].parameterName = Text + "_B0_" + (repcount + 1).ToString();
				packarr[0].address = (uint) (5 * repcount + 0);
				g.b0 = packarr[0].TruncatedValue;

				packarr[1].DoubleValue = coef.B1;
				packarr[1].mode = 1;
				packarr[1].parameterName = Text + "_B1_" + (repcount + 1).ToString();
				packarr[1].address = (uint) (5 * repcount + 1);
				g.b1 = packarr[1].TruncatedValue;

				packarr[2].DoubleValue = coef.B2;
				packarr[2].mode = 1;
				packarr[2].parameterName = Text + "_B2_" + (repcount + 1).ToString();
				packarr[2].address = (uint) (5 * repcount + 2);
				g.b2 = packarr[2].TruncatedValue;

				// The feedback coefficients are written negated. Negating the truncated value
				// again gives the record the same sign as coef.A1, but at the stored precision.
				packarr[3].DoubleValue = -coef.A1;
				packarr[3].mode = 1;
				packarr[3].parameterName = Text + "_A1_" + (repcount + 1).ToString();
				packarr[3].address = (uint) (5 * repcount + 3);
				g.a1 = -packarr[3].TruncatedValue;

				packarr[4].DoubleValue = -coef.A2;
				packarr[4].mode = 1;
				packarr[4].parameterName = Text + "_A2_" + (repcount + 1).ToString();
				packarr[4].address = (uint) (5 * repcount + 4);
				g.a2 = -packarr[4].TruncatedValue;

				Dsp.Write(packarr);
			}
			catch
			{
				// On any failure the stage's record is zeroed and the error is rethrown, so
				// CalculateTF is skipped for this update.
				g.a1 = 0;
				g.a2 = 0;
				g.b0 = 0;
				g.b1 = 0;
				g.b2 = 0;
				throw new ArgumentOutOfRangeException("", "In the/a " + Text + " Param memory");
				//All the params go to 0
			}
			// The response is recomputed after every stage update.
			CalculateTF();
		}

		public override void CalculateTF()
		{
			data = new ComplexArr[2];

			// Pins 0 and 1 are the inputs and pins 2 and 3 are the matching outputs.
			for (int i = 0; i <= 1; i++)
			{
				data[i] = Pins[i].TFarr;
				// A channel with no incoming response leaves its output pin unchanged.
				if (Pins[i].TFarr != null)
				{
					// The delay arrays come from whichever channel first has a response and are
					// reused for the other channel.
					if (zminusone == null || zminustwo == null || result == null)
					{
						zminusone = new ComplexArr(data[i].WArr, -1);
						zminustwo = new ComplexArr(data[i].WArr, -2);
						result = new ComplexArr(data[i].WArr);
					}
					// The stages are cascaded by multiplying their responses in record order.
					for (int gen = 0; gen < gendataarr.Count; gen++)
					{
						AlgDataStructure g = gendataarr[gen] as AlgDataStructure;
						data[i] = data[i] * (result.Polinomial(g.a1, g.a2, g.b0, g.b1, g.b2, zminusone, zminustwo)); 
					}

					Pins[i + 2].TFarr = data[i];
					Pins[i + 2].SendToOpposedPin();
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool SetFS()
		{
			// Clearing the cache forces the next CalculateTF to rebuild the delay terms on the new
			// frequency grid.
			bool b = base.SetFS();
			zminusone = null;
			zminustwo = null;
			result = null;
			return b;
		}

		#region Code Generation
		public override ArrayList Code
		{
			get
			{
				ArrayList list = new ArrayList();
				bool first = true;

				#region NORMAL
				// A single stage gets straight-line code, while several stages use the hardware
				// loop below.
				if (RepCount == 1)
				{
					for (int i = 0; i < PinCount; i++)
					{
						if ((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
						{
							if (first)
							{
								// The first input goes to f8. The second goes to f9 and is then
								// copied to s8, so it runs on the second processing element while
								// PEYEN is set.
								list.Add("\tf8 = dm(" + (Pins[i] as BasePin).Name + ");");
								first = false;
							}
							else
							{
								list.Add("\tf9 = dm(" + (Pins[i] as BasePin).Name + ");");
								list.Add("\ts8 = f9;");
								list.Add("\tnop;");
								if (Dsp is ISharc46xDSP)
									list.Add("\tnop;");
							}
						}
					}

					list.Add("\tbit set mode1 PEYEN;");
					// Five reads through i12 with step m14 fetch the stage's five coefficient
					// words in address order.
					list.Add("\tf4 = pm(i12, m14);");
					list.Add("\tf12 = f8 * f4, f4 = pm(i12, m14);");
					list.Add("\tf13 = f4 * f2, f4 = pm(i12, m14);");
					list.Add("\tf12 = f12 + f13, f13 = f4 * f3, f4 = pm(i12, m14);");
					list.Add("\tf12 = f12 + f13, f13 = f4 * f0, f4 = pm(i12, m14);");
					// Moving f2 to f3 and then f8 to f2 leaves the current and previous inputs in
					// place for the next sample.
					list.Add("\tf12 = f12 + f13, f13 = f4 * f1, f3 = f2;");
					list.Add("\tf12 = f12 + f13, f2 = f8;");
					list.Add("\tbit clr mode1 PEYEN;");
					list.Add("\trts;");
					list.Add("\tnop;");
					if (Dsp is ISharc46xDSP)
						list.Add("\tnop;");

					return list;
				}
				#endregion

				#region SIMD
				for (int i = 0; i < PinCount; i++)
				{
					if ((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
					{
						if (first)
						{
							list.Add("\tf8 = dm(" + (Pins[i] as BasePin).Name + ");");
							first = false;
						}
						else
						{
							list.Add("\tf9 = dm(" + (Pins[i] as BasePin).Name + ");");
							list.Add("\ts8 = f9;");
						}
					}
				}

				list.Add("\tbit set mode1 PEYEN;");
				if (Dsp is ISharc46xDSP)
					list.Add("\tnop;");
				list.Add("\ti12 = my_coef;");
				list.Add("\ti4 = my_state;");
				list.Add("\tf4 = pm(i12, m14);");
				// The loop body runs RepCount times and ends at the label built from Text.
				list.Add("\tlcntr = " + RepCount.ToString() + ", do " + Text + "_end until lce;");
				list.Add("\tf2 = dm(i4, m6);");
				list.Add("\tf3 = dm(i4, m6);");
				list.Add("\tf12 = f8 * f4, f4 = pm(i12, m14);");
				list.Add("\tf12 = f12 + f13, f2 = f8;");
				list.Add(Text + "_end:");
				list.Add("\tf8 = f12;");
				list.Add("\tbit clr mode1 PEYEN;");
				list.Add("\tnop;");
				list.Add("\trts;");
				list.Add("\tnop;");
				if (Dsp is ISharc46xDSP)
					list.Add("\tnop;");
				#endregion

				return list;
			}
		}
		#endregion

		#endregion

		// Holds one stage's coefficients with the same signs that GetCoef returns. All fields are
		// zero after a failed update.
		protected class AlgDataStructure
		{
			public double a1;
			public double a2;
			public double b0;
			public double b1;
			public double b2;
		}
	}
}
