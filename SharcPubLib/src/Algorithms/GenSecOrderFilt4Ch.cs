/*
 * Computes and writes the coefficients of a cascade of second-order sections, one section per
 * repetition, and models their effect on four independent channels. ReserveResources adds a
 * coefficient record for each repetition and ReturnResources removes the newest one. ReceiveData
 * turns the equalizer UI data into coefficients and negates the numerator when requested. It
 * writes five floats per repetition to parameter memory, keeps the truncated values and then calls
 * CalculateTF. CalculateTF multiplies each connected input's frequency response by every stored
 * section and sends it out. SetFS drops the cached delay terms, and Code emits assembly text that
 * differs for one repetition versus several.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Runtime.Serialization;

using Analog.Data;
using Analog.ComplexN;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;

namespace SharcPubLib
{
	[Serializable,
		PinNameAtt(new string[] { "Ch1 Input", "Ch2 Input", "Ch3 Input", "Ch4 Input" },
				new string[] { "Ch1 Output", "Ch2 Output", "Ch3 Output", "Ch4 Output" }),
		AlgFriendlyName("4 Channel Single Precision Floating Point"),
		Analog.BaseLib.Algorithm.Pins(4, 4),
		Analog.BaseLib.Algorithm.TreeToolBoxAtt("Second Order.Single Precision.4 Ch")]
	public class GenSecOrderFilt4Ch : BaseSharcAlgorithm, RALDARENCtrls.IEQ, ISharcDSP, ISharc46xDSP
	{
		// One AlgDataStructure per reserved repetition. ReceiveData indexes it by repcount and
		// CalculateTF walks all of it, so its length must cover every repcount passed in.
		private ArrayList gendataarr;

		// Holds coefficients after truncation to the written float format, with a1 and a2 in the
		// sign of coeff.A1 and coeff.A2. The negation applied for memory is undone here.
		private class AlgDataStructure
		{
			public double a1;
			public double a2;
			public double b0;
			public double b1;
			public double b2;
		}
		// Rebuilt on every ReceiveData call, holding b0, b1, b2, a1 and a2 in parameter-address
		// order.
		private FloatPackage[] packarr;
		private ComplexArr[] data;
		// The z^-1 and z^-2 terms and the polynomial helper are built lazily from the first
		// connected input's frequency grid. All four channels share them until SetFS clears them.
		private ComplexArr zminusone;
		private ComplexArr zminustwo;
		private ComplexArr result;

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
				// Five parameter words per repetition, matching addresses 5*repcount through
				// 5*repcount+4; for example, RepCount 3 needs 15 words.
				return this.RepCount * 5;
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

		public override long SizeSIMDCirc32Mem
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				// Fixed 12 words plus 8 per repetition; RepCount 2 gives 28.
				return 12 + this.RepCount * 8;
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

		public override long SizeScratchMem
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return 2;
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public GenSecOrderFilt4Ch():base()
		{
			this.gendataarr = new ArrayList();
		}

		// Deserializing constructor.
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public GenSecOrderFilt4Ch(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// Nothing is read back from info for the list, so it starts empty and refills through
			// ReserveResources.
			this.gendataarr = new ArrayList();
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override bool ReserveResources(int b)
		{
			AlgDataStructure AlgData;
			AlgData = new AlgDataStructure();
			// New records hold zero coefficients until ReceiveData fills them.
			this.gendataarr.Add(AlgData);
			return true;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void ReturnResources()
		{
			// Removes the newest record; on an empty list, RemoveAt(-1) throws
			// ArgumentOutOfRangeException.
			this.gendataarr.RemoveAt(this.gendataarr.Count-1);

		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void InitializePack(int rep)
		{
			this.packarr = new FloatPackage[5];
			packarr[0] = new FloatPackage(this, this.Dsp, "", rep, "b0");
			packarr[1] = new FloatPackage(this, this.Dsp, "", rep, "b1");
			packarr[2] = new FloatPackage(this, this.Dsp, "", rep, "b2");
			packarr[3] = new FloatPackage(this, this.Dsp, "", rep, "a1");
			packarr[4] = new FloatPackage(this, this.Dsp, "", rep, "a2");
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void ReceiveData(ArrayList rarr, int repcount)
		{
			AlgDataStructure AlgData;
			AlgData = (AlgDataStructure)this.gendataarr[repcount];
			// Coefficients come from the UI data and the current sample rate.
			WeldeLin.FilterCoefficients coeff = RALDARENCtrls.EQAlg.GetCoef(rarr, base.FS);
			
			// Invert defaults to false and REVERSE to true, so the numerator is negated only
			// when Invert is set and REVERSE is set or absent.
			bool gt = false;
			bool gf = true;

			int index = this._algCellIdx;
			int cells = 0;

			try
			{
				InitializePack(repcount);
				/////get correct configuration
				if (index > 0)
				{
					// Sums the repeat lengths of the cells before this one, so cells + repcount is
					// this repetition's flat UI index. For example, with earlier cells of lengths
					// 1 and 3 and repcount 0, it reads UI rep 4.
					for (int i = 0; i < index; i++)
					{
						cells = cells + _cell.UIs.RepeatLength(i);
					}
				}
				// A missing key, or one whose value is not UIData, keeps the default.
				if ((_cell.UIs.GetUIRep(cells + repcount)["Invert"] as Analog.Data.UIData) != null)
				{
					gt = (bool)(_cell.UIs.GetUIRep(cells + repcount)["Invert"] as Analog.Data.UIData).Data;
				}
				if ((_cell.UIs.GetUIRep(cells + repcount)["REVERSE"] as Analog.Data.UIData) != null)
				{
					gf = (bool)(_cell.UIs.GetUIRep(cells + repcount)["REVERSE"] as Analog.Data.UIData).Data;
				}
				if (gt)
				{
					if (gf)
					{
						// Negating all three b terms flips the sign of the response while leaving
						// its magnitude unchanged.
						coeff.B0 = -coeff.B0;
						coeff.B1 = -coeff.B1;
						coeff.B2 = -coeff.B2;
					}
				}

				// Address is 5*repcount plus the slot offset; repcount 2 puts b0 at 10 and a2 at
				// 14. The name suffix is repcount+1, so the first repetition's b0 is Text +
				// "_b01".
				packarr[0].DoubleValue = coeff.B0;
				packarr[0].mode = 1;
				packarr[0].parameterName = this.Text + "_b0" + (repcount + 1).ToString();
				packarr[0].address = (uint)(5 * repcount);
				// The truncated value is stored so the modeled response matches what the processor
				// holds.
				AlgData.b0 = packarr[0].TruncatedValue;

				packarr[1].DoubleValue = coeff.B1;
				packarr[1].mode = 1;
				packarr[1].parameterName = this.Text + "_b1" + (repcount + 1).ToString();
				packarr[1].address = (uint)(5 * repcount + 1);
				AlgData.b1 = packarr[1].TruncatedValue;

				packarr[2].DoubleValue = coeff.B2;
				packarr[2].mode = 1;
				packarr[2].parameterName = this.Text + "_b2" + (repcount + 1).ToString();
				packarr[2].address = (uint)(5 * repcount + 2);
				AlgData.b2 = packarr[2].TruncatedValue;
					
				// Memory receives -A1, and AlgData.a1 negates the truncated value back to A1's
				// sign.
				packarr[3].DoubleValue = -coeff.A1;
				packarr[3].mode = 1;
				packarr[3].parameterName = this.Text + "_a1" + (repcount + 1).ToString();
				packarr[3].address = (uint)(5 * repcount + 3);
				AlgData.a1 = -packarr[3].TruncatedValue;
					
				packarr[4].DoubleValue = -coeff.A2;
				packarr[4].mode = 1;
				packarr[4].parameterName = this.Text + "_a2" + (repcount + 1).ToString();
				packarr[4].address = (uint)(5 * repcount + 4);
				AlgData.a2 = -packarr[4].TruncatedValue;

				// All five coefficients of this repetition go out in one write.
				this.Dsp.Write(this.packarr);
			}
			catch
			{
				// Any failure above zeroes this repetition's record before throwing; the original
				// exception is discarded.
				AlgData.a1 = 0;
				AlgData.a2 = 0;
				AlgData.b0 = 0;
				AlgData.b1 = 0;
				AlgData.b2 = 0;
				throw new ArgumentOutOfRangeException("", "Sorry, but this Algorithm needs some information on it's memory mapping" +
					"\n 1 MEMORY AREA CAN NOT BE WRITTEN ON MORE THAN 1 BLOCK");
			}
			// Reached only when the write succeeded.
			this.CalculateTF();
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void CalculateTF()
		{
			// Pins 0 to 3 are inputs and pins i+4 are their outputs.
			data = new ComplexArr[4];
			for (int i = 0; i < 4; i++)
			{
				data[i] = (base.Pins[i] as BasePin).TFarr;
				// Channels without an incoming response are skipped, and their outputs are left
				// unchanged.
				if ((base.Pins[i] as BasePin).TFarr != null)
				{
					if (zminusone == null || zminustwo == null || result == null)
					{
						zminusone = new ComplexArr(data[i].WArr, -1.0);
						zminustwo = new ComplexArr(data[i].WArr, -2.0);
						result = new ComplexArr(data[i].WArr);
					}
					// Sections multiply in series, so every repetition applies to each of the four
					// channels.
					for (int j = 0; j < this.gendataarr.Count; j++)
					{
						data[i] = data[i] * result.Polinomial(((AlgDataStructure)this.gendataarr[j]).a1, ((AlgDataStructure)this.gendataarr[j]).a2, ((AlgDataStructure)this.gendataarr[j]).b0, ((AlgDataStructure)this.gendataarr[j]).b1, ((AlgDataStructure)this.gendataarr[j]).b2, zminusone, zminustwo);
					}
					(base.Pins[i + 4] as BasePin).TFarr = data[i];
					(base.Pins[i + 4] as BasePin).SendToOpposedPin();
				}
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override bool SetFS()
		{
			// The base result passes through, and the nulled arrays rebuild on the next
			// CalculateTF with the new grid.
			bool baseResult = base.SetFS();
			this.zminusone = null;
			this.zminustwo = null;
			this.result = null;
			return baseResult;
		}

		public override ArrayList Code
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				ArrayList code;
				code = new ArrayList();

				if (this.RepCount == 1)
				{
					for (int i = 0; i < base.PinCount; i++)
					{
						if ((this.Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
						{
							// The post-increments read pins i, i+1, i+2 and i+3 for one group, and
							// the loop step then moves to i+4.
							code.Add("	R2 = DM(^ "+(base.Pins[i++] as BasePin).Name +"_Ptr);");
							code.Add("	F2 = DM(" + (base.Pins[i++] as BasePin).Name + "_Ptr);");
							code.Add("	F2 = F2 + " + (base.Pins[i++] as BasePin).Name + "_Ptr);");
							code.Add("	F4 = DM(" + (base.Pins[i] as BasePin).Name + "_Ptr);");
							code.Add("	I0 = 4;");
							code.Add("	F4 = F4 + I0;						/*out Output_Ptr pointer*/");
							// This rounding line is emitted only for processors implementing
							// ISharc46xDSP.
							if (base.Dsp is ISharc46xDSP)
							{
								code.Add("	R15 = RND R15;");
							}
							code.Add("	DM(I0,M0) = F2;						/*Data Out*/");
						}
					}
					code.Add("	/*Stage " + base.Text + " Done*/");
					code.Add("	I0 = R2;");
					code.Add("	R2 = DM(I0,M0);					");
					code.Add("	R2 = DM(I0,M0);						");
					code.Add("		");
					code.Add("	R2 = 1;");
					code.Add("	CALL BiQuadLib;");
					code.Add("	R2 = 0;");
					code.Add("	/*CLEAR init*/");
					code.Add(base.Text + "_BqPtr) = R3;");
					code.Add("	/*Store the ptr in memory*/");
					code.Add("	/* Return the first pointer Address If more then 1 biquad we need to remeber the correct space */");
					if (base.Dsp is ISharc46xDSP)
					{
						code.Add("	R15 = RND R15;");
					}
				}
				else
				{
					for (int i = 0; i < this.PinCount; i++)
					{
						if ((this.Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
						{
							// Here i is advanced four times, so with the loop step the next pin
							// examined is i+5.
							code.Add("	R2 = DM(^" + (this.Pins[i++] as BasePin).Name + "_Ptr);");
							code.Add("	F2 = DM(" + (this.Pins[i++] as BasePin).Name + "_Ptr);");
							code.Add("	F2 = F2 + " + (this.Pins[i++] as BasePin).Name + "_Ptr);");
							code.Add("	F4 = DM(" + (this.Pins[i++] as BasePin).Name + "_Ptr);");
							code.Add("	I0 = 4;");
							// The offset is -5 per repetition; RepCount 3 emits "F4 = F4 + -15;".
							code.Add("	F4 = F4 + " + (-5 * this.RepCount).ToString() + ";");
							if (this.Dsp is ISharc46xDSP)
							{
								code.Add("	R15 = RND R15;");
							}
							code.Add("	DM(I0,M0) = F2;						/*Data Out*/");
						}
					}
					code.Add("		");
					code.Add("	/*Stage " + this.Text + " Done*/");
					code.Add("	R2 = DM(I0,M0); ");
					code.Add("	R2 = 1 ;");
					code.Add("	CALL BiQuadLib;");
					// With RepCount 3 and Text "EQ1", this emits "I0 = 3 + DM(^EQ1_BqCoeffPtr );".
					code.Add("	I0 = " + this.RepCount.ToString() + " + DM(^" + this.Text + "_BqCoeffPtr ); /** sizeof (float)  Store the coers pointer */");
					code.Add("	R2 = 0 ;");
					code.Add("	/*Update the ptr in memeory*/");
					code.Add("		");
					code.Add("	/*SET init*/");
					code.Add(this.Text + "_HwFirst) = R2; ");
					code.Add("	/*CLEAR init*/");
					code.Add("	/*Store the coers pointer*/");
					code.Add(this.Text + "_LwFirst) = R2; ");
					code.Add("	/*Store the ptr in memory*/");
					// M0 is set to the parameter words of all repetitions, such as 15 for RepCount
					// 3, matching SizeParamMem.
					code.Add("	M0 = " + (5 * this.RepCount).ToString() + " ;");
					if (this.Dsp is ISharc46xDSP)
					{
						code.Add("	R15 = RND R15;");
					}
				}
				return code;
			}
		}	
	}
}
