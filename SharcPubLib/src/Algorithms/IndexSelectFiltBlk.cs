/*
 * Sizes this module's memory regions from RepCount, NumFilters and BlockSize, and turns filter
 * settings into five coefficient words per stored filter. ReceiveData builds and writes the whole
 * parameter block: three header words, then five words per filter, starting at address 0.
 * ReceiveSingleBiQuad rewrites one filter's five words at 3 + 5 * index in that same layout, so
 * the two methods must keep the word order identical. Both copy one filter's coefficients into a
 * gendataarr entry and then call CalculateTF, which reads that entry. Code emits the matching
 * assembler declarations, with layouts that change with RepCount and with Dsp.DEBUG.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.Serialization;

using RALDARENCtrls.Filters;
using Analog.BaseLib.Pin;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using WeldeLin;


namespace SharcPubLib
{
	/// <summary>
	/// Block variant of IndexSelectFilt: it overrides the memory sizes, the coefficient transfer
	/// and the declaration text, and inherits everything else.
	/// </summary>
	[AlgFriendlyName("Index Lookup Second Order Filter Single Precision (Block)"), TreeToolBoxAtt("Second Order.Look Up.Single Precision Float")]
	[Serializable]
	public class IndexSelectFiltBlk : IndexSelectFilt, IBlockAlg
	{
		public override long SizeState32Mem
		{
			get
			{
				// Four fixed words plus four per repetition, e.g. RepCount 2 gives 12.
				return 4 + 4 * RepCount;
			}
		}

		public override long SizeState48Mem
		{
			get
			{
				return 5;
			}
		}

		public override long SizeParamMem
		{
			get
			{
				// Three header words plus five per filter, e.g. NumFilters 4 gives 23, the same
				// length ReceiveData builds when arra[1] equals NumFilters.
				return 3 + 5 * NumFilters;
			}
		}

		public override long SizeCirc32Mem
		{
			get
			{
				return 0;
			}
		}

		public override long SizeCirc48Mem
		{
			get
			{
				return 0;
			}
		}

		public override long SizeScratchMem
		{
			get
			{
				// Two words per repetition beyond the first, so RepCount 1 needs none.
				return 2*(RepCount - 1);
			}
		}

		public override long SizeScratchMemPM
		{
			get
			{
				// Matches the PM_scratch length Code declares when RepCount is above 1, e.g.
				// RepCount 3 gives 7.
				return 2 * RepCount + 1;
			}
		}
		public override long SizeSIMDCirc32Mem
		{
			get
			{
				return 0;
			}
		}
		public override long SizeScratchExtPreMem
		{
			get
			{
				// Five BlockSize-long regions, the same size as scr_scratch in Code, which is
				// split into the x, y, y1, y2 and z areas.
				return BlockSize * 5;
			}
		}

		public IndexSelectFiltBlk()
		{

		}
		/// <summary>
		/// Serialization constructor; all restored state is handled by the base class.
		/// </summary>
		public IndexSelectFiltBlk(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>
		/// Recomputes one stored filter from a settings list and writes only its five words. arr[0]
		/// is the filter type and the last element is a flag; the remaining positions depend on the
		/// type. The display structure is always gendataarr[0].
		/// </summary>
		public override void ReceiveSingleBiQuad(ArrayList arr, int index)
		{

			// In debug mode nothing is computed or written.
			if (Dsp.DEBUG)
				return;
			AlgDataStructure structure = gendataarr[0] as AlgDataStructure;
			FloatArrayPackage arrpkg = new FloatArrayPackage(this, Dsp, Text + "_Par_idx_" + index.ToString(), 5);

			double[] fpn = new double[5];
			FilterCoefficients fc = null;
			// A type outside 0..8, or a shelf/pass subtype in arr[3] other than 0 or 1, leaves fc
			// null, so reading fc.B2 below throws.
			if ((bool)arr[arr.Count - 1] == false)
				switch ((int)arr[0])
				{
					case 0://peaking
						fc = FilterMath.Peaking((double)arr[3], (double)arr[4], (double)arr[5], (double)arr[6], FS);
						break;
					case 1://shelving
						if ((int)arr[3] == 0)
						{
							fc = FilterMath.LowShelf((double)arr[4], (double)arr[5], (double)arr[6], (double)arr[7], FS);					
						}
						if ((int)arr[3] == 1)
						{
							fc = FilterMath.HighShelf((double)arr[4], (double)arr[5], (double)arr[6], (double)arr[7], FS);	
						}
						break;
					case 2://lpbq
						if ((int)arr[3] == 0)
						{
							fc = FilterMath.GeneralLowPass((double)arr[4], (double)arr[5], (double)arr[6], FS);
						}
						if ((int)arr[3] == 1)
						{
							fc = FilterMath.GeneralHighPass((double)arr[4], (double)arr[5], (double)arr[6], FS);
						}
						break;
					case 3://butterworth
						if ((int)arr[3] == 0)
						{
							fc = FilterMath.ButterWorthLowPass((double)arr[4], (double)arr[5], FS);
						}
						if ((int)arr[3] == 1)
						{
							fc = FilterMath.ButterWorthHighPass((double)arr[4], (double)arr[5], FS);
						}
						break;
					case 4://bessel
						if ((int)arr[3] == 0)
						{
							fc = FilterMath.BesselLowPass((double)arr[4], (double)arr[5], FS);
						}
						if ((int)arr[3] == 1)
						{
							fc = FilterMath.BesselHighPass((double)arr[4], (double)arr[5], FS);
						}
						break;
					case 5://chebyshev
						if ((int)arr[3] == 0)
						{
							// The Chebyshev calls take arr[6] before arr[5], the reverse of the
							// list order.
							fc = FilterMath.ChebyshevLowPass((double)arr[4], (double)arr[6], (double)arr[5], FS);
						}
						if ((int)arr[3] == 1)
						{
							fc = FilterMath.ChebyshevHighPass((double)arr[4], (double)arr[6], (double)arr[5], FS);
						}
						break;
					case 6://first order
						// arr[4] and arr[6] choose high-pass for each of the two first-order
						// stages; the values at arr[3] and arr[5] go with those stages.
						FirstOrderType t1 = FirstOrderType.LowPass;
						FirstOrderType t2 = FirstOrderType.LowPass;
						if ((bool)arr[4] == true)
						{
							t1 = FirstOrderType.HighPass;
						}
						if ((bool)arr[6] == true)
						{
							t2 = FirstOrderType.HighPass;
						}
						fc = FilterMath.FirstOrderFilters((double)arr[3], t1, (double)arr[5], t2, (double)arr[7], (double)arr[8], (bool)arr[9], (bool)arr[10], FS);
						break;
					case 7://custom
						// Raw coefficients arrive in the order A1, A2, B0, B1, B2 at arr[3]
						// through arr[7].
						fc = new FilterCoefficients();
						fc.A1 = (double)arr[3];
						fc.A2 = (double)arr[4];
						fc.B0 = (double)arr[5];
						fc.B1 = (double)arr[6];
						fc.B2 = (double)arr[7];
						break;
					case 8://all pass
						fc = FilterMath.AllPass((double)arr[3], (double)arr[4], (double)arr[5], FS);
						break;
				}
			else
			{
				// When the flag is set, the coefficients give unity gain with no feedback, so
				// output equals input.
				fc = new FilterCoefficients();
				fc.A1 = 0;
				fc.A2 = 0;
				fc.B0 = 1;
				fc.B1 = 0;
				fc.B2 = 0;
			}


			// Word order on the processor is B2, B1, B0, -A2, -A1. The feedback terms are stored
			// negated.
			fpn[0] = fc.B2;
			fpn[1] = fc.B1;
			fpn[2] = fc.B0;
			fpn[3] = -1 * fc.A2;
			fpn[4] = -1 * fc.A1;

			// The sign is undone here, so the display structure holds fc's own A values.
			structure.b2 = fpn[0];
			structure.b1 = fpn[1];
			structure.b0 = fpn[2];
			structure.a2 = -1 * fpn[3];
			structure.a1 = -1 * fpn[4];

			arrpkg.mode = 1;
			arrpkg.DoubleValues = fpn;
			// Skips the three header words, e.g. index 2 writes words 13 to 17.
			arrpkg.address = (uint)(3 + index * 5);
			Dsp.Write(arrpkg);
			// Runs after the structure is filled so the response display reflects the new filter.
			CalculateTF();

		}

		/// <summary>
		/// arra holds consecutive 13-entry records, one per filter. In each record [0] is the type,
		/// [12] is the flag, and the other positions follow the same scheme as ReceiveSingleBiQuad.
		/// arra[1] and arra[2], which sit inside the first record, also set the block length and
		/// the loop count.
		/// </summary>
		public override void ReceiveData(ArrayList arra, int repcount)
		{
			if (Dsp.DEBUG)
				return;
			AlgDataStructure structure = gendataarr[repcount] as AlgDataStructure;
			
			// The array length comes from arra[1], while the loop count below comes from
			// arra.Count / 13. The loop only fits when the record count does not exceed arra[1].
			int parslength = 3 + 5 * (int)arra[1];
			FloatArrayPackage arrpkg = new FloatArrayPackage(this, Dsp, Text + "_Par", parslength);
			arrpkg.FriendlyName = "Parameters";
			double[] fpn = new double[parslength];
			// For example, arra[2] = 1.0 with BlockSize 64 gives 1024, and fpn[2] becomes 1/1024.
			// A zero product gives an infinite reciprocal in double arithmetic rather than an
			// exception.
			double BQCT = (double)arra[2] * BlockSize * 16; //Number of BQP reps
			// Header word 0 is taken from the NumFilters field, not from arra[1].
			fpn[0] = NumFilters-1;
			fpn[1] = BQCT;
			fpn[2] = 1 / BQCT;

			// The shared write cursor starts after the three header words, and each filter
			// advances it by five.
			increment = 3;
			// Integer division, so a trailing partial record is ignored.
			int count = arra.Count / 13;
			ArrayList subset = new ArrayList();
			for (int i = 0; i < count; i++)
			{
				subset = arra.GetRange(i * 13, 13);
				FilterCoefficients fc = null;
				//for the longest time I thought that the A and B coefficients were negatives of each other.  that is why there are alot of -1.0*
				if ((bool)subset[12] == false)
					switch ((int)subset[0])
					{
						case 0://peaking
							fc = FilterMath.Peaking((double)subset[3], (double)subset[4], (double)subset[5], (double)subset[6], FS);
							break;
						case 1://shelving
							if ((int)subset[3] == 0)
							{
								fc = FilterMath.LowShelf((double)subset[4], (double)subset[5], (double)subset[6], (double)subset[7], FS);
							}
							if ((int)subset[3] == 1)
							{
								fc = FilterMath.HighShelf((double)subset[4], (double)subset[5], (double)subset[6], (double)subset[7], FS);
							}
							break;
						case 2://lpbq
							if ((int)subset[3] == 0)
							{
								fc = FilterMath.GeneralLowPass((double)subset[4], (double)subset[5], (double)subset[6], FS);
							}
							if ((int)subset[3] == 1)
							{
								fc = FilterMath.GeneralHighPass((double)subset[4], (double)subset[5], (double)subset[6], FS);
							}
							break;
						case 3://butterworth
							if ((int)subset[3] == 0)
							{
								fc = FilterMath.ButterWorthLowPass((double)subset[4], (double)subset[5], FS);
							}
							if ((int)subset[3] == 1)
							{
								fc = FilterMath.ButterWorthHighPass((double)subset[4], (double)subset[5], FS);
							}
							break;
						case 4://bessel
							if ((int)subset[3] == 0)
							{
								fc = FilterMath.BesselLowPass((double)subset[4], (double)subset[5], FS);
							}
							if ((int)subset[3] == 1)
							{
								fc = FilterMath.BesselHighPass((double)subset[4], (double)subset[5], FS);
							}
							break;
						case 5://chebyshev
							if ((int)subset[3] == 0)
							{
								fc = FilterMath.ChebyshevLowPass((double)subset[4], (double)subset[6], (double)subset[5], FS);
							}
							if ((int)subset[3] == 1)
							{
								fc = FilterMath.ChebyshevHighPass((double)subset[4], (double)subset[6], (double)subset[5], FS);
							}
							break;
						case 6://first order
							FirstOrderType t1 = FirstOrderType.LowPass;
							FirstOrderType t2 = FirstOrderType.LowPass;
							if ((bool)subset[4] == true)
							{
								t1 = FirstOrderType.HighPass;
							}
							if ((bool)subset[6] == true)
							{
								t2 = FirstOrderType.HighPass;
							}
							fc = FilterMath.FirstOrderFilters((double)subset[3], t1, (double)subset[5], t2, (double)subset[7], (double)subset[8], (bool)subset[9], (bool)subset[10], FS);
							break;
						case 7://custom
							fc = new FilterCoefficients();
							fc.A1 = (double)subset[3];
							fc.A2 = (double)subset[4];
							fc.B0 = (double)subset[5];
							fc.B1 = (double)subset[6];
							fc.B2 = (double)subset[7];
							break;
						case 8://all pass
							fc = FilterMath.AllPass((double)subset[3], (double)subset[4], (double)subset[5], FS);
							break;
					}
				else
				{
					fc = new FilterCoefficients();
					fc.A1 = 0;
					fc.A2 = 0;
					fc.B0 = 1;
					fc.B1 = 0;
					fc.B2 = 0;
				}



				// Same five-word order and A negation as ReceiveSingleBiQuad, so a single-filter
				// rewrite lands on identical slots.
				fpn[increment++] = fc.B2;
				fpn[increment++] = fc.B1;
				fpn[increment++] = fc.B0;
				fpn[increment++] = -1 * fc.A2;
				fpn[increment++] = -1 * fc.A1;

			}
			arrpkg.mode = 1;
			arrpkg.DoubleValues = fpn;
			arrpkg.address = 0;
			// Only repetition 0 writes to the processor; other repetitions only refresh their own
			// display structure from the identical block.
			if (repcount == 0)
				Dsp.Write(arrpkg);


			//Now set the selected filter parameters on gendataarr for the calculateTF function
			if ((Cell as IMultipleFilterSelectCell).NumberOfFilters == 1)
				sel = 0;
			else
				if ((Cell as IMultipleFilterSelectCell).JustLoaded)
					sel = 0; //really this is sort of overkill, it just ensure that the first filter is displayed
			else
				sel = (Cell as IMultipleFilterSelectCell).SelectedFilter;


			// sel is 0 when there is one filter or the cell was just loaded, and otherwise it is
			// the cell's selected filter. Its five words start at 5 * sel + 3, e.g. sel 2 reads
			// words 13 to 17, and A values are negated back for the display.
			int idx = 5 * sel + 3;
			structure.b2 = fpn[idx];
			structure.b1 = fpn[idx + 1];
			structure.b0 = fpn[idx + 2];
			structure.a2 = -1 * fpn[idx + 3];
			structure.a1 = -1 * fpn[idx + 4];

			// Refreshes the response from the selected filter only, even though all filters were
			// written.
			CalculateTF();
		}

		/// <summary>
		/// Returns assembler declaration lines. Outside debug mode the layout depends on the pins,
		/// RepCount, BlockSize and NumFilters. In debug mode it returns a short list only when pin
		/// 0 carries audio, and null otherwise.
		/// </summary>
		public override ArrayList Code
		{
			get
			{
				ArrayList bwarr;
				if (Dsp.DEBUG == false)
				{
					#region Deal with Pin configuration
					bwarr = new ArrayList();
					for (int i = 0; i < PinCount; i++)
					{
						// Each audio input pin gets two half-block ping-pong buffers in scratch
						// and in PM. The _3 alias, one full block in, is added only when RepCount
						// is not 1.
						if ((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input && (Pins[i] as BasePin).Data == BasePin.PinData.Float)
						{
							bwarr.Add(".var");
							bwarr.Add(".align 2");
							bwarr.Add(".var scr_audin" + (i + 1) + "[" + BlockSize + "/2 + 8]; /* Power of two */");
							bwarr.Add(".var scr_audin" + (i + 1) + "_1 = scr_audin" + (i + 1) + ";");
							bwarr.Add(".var scr_audin" + (i + 1) + "_2 = scr_audin" + (i + 1) + " + " + BlockSize + "/2;");
							if (RepCount != 1)
							{
								bwarr.Add(".var scr_audin" + (i + 1) + "_3 = scr_audin" + (i + 1) + " + " + BlockSize + ";");
							}
							bwarr.Add(".var PM_audin" + (i + 1) + "[" + BlockSize + "/2 + 8]; /* Power of two */");
							bwarr.Add(".var PM_audin" + (i + 1) + "_1 = PM_audin" + (i + 1) + ";");
							bwarr.Add(".var PM_audin" + (i + 1) + "_2 = PM_audin" + (i + 1) + " + " + BlockSize + "/2;");

							bwarr.Add(".ALIGN 8;");
							bwarr.Add("DM(" + Text + "_" + i.ToString() + "_input)=scr_audin" + (i + 1) + ";");
							bwarr.Add("DM(" + Text + "_" + i.ToString() + "_output)=PM_audin" + (i + 1) + ";");
						}
						if ((Pins[i] as BasePin).Direction == BasePin.PinDirection.Output && (Pins[i] as BasePin).Data == BasePin.PinData.Float)
						{
							// Sized from NumFilters - 1, e.g. NumFilters 4 gives 18 words.
							bwarr.Add(".var scr_param[" + (3 + 5 * (NumFilters - 1)) + "];"); //3 = NumFliters, BQLoopCount1, BQLoopCount2; 5 = 5 parameters per filter
						}
					}
					#endregion
					bwarr.Add(".var scr_sel;");
					// The five aliases below carve this array at offsets 0 through 4 * BlockSize,
					// e.g. BlockSize 64 puts z at +256.
					bwarr.Add(".var scr_scratch[" + (BlockSize * 5) + "];");

					bwarr.Add(".var scr_BQR_x=scr_scratch;");
					bwarr.Add(".var scr_BQR_y=scr_scratch+" + BlockSize + ";");
					bwarr.Add(".var scr_BQR_y1=scr_scratch+2*" + BlockSize + ";");
					bwarr.Add(".var scr_BQR_y2=scr_scratch+3*" + BlockSize + ";");
					bwarr.Add(".var scr_BQR_z=scr_scratch+4*" + BlockSize + ";");

					// Same length as SizeParamMem, 3 + 5 * NumFilters.
					bwarr.Add(".var _" + Text + "_PM_BQ"+NumFilters+"_c[" + (3 + 5 * NumFilters) + "];");


					// A single repetition ends here: the filter pointer is the y region, and preBQ
					// and postBQ point at y1 and y2.
					if (RepCount == 1)
					{

						bwarr.Add(".var PM_filter = _" + Text + "_PM_BQ" + NumFilters + "_c;");
						bwarr.Add(".var PM_scratch[" + (2 * BlockSize) + "]; /* tempory scratch pad memory */");
						bwarr.Add(".var PM_BQ" + NumFilters + "_x=PM_scratch;");
						bwarr.Add(".var PM_BQ" + NumFilters + "_z=PM_scratch+" + BlockSize + ";");

						bwarr.Add(".var scr_BQR_filter = scr_BQR_y;");

						bwarr.Add(".ALIGN 8;");
						bwarr.Add("DM(" + Text + "_cdata)=scr_BQR_filter;");
						bwarr.Add(".ALIGN 8;");
						bwarr.Add("DM(" + Text + "_preBQ)=scr_BQR_y1;");
						bwarr.Add(".ALIGN 8;");
						bwarr.Add("DM(" + Text + "_postBQ)=scr_BQR_y2;");
						return bwarr;
					}

					// Path for two or more repetitions, where several stages are chained through
					// PM buffers.
					bwarr.Add(".var PM_filter = _" + Text + "_PM_BQ" + NumFilters + "_c;");
					bwarr.Add(".var PM_scratch[" + (RepCount * 2 + 1) + "]; /* tempory scratch pad memory */");
					bwarr.Add("  .var PM_x=PM_scratch;");
					// Declares pairs for repetitions 2 onward, e.g. RepCount 3 gives PM_y3, PM_y4,
					// PM_y5 and PM_y6.
					for (int i = 1; i < RepCount; i++)
					{
						bwarr.Add(".var PM_y" + (2 * i + 1) + ";");
						bwarr.Add(".var PM_y" + (2 * i + 2) + ";");
					}


					// For example, RepCount 3 gives PM_BQ4_z = PM_scratch+4.
					bwarr.Add(".var PM_BQ" + (2 * (RepCount - 1)) + "_z=PM_scratch+" + (2 * (RepCount - 1)) + ";");

					bwarr.Add(".var scr_BQR_filter[" + (BlockSize + 1) + "];");
					#region complex
					// Ports 0 and 1 take the coefficient pointer and scr_BQR_filter as inputs.
					// Port 0's input and output are assigned again further down to scr_audin1 and
					// PM_BQ{2*RepCount}_z.
					bwarr.Add(".var PM_audin" + (1) + "[" + (BlockSize / 2) + " + 8]; /* Power of two */");
					bwarr.Add(".var PM_audin" + (1) + "_1 = PM_audin" + (1) + ";");
					bwarr.Add(".var PM_audin" + (1) + "_2 = PM_audin" + (1) + " + " + BlockSize + "/2;");
					bwarr.Add(".ALIGN 8;");
					bwarr.Add("DM(" + Text + "_" + 0 + "_input)=PM_filter;");
					bwarr.Add(".ALIGN 8;");
					bwarr.Add("DM(" + Text + "_" + 0 + "_output)=PM_audin" + (1) + ";");

					bwarr.Add(".var PM_audin" + (2) + "[" + (BlockSize / 2) + " + 8]; /* Power of two */");
					bwarr.Add(".var PM_audin" + (2) + "_1 = PM_audin" + (2) + ";");
					bwarr.Add(".var PM_audin" + (2) + "_2 = PM_audin" + (2) + " + " + BlockSize + "/2;");
					bwarr.Add(".ALIGN 8;");
					bwarr.Add("DM(" + Text + "_" + 1 + "_input)=scr_BQR_filter;");
					bwarr.Add(".ALIGN 8;");
					bwarr.Add("DM(" + Text + "_" + 1 + "_output)=PM_audin" + (2) + ";");
					bwarr.Add(".var PM_BQ" + (2 * (RepCount - 0)) + "_y" + (1) + "[" + (BlockSize / 2) + " + 8]; /* Power of two */");
					bwarr.Add(".var PM_BQ" + (2 * (RepCount - 0)) + "_y" + (1) + "_1 = PM_BQ" + (2 * (RepCount - 0)) + "_y" + (1) + ";");
					bwarr.Add(".var PM_BQ" + (2 * (RepCount - 0)) + "_y" + (1) + "_2 = PM_BQ" + (2 * (RepCount - 0)) + "_y" + (1) + " + " + BlockSize + "/2;");
					bwarr.Add(".ALIGN 8;");
					bwarr.Add("DM(" + Text + "_preBQ)=PM_BQ" + (2 * (RepCount - 0)) + "_y" + (1) + ";");
					bwarr.Add(".var scr_audin" + (1) + "[" + (BlockSize / 2) + " + 8]; /* Power of two */");
					bwarr.Add(".var scr_audin" + (1) + "_1 = scr_audin" + (1) + ";");
					bwarr.Add(".var scr_audin" + (1) + "_2 = scr_audin" + (1) + " + " + BlockSize + "/2;");
					bwarr.Add(".var scr_audin" + (1) + "_3 = scr_audin" + (1) + " + " + BlockSize + ";");
					bwarr.Add(".ALIGN 8;");
					bwarr.Add("DM(" + Text + "_" + 0 + "_input)=scr_audin" + (1) + ";");
					bwarr.Add(".ALIGN 8;");
					bwarr.Add("DM(" + Text + "_" + 0 + "_output)=PM_BQ" + (2 * (RepCount - 0)) + "_z;");
					// Chains stages in pairs: port 2i+1 reads buffer PM_BQ{2i+1}_y2, and port 2i+2
					// reads that same buffer and writes PM_BQ{2i+2}_y3. RepCount 3 covers ports 1
					// through 4.
					for (int i = 0; i < (RepCount - 1); i++)
					{
						bwarr.Add(".var PM_BQ" + (2 * i + 1) + "_y2[" + (BlockSize / 2) + " + 8]; /* Power of two */");
						bwarr.Add(".var PM_BQ" + (2 * i + 1) + "_y2_1 = PM_BQ" + (2 * i + 1) + "_y2;");
						bwarr.Add(".var PM_BQ" + (2 * i + 1) + "_y2_2 = PM_BQ" + (2 * i + 1) + "_y2 + " + BlockSize + "/2;");
						bwarr.Add(".ALIGN 8;");
						bwarr.Add("DM(" + Text + "_" + (2 * i + 1) + "_input)=PM_BQ" + (2 * i + 1) + "_y2" + ";");
						bwarr.Add(".var PM_BQ" + (2 * i + 2) + "_y3[" + (BlockSize / 2) + " + 8]; /* Power of two */");
						bwarr.Add(".var PM_BQ" + (2 * i + 2) + "_y3_1 = PM_BQ" + (2 * i + 2) + "_y3;");
						bwarr.Add(".var PM_BQ" + (2 * i + 2) + "_y3_2 = PM_BQ" + (2 * i + 2) + "_y3 + " + BlockSize + "/2;");
						bwarr.Add(".ALIGN 8;");
						bwarr.Add("DM(" + Text + "_" + (2 * i + 2) + "_input)=PM_BQ" + (2 * i + 1) + "_y2" + ";");
						bwarr.Add(".ALIGN 8;");
						bwarr.Add("DM(" + Text + "_" + (2 * i + 2) + "_output)=PM_BQ" + (2 * i + 2) + "_y3" + ";");
					}
					// The last port, 2 * (RepCount - 1) + 1, reads PM_BQ{2*(RepCount-1)}_z and
					// writes the _y0 buffer, e.g. RepCount 2 gives port 3 reading PM_BQ2_z.
					bwarr.Add(".var PM_BQ" + (2 * (RepCount - 1)) + "_y" + (0) + "[" + (BlockSize / 2) + " + 8]; /* Power of two */");
					bwarr.Add(".var PM_BQ" + (2 * (RepCount - 1)) + "_y" + (0) + "_1 = PM_BQ" + (2 * (RepCount - 1)) + "_y" + (0) + ";");
					bwarr.Add(".var PM_BQ" + (2 * (RepCount - 1)) + "_y" + (0) + "_2 = PM_BQ" + (2 * (RepCount - 1)) + "_y" + (0) + " + " + BlockSize + "/2;");
					bwarr.Add(".ALIGN 8;");
					bwarr.Add("DM(" + Text + "_" + (2 * (RepCount - 1) + 1) + "_input)=PM_BQ" + (2 * (RepCount - 1)) + "_z;");
					bwarr.Add(".ALIGN 8;");
					bwarr.Add("DM(" + Text + "_" + (2 * (RepCount - 1) + 1) + "_output)=PM_BQ" + (2 * (RepCount - 1)) + "_y" + (0) + ";");
					// This buffer is declared after the lines that reference it, including port
					// 0's output and the BQ pointer below.
					bwarr.Add(".var PM_BQ" + (2 * (RepCount - 0)) + "_z[" + (BlockSize / 2) + " + 8]; /* Power of two */");
					bwarr.Add(".var PM_BQ" + (2 * (RepCount - 0)) + "_z_1 = PM_BQ" + (2 * (RepCount - 0)) + "_z;");
					bwarr.Add(".var PM_BQ" + (2 * (RepCount - 0)) + "_z_2 = PM_BQ" + (2 * (RepCount - 0)) + "_z + " + BlockSize + "/2;");
					#endregion
					bwarr.Add(".ALIGN 8;");
					bwarr.Add("DM(" + Text + "_cdata)=PM_filter;");
					bwarr.Add(".ALIGN 8;");
					bwarr.Add("PM(" + Text + "_pcdata)=scr_BQR_filter;");
					bwarr.Add(".ALIGN 8;");
					bwarr.Add("DM(" + Text + "_BQ" + (2 * RepCount) + ")=PM_BQ" + (2 * (RepCount - 0)) + "_z;");
					return bwarr;

				}
				else
				{
					// The condition reduces to pin 0 carrying audio, whichever its direction.
					if (((Pins[0] as BasePin).Data == BasePin.PinData.Float && (Pins[0] as BasePin).Direction == BasePin.PinDirection.Input) || ((Pins[0] as BasePin).Data == BasePin.PinData.Float && (Pins[0] as BasePin).Direction == BasePin.PinDirection.Output))
					{
						bwarr = new ArrayList();
						bwarr.Add(".ALIGN 2;");
						// One block of PM scratch. pcdata, preBQ and postBQ all point at the same
						// scr_scratch, which this branch does not declare.
						bwarr.Add(".VAR PM_scratch[" + 1 * BlockSize + "]; /* tempory scratch pad memory */");
						bwarr.Add(".ALIGN 8;");
						bwarr.Add("PM(" + Text + "_pcdata)=scr_scratch;");
						bwarr.Add(".ALIGN 8;");
						bwarr.Add("DM(" + Text + "_preBQ)=scr_scratch;");
						bwarr.Add(".ALIGN 8;");
						bwarr.Add("DM(" + Text + "_postBQ)=scr_scratch;");
						return bwarr;
					}
					else
						return null;
				}




			}
		}
	}
}
