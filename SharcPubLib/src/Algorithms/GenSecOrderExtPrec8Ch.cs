/*
 * Implements an eight-channel cascade of second-order filter stages with extended-precision
 * coefficients. Each ReserveResources call adds one stage record. ReceiveData reads that stage's
 * settings, writes its five coefficients to parameter memory at offset 5 × stage, stores the
 * truncated values and then recomputes the response. CalculateTF multiplies each connected input's
 * response by every stage's polynomial and pushes the result to the matching output pin. SetFS
 * clears the cached z-terms so they are rebuilt for the new sample rate, and Code emits the
 * block's assembly template.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.Serialization;
using RALDARENCtrls;
using WeldeLin;
using Analog.Data;
using Analog.BaseLib.IC;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.ComplexN;

namespace  SharcPubLib 
{

		[Serializable]
		[PinNameAtt(new string[]{"Ch1 Input","Ch2 Input","Ch3 Input","Ch4 Input","Ch5 Input","Ch6 Input","Ch7 Input","Ch8 Input"},new string[]{"Ch1 Output","Ch2 Output","Ch3 Output","Ch4 Output","Ch5 Output","Ch6 Output","Ch7 Output","Ch8 Output"})]
		[AlgFriendlyName("8 Channel Extended Precision Floating Point")]
		[TreeToolBoxAtt("Second Order.Extended Precision.8 Ch")]
		[Pins(8,8)]
		public class GenSecOrderExtPrec8Ch :
			BaseSharcAlgorithm, IEQ,ISharcDSP,ISharc46xDSP
		{

			// Holds one stage's coefficients as the processor will hold them after truncation,
			// with a1 and a2 in the sign the response polynomial expects.
			protected class AlgDataStructure
			{
				public double a1;
				public double a2;
				public double b0;
				public double b1;
				public double b2;
			}
			// Holds one AlgDataStructure per stage, indexed by the stage's repcount.
			// ReserveResources appends to the end and ReturnResources removes from the end, so the
			// two calls pair up last-in, first-out.
			protected ArrayList gendataarr;

			// Rebuilt on every ReceiveData call; the order B0, B1, B2, A1, A2 matches address
			// offsets 0 to 4.
			protected FloatPackage[] packarr;

			public override long SizeState32Mem 
			{
				get
				{
					return (0);
				}
			}
			public override long SizeState48Mem 
			{
				get
				{
					return (0);
				}
			}
			public override long SizeParamMem 
			{
				get
				{
					// Five parameter words per stage; for example, three stages need 15.
					return (5 * RepCount);
				}
			}

			public override long SizeCirc32Mem 
			{
				get
				{
					return (0);
				}
			}
			public override long SizeCirc48Mem 
			{
				get
				{
					// A fixed 24 words plus 16 per stage; for example, RepCount 2 gives 56.
					return (24 + RepCount * (16));
				}
			}

			public override long SizeScratchMem
			{
				get
				{
					return (8);
				}
			}

			public GenSecOrderExtPrec8Ch()
				: base()
			{
				gendataarr = new ArrayList();
			}
			public GenSecOrderExtPrec8Ch(SerializationInfo info, StreamingContext context)
				: base(info, context)
			{
				gendataarr = new ArrayList();
			}

			public override bool ReserveResources(int b)	
			{
				// The new record starts with all coefficients zero until ReceiveData fills it. Its
				// index is its position in reservation order.
				AlgDataStructure data = new AlgDataStructure();
				gendataarr.Add(data);

				return (true);
			}


			public override void ReturnResources()	
			{
				gendataarr.RemoveAt(gendataarr.Count - 1);
			}

			protected void InitializePack(int rep)
			{
				// Creates one package per coefficient for stage rep, in the same order that
				// ReceiveData later sets their addresses.
				packarr = new FloatPackage[]{ new FloatPackage(this, Dsp, "", rep, "B0"), new FloatPackage(this, Dsp, "", rep, "B1"), new FloatPackage(this, Dsp, "", rep, "B2"), new FloatPackage(this, Dsp, "", rep, "A1"), new FloatPackage(this, Dsp, "", rep, "A2")};
			}

			public override void ReceiveData(ArrayList rarr,int repcount)	
			{
				// repcount must index a record already added by ReserveResources.
				AlgDataStructure fdata = (AlgDataStructure)gendataarr[repcount];
                FilterCoefficients fc = EQAlg.GetCoef(rarr, FS);

				bool coefinv = false;
				bool revphase = true;
				// pastReps becomes the number of UI repetitions used by earlier cells, which turns
				// repcount into a global index into the UI settings.
				int cell = _algCellIdx;
				int pastReps = 0;

                try
                {
                    InitializePack(repcount);

					// For example, if cell is 2 and cells 0 and 1 repeat 3 and 1 times, pastReps
					// is 4, and stage 1 reads UI repetition 5.
					if (cell > 0)
					{
						for (int i = 0; i < cell; i++)
						{
							pastReps += _cell.UIs.RepeatLength(i);
						}
					}

					// The type checks keep the defaults when a setting is absent: no inversion,
					// and reverse phase on.
					if (_cell.UIs.GetUIRep(pastReps + repcount)["Invert"] is UIData)
					{
						coefinv = (bool)(((UIData)(_cell.UIs.GetUIRep(pastReps + repcount)["Invert"])).Data);
					}

					if (_cell.UIs.GetUIRep(pastReps + repcount)["Reverse Phase"] is UIData)
					{
						revphase = (bool)(((UIData)(_cell.UIs.GetUIRep(pastReps + repcount)["Reverse Phase"])).Data);
					}

					// The numerator is negated only when both flags are true. Negating B0, B1 and
					// B2 together flips the output polarity and leaves the poles unchanged.
					if (coefinv == true)
					{
						if (revphase == true)
						{
							fc.B0 = -fc.B0;
							fc.B1 = -fc.B1;
							fc.B2 = -fc.B2;
						}
					}

                    // Each record field takes TruncatedValue rather than the requested double, so
                    // the computed response reflects the precision actually written.
                    packarr[0].DoubleValue = fc.B0;
                    packarr[0].mode = 1;
                    packarr[0].parameterName = Text + ".B0 Value " + (repcount + 1).ToString();
                    // Stage addresses are contiguous in blocks of five; for example, stage 2 uses
                    // addresses 10 to 14.
                    packarr[0].address = (uint)(5 * repcount);
                    fdata.b0 = packarr[0].TruncatedValue;

                    packarr[1].DoubleValue = fc.B1;
                    packarr[1].mode = 1;
                    packarr[1].parameterName = Text + ".B1 Value " + (repcount + 1).ToString();
                    packarr[1].address = (uint)(5 * repcount + 1);
                    fdata.b1 = packarr[1].TruncatedValue;

                    packarr[2].DoubleValue = fc.B2;
                    packarr[2].mode = 1;
                    packarr[2].parameterName = Text + ".B2 Value " + (repcount + 1).ToString();
                    packarr[2].address = (uint)(5 * repcount + 2);
                    fdata.b2 = packarr[2].TruncatedValue;

                    // A1 is written negated. The record stores the negation of the truncated
                    // value, which restores the original sign; for example, A1 = -1.8 is written
                    // as 1.8 and stored as -1.8.
                    packarr[3].DoubleValue = -fc.A1;
                    packarr[3].mode = 1;
                    packarr[3].parameterName = Text + ".A1 Value " + (repcount + 1).ToString();
                    packarr[3].address = (uint)(5 * repcount + 3);
                    fdata.a1 = -packarr[3].TruncatedValue;

                    packarr[4].DoubleValue = -fc.A2;
                    packarr[4].mode = 1;
                    packarr[4].parameterName = Text + ".A2 Value " + (repcount + 1).ToString();
                    packarr[4].address = (uint)(5 * repcount + 4);
                    fdata.a2 = -packarr[4].TruncatedValue;

                    // All five packages are sent in one write after every field is set.
                    Dsp.Write(packarr);
                }
                catch
                {
                    // Any failure inside the try, such as a missing UI entry, a bad cast or a
                    // failed write, zeroes this stage's record and rethrows as
                    // ArgumentOutOfRangeException. CalculateTF is then skipped. GetCoef runs
                    // before the try, so its failures propagate unchanged.
                    fdata.a1 = 0;
                    fdata.a2 = 0;
                    fdata.b0 = 0;
                    fdata.b1 = 0;
                    fdata.b2 = 0;
                    throw new System.ArgumentOutOfRangeException("", "Invalid Coefficient Value");
                }

				// Recomputes all channels, because this stage multiplies into every channel's
				// response.
				CalculateTF();
			}

            // The three z-term arrays are cached across calls and reset only by SetFS.
            ComplexArr[] data;
            ComplexArr zminusone;
            ComplexArr zminustwo;
            ComplexArr result;

			public override void CalculateTF()	
			{
				data = new ComplexArr[8];

				for (int i = 0; i < 8; i++)
				{
					data[i] = ((BasePin)Pins[i]).TFarr;
					// An input whose response is null leaves its output pin, i + 8, untouched.
					if (((BasePin)Pins[i]).TFarr != null)
					{
						// The z-terms are built once from the frequency grid of the first
						// connected input. They are reused for every channel and for later calls
						// until SetFS clears them.
						if (zminusone == null || zminustwo == null || result == null)
						{
							zminusone = new ComplexArr(data[i].WArr, -1);
							zminustwo = new ComplexArr(data[i].WArr, -2);
							result = new ComplexArr(data[i].WArr);
						}

						// Cascades every stage into this channel. Complex multiplication commutes,
						// so stage order does not change the result.
						for (int j = 0; j < gendataarr.Count; j++)
						{
							data[i] *= result.Polinomial((((AlgDataStructure)gendataarr[j]).a1),
								(((AlgDataStructure)gendataarr[j]).a2),
								(((AlgDataStructure)gendataarr[j]).b0),
								(((AlgDataStructure)gendataarr[j]).b1),
								(((AlgDataStructure)gendataarr[j]).b2),
								zminusone,
								zminustwo);
						}

						((BasePin)Pins[i + 8]).TFarr = data[i];
						((BasePin)Pins[i + 8]).SendToOpposedPin();
					}
				}
			}

			public override bool SetFS()
			{
                // The base class updates the rate first; clearing the caches then forces
                // CalculateTF to rebuild the z-terms on the new grid.
                bool ret = base.SetFS();

                zminusone = null;
                zminustwo = null;
                result = null;

                return ret;
			}

		    public override ArrayList Code
		    {
                get
                {
                    // A single stage gets the short template. Otherwise the parameter block, loop
                    // count and output pointer are added.
                    ArrayList cur;
                    int k = 0;
                    int sepIndex = 0;
                    bool first = true;

                    cur = new ArrayList();
                    if (RepCount == 1)
                    {
                        cur.Add("In:");
                        // Every input after the first adds a separator numbered from 0, so eight
                        // inputs yield the separators --0 to --6.
                        for (int i = 0; i < PinCount; i++)
                        {
                            if (((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input))
                            {
                                if (first)
                                {
                                    cur.Add("    " + (Pins[i] as BasePin).Name + "\n");
                                    first = false;
                                }
                                else
                                {
                                    cur.Add("    " + (Pins[i] as BasePin).Name + "\n");
                                    cur.Add("     --" + (sepIndex++).ToString() + "\n");
                                }

                            }
                        }
                        cur.Add("Out:");
                        cur.Add("    " + Text + "_out");
                        cur.Add("End");

                        cur.Add("Const:");
                        cur.Add(" SPM");
                        cur.Add(" PM");

                        cur.Add("Code:");
                        cur.Add(" dm(i5,m5)=dm(i5,m5);\n");
                        cur.Add(" dm(i4,m6)=pm(i12,m14);\n");
                        cur.Add(" if lt jump (pc,0)(DB);");
                        cur.Add(Text + "_filter_out = mr0;");
                        cur.Add("   rts;");
                        cur.Add("End");
                        cur.Add("\n");
                        return (cur);
                    }
                    else
                    {
                        k = 0;
                        cur.Add("In:");
                    }

                    for (int i = k; i < PinCount; i++)
                    {
                        if (((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input))
                        {
                            if (first)
                            {
                                // In the multi-stage template, only the first input line carries
                                // the Double prefix.
                                cur.Add("    Double " + (Pins[i] as BasePin).Name + "\n");
                                first = false;
                            }
                            else
                            {
                                cur.Add("    " + (Pins[i] as BasePin).Name + "\n");
                                cur.Add("     --" + (sepIndex++).ToString() + "\n");
                            }
                        }
                    }
                    cur.Add("Out:");
                    cur.Add("Param:");
                    // The step moves back over all of the block's coefficients; for example,
                    // RepCount 3 gives -15.
                    cur.Add(" 0,0," + -5 * this.RepCount + ";  # Pointer, Count, Step");
                    cur.Add("    Double " + Text + "_out");
                    cur.Add("End\n");

                    cur.Add("Const:");
                    cur.Add(" SPM");
                    cur.Add(" int tmpNumOfLoops = " + this.RepCount + ";\n int " + Text + "_outPtr;");
                    cur.Add(" PM");
                    cur.Add("End\n");
                    cur.Add("Code:");

                    cur.Add("    dm(i5,m5)=dm(i5,m5);");
                    cur.Add(Text + "_outPtr=ar;");
                    cur.Add("    dm(i4,m6)=pm(i12,m14);");
                    cur.Add("    if lt jump (pc,0)(DB);");
                    cur.Add(Text + "_tmpOutpPtr=ar;");
                    cur.Add("   rts;");
                    cur.Add("End");
                    // The loop value equals the total coefficient count; for example, 3 stages
                    // give 15.
                    cur.Add("tmpNumOfLoops: .var = " + 5 * this.RepCount + ";");

                    return (cur);

		        }

			}
		}
}
