/*
 * Turns the settings of a bank of cascaded biquad filters into coefficients, writes them to the
 * processor's parameter memory, and recomputes the transfer functions shown on the two channel
 * outputs. gendataarr holds one coefficient array per rep, and numLoops says how many biquads each
 * rep has. SendLoops and UpdateLoopCount turn those counts into MaxCascade and TotalFiterCount,
 * which size the memory and the emitted declarations. Parameter memory starts with a table of
 * RepCount loop counts, followed by five words per biquad packed rep after rep. ReceiveData writes
 * a whole rep and ReceiveSingleBiQuad rewrites one biquad; both then call CalculateTF, which draws
 * its response from the rep chosen by SendIndex.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
//----------------------------//
using Analog;
using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.ComplexN;
using Analog.BaseLib.IC;
//-----------------------------//
using RALDARENCtrls;
using WeldeLin;

namespace SharcPubLib
{
	/// <summary>
	/// Pin 0 is the index-select input, pins 1 and 2 are the channel inputs, and pins 3 and 4 are
	/// the matching outputs that CalculateTF writes.
	/// </summary>
	[Serializable]
	[TreeToolBoxAtt(@"Second Order.Look Up.Single Precision Float.2 Ch")]
	[PinsAttribute(3, 2)]
	[PinNameAtt(new string[]{"Index Select Input", "Ch1 Input", "Ch2 Input" }, new string[] { "Ch1 Output", "Ch2 Output" })]
	[AlgFriendlyName("2Ch ISIMB Filter Float")]
	public class ISIMB2ChSPFilt : BaseSharcAlgorithm, IISIB, IISIB_IBQ, ISharcDSP, ISharc46xDSP
	{
		// Holds one AlgDataStructure[] per rep, indexed by rep and then by biquad; CalculateTF
		// uses it to draw the response.
		protected ArrayList gendataarr;
		protected FloatArrayPackage ArrayPack;
		// Sum of numLoops over all reps, set by UpdateLoopCount; it sizes parameter memory and the
		// emitted filtblk array.
		protected uint TotalFiterCount = 0;
		// Largest loop count of any rep, set by SendLoops; it sizes the Input2 buffer and the SIMD
		// circular memory.
		protected uint MaxCascade = 0;
		// Number of biquads in the reps before the one being written, used to find that rep's
		// offset in parameter memory.
		protected uint CascadeFiltCount = 0;
		protected uint selFilt;

		// A1 and A2 are kept with the sign FilterMath returns; only the words sent to the
		// processor are negated.
		protected class AlgDataStructure
		{
			public double a1;
			public double a2;
			public double b0;
			public double b1;
			public double b2;
		}

		/// <summary>
		/// Constructors
		/// </summary>

		public ISIMB2ChSPFilt()
		{
			// Default Constructor
			gendataarr = new ArrayList();
		}

		// gendataarr starts empty here as well, so entries only appear through ReserveResources
		// and SendLoops.
		public ISIMB2ChSPFilt(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
			gendataarr = new ArrayList();
		}

		public override long SizeState32Mem
		{
			get { return 0; }
		}

		public override long SizeState48Mem
		{
			get { return 0; }
		}

		public override long SizeParamMem
		{
			// Example: RepCount 2 and loops [3,2] give TotalFiterCount 5, so 5*5 + 2 = 27 words,
			// the count table plus the coefficients.
			get { return TotalFiterCount * 5 + RepCount; }
		}

		public override long SizeCirc32Mem
		{
			get { return 0;}
		}

		public override long SizeSIMDCirc32Mem
		{
			// Example: MaxCascade 3 gives 6 + 12 = 18, the same length that Code declares for
			// Input2.
			get { return 6 + MaxCascade * 4; }
		}

		public override long SizeCirc48Mem
		{
			get { return 0; }
		}

		public override bool ReserveResources(int b)
		{
            // Each new rep starts as a single default biquad, and its loop count of 1 is appended
            // to _numloops so both collections keep one entry per rep.
            AlgDataStructure[] alg1 = new AlgDataStructure[1];
            alg1[0] = new AlgDataStructure();
            gendataarr.Add(alg1);
			int len = _numloops == null ? 0 : _numloops.Length;
			double[] tmp = new Double[len + 1];
			int i = 0;
			while (i < len)
			{
				tmp[i] = numLoops[i];
				i++;
			}

			tmp[len] = 1;
			_numloops = tmp;
			return true;
		}

		public override void ReturnResources()
		{
			// Drops the last rep; the loop-count array is only shrunk while it holds more than one
			// entry.
			gendataarr.RemoveAt(gendataarr.Count - 1);

			if (_numloops.Length > 1)
			{
				double[] tmp = new double[numLoops.Length - 1];
				for (int i = 0; i < numLoops.Length - 1; i++)
				{
					tmp[i] = numLoops[i];
				}
				numLoops = tmp;
			}
		}

		#region Properties and Methods specific to this Algorithm

		protected int _checkidx;
		protected bool _compiled;
		// Biquad count per rep, stored as doubles; its values are cast to uint or int wherever
		// they are used as counts.
		protected double[] _numloops;
		protected int _therepcount;

		public int CheckIdx
		{
			get { return _checkidx; }
			set { _checkidx = value; }
		}
		/// <returns>whether the algorithm has been compiled.</returns>
		public bool Compiled
		{
			get { return _compiled; }
			set { _compiled = value; }
		}
		/// <returns>an array of the number of loops for each rep.</returns>
		public double[] numLoops
		{
			get { return _numloops; }
			set { _numloops = value; }
		}
		public int TheRepCount
		{
			get { return _therepcount; }
			set { _therepcount = value; }
		}

		#region member functions
		public void SelectIndexCtrl(int idx)
		{

		}

		public void SendIndex(int idx)
		{
			// Selecting a new index only changes which rep's coefficients CalculateTF cascades;
			// nothing is written to the processor here.
			selFilt = (uint)idx;
			CalculateTF();
		}

		public void SendLoops(double[] vals)
		{
			this._numloops = vals;
			// Only the first RepCount entries of vals are read, so vals and gendataarr must each
			// hold at least RepCount entries. Reps whose count changed get fresh all-zero biquads
			// and keep them until ReceiveData fills them in.
			MaxCascade = 0;

			for (int rep = 0; rep < this.RepCount; rep++)
			{
				if (_numloops[rep] > MaxCascade)
				{
					MaxCascade = (uint)_numloops[rep];
				}

				if (this._numloops[rep] != (gendataarr[rep] as AlgDataStructure[]).Length) //We need to update number of filters
				{
					AlgDataStructure[] dataproc = new AlgDataStructure[(int)_numloops[rep]];

					for (int i = 0; i < dataproc.Length; i++)
					{
						dataproc[i] = new AlgDataStructure();
					}

					gendataarr[rep] = dataproc;
				}
			}
		}

		//This method is to be called where Classrep loops are changed
		public void UpdateLoopCount()
		{
			// Example: numLoops [3,2] gives 5.
			TotalFiterCount = 0;

			for (int rep = 0; rep < this.RepCount; rep++)
			{
				TotalFiterCount += (uint)numLoops[rep];
			}
		}
		#endregion

		#endregion

		#region Overrides of BaseAlgorithm

		public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
		{
			// The first pin created, the index-select input, is always made Float whatever data
			// type was asked for.
			if (this.PinCount == 0)
			{
				data = BasePin.PinData.Float;

			}

			return base.MakePin(dir, signal, data);
		}

		Analog.ComplexN.ComplexArr data1;
		Analog.ComplexN.ComplexArr data2;
		Analog.ComplexN.ComplexArr zminusone1;
		Analog.ComplexN.ComplexArr zminustwo1;
		Analog.ComplexN.ComplexArr zminusone2;
		Analog.ComplexN.ComplexArr zminustwo2;
		Analog.ComplexN.ComplexArr result1, result2;

		public override void CalculateTF()
		{
			// Both channels use the same rep, the one chosen by selFilt, which must be a valid
			// index into gendataarr.
			AlgDataStructure[] filt = (AlgDataStructure[])gendataarr[(int)selFilt];

			data1 = (this.Pins[1] as BasePin).TFarr;
			data2 = (this.Pins[2] as BasePin).TFarr;

			//First Channel
			if ((this.Pins[1] as BasePin).TFarr != null)
			{
				// The z^-1, z^-2 and result arrays are built once from the first input's frequency
				// grid and then reused until SetFS clears them.
				if (zminusone1 == null || zminustwo1 == null || result1 == null)
				{
					zminusone1 = new ComplexArr(data1.WArr, -1);
					zminustwo1 = new ComplexArr(data1.WArr, -2);
					result1 = new ComplexArr(data1.WArr);
				}

				for (int i = 0; i < filt.Length; i++)
				{
					// Each biquad's response is multiplied into the running product, so the output
					// is the input response times the whole cascade.
					data1 = data1 * result1.Polinomial(filt[i].a1, filt[i].a2, filt[i].b0, filt[i].b1, filt[i].b2, zminusone1, zminustwo1);
				}

				(this.Pins[3] as BasePin).TFarr = data1;
				(this.Pins[3] as BasePin).SendToOpposedPin();
			}

			//Second Channel
			if ((this.Pins[2] as BasePin).TFarr != null)
			{
				if (zminusone2 == null || zminustwo2 == null || result2 == null)
				{
					zminusone2 = new ComplexArr(data2.WArr, -1);
					zminustwo2 = new ComplexArr(data2.WArr, -2);
					result2 = new ComplexArr(data2.WArr);
				}

				for (int i = 0; i < filt.Length; i++)
				{
					data2 = data2 * result2.Polinomial(filt[i].a1, filt[i].a2, filt[i].b0, filt[i].b1, filt[i].b2, zminusone2, zminustwo2);
				}

				(this.Pins[4] as BasePin).TFarr = data2;
				(this.Pins[4] as BasePin).SendToOpposedPin();
			}

		}

		public override bool SetFS()
		{
			bool output = base.SetFS();
			// Clearing the cached arrays makes the next CalculateTF rebuild them from the current
			// input's frequency grid.
			zminusone1 = null;
			zminustwo1 = null;
			result1 = null;
			zminusone2 = null;
			zminustwo2 = null;
			result2 = null;

			return output;
		}
		#endregion

		public void UpdateFiltersforGrowth(int growth)
		{
			TotalFiterCount += (uint)growth;
		}

		public virtual void ReceiveSingleBiQuad(ArrayList arr, int rep, int index)
		{
			AlgDataStructure[] filt = (AlgDataStructure[])gendataarr[rep];
			FilterCoefficients CFC = new FilterCoefficients();
			// arr holds the type, then three or four parameters, then the enabled flag, which sits
			// at index 5 when there are six items and at index 4 otherwise. Types 0 to 2 use four
			// parameters, 3 to 5 use three, and any other type leaves the default
			// FilterCoefficients.
			bool state = arr.Count == 6 ? (bool)arr[5] : (bool)arr[4];
			CascadeFiltCount = 0;

			// Example: loops [3,2] and rep 1 give CascadeFiltCount 3.
			for (int repit = 0; repit < rep; repit++)
			{
				CascadeFiltCount += (uint)numLoops[repit];
			}

			try
			{
				Double[] Biquad = new double[5];

				if (state)
				{
					switch ((int)arr[0])
					{
						case 0:
							CFC = FilterMath.Peaking((double)arr[1], (double)arr[2], (double)arr[3], (double)arr[4], FS);
							break;

						case 1:
							CFC = FilterMath.LowShelf((double)arr[1], (double)arr[2], (double)arr[3], (double)arr[4], FS);
							break;

						case 2:
							CFC = FilterMath.HighShelf((double)arr[1], (double)arr[2], (double)arr[3], (double)arr[4], FS);
							break;

						case 3:
							CFC = FilterMath.GeneralLowPass((double)arr[1], (double)arr[2], (double)arr[3], FS);
							break;

						case 4:
							CFC = FilterMath.GeneralHighPass((double)arr[1], (double)arr[2], (double)arr[3], FS);
							break;

						case 5:
							CFC = FilterMath.PeakingFilter((double)arr[1], (double)arr[2], (double)arr[3], FS);
							break;
					}
				}
				else
				{
					// A disabled biquad becomes the identity, b0 = 1 with all other terms 0, so it
					// passes the signal unchanged.
					CFC.B0 = 1;
					CFC.B1 = 0;
					CFC.B2 = 0;
					CFC.A1 = 0;
					CFC.A2 = 0;
				}

				//@@ Any filter would support this method
				Biquad[0] = CFC.B0;
				Biquad[1] = CFC.B1;
				Biquad[2] = CFC.B2;
				// The denominator words go to the processor negated, in the order b0, b1, b2, -a1,
				// -a2.
				Biquad[3] = -CFC.A1;
				Biquad[4] = -CFC.A2;

				// The model copy is rounded to single precision, and the double negation restores
				// A1 and A2 with their FilterMath sign.
				filt[index].b0 = (float)Biquad[0];
				filt[index].b1 = (float)Biquad[1];
				filt[index].b2 = (float)Biquad[2];
				filt[index].a1 = -(float)Biquad[3];
				filt[index].a2 = -(float)Biquad[4];

				ArrayPack = new FloatArrayPackage(this, Dsp, Text + @".filtblk" + rep.ToString() + index.ToString(), 5);
				ArrayPack.mode = 1;
				// Example: RepCount 2, CascadeFiltCount 3 and index 1 give address 2 + 4*5 = 22.
				ArrayPack.address = (uint)(this.RepCount + (this.CascadeFiltCount + index) * 5);
				ArrayPack.DoubleValues = Biquad;
				Dsp.Write(ArrayPack);
				CalculateTF();
			}
			catch
			{
				// Any failure during calculation or writing, including a bad cast from arr,
				// surfaces as this single exception.
				throw new ArgumentOutOfRangeException(@"", "Filter Biquad not properly estimated");
			}
		}

		///<summary>
		///This function calculates and stores coefficients of each filter block.
		///</summary>
		///<param name="rarr">ArrayList that contains filter type, filter parameters etc..</param>
		///<param name="repcount">Index of the rep.</param>
		public override void ReceiveData(ArrayList rarr, int repcount)
		{
			AlgDataStructure[] filt = (AlgDataStructure[])gendataarr[repcount];

			try
			{
				// The loop-count table at address 0 is written only along with rep 0.
				if (repcount == 0)
				{
					FixInt32ArrayPackage Packrep = new FixInt32ArrayPackage(this, Dsp, Text + @".rep", 32, 0, (int)this.RepCount);
					Packrep.FriendlyName = "Rep";
					Packrep.DoubleValues = numLoops;
					Packrep.mode = 1;
					Packrep.address = 0;
					Dsp.Write(Packrep);
				}

				CascadeFiltCount = 0;

				for (int repit = 0; repit < repcount; repit++)
				{
					CascadeFiltCount += (uint)numLoops[repit];
				}

				// One block of five words per biquad in this rep, all sent to the processor in a
				// single write.
				Double[] Biquad = new Double[5 * (int)numLoops[repcount]];
				FilterCoefficients C = new FilterCoefficients();

				for (int index = 0; index < numLoops[repcount]; index++) //We are in a "rep"--->For each loop
				{

					filt[index] = new AlgDataStructure();

					// rarr uses eight items per biquad: offset 2 is the type, offsets 3 to 6 are
					// the parameters and offset 7 is the enabled flag. Example: the biquad at
					// index 1 reads its type from rarr[10] and its flag from rarr[15].
					if ((bool)rarr[(8 * index) + 7])
					{
						switch ((int)rarr[(8 * index) + 2]) //filter type   peak 0, lowshelf:1 ,highshelf:2, lowpass:3 and highpass:4, peakingfilter:5
						{
							case 0:
								C = FilterMath.Peaking((double)rarr[(8 * index) + 3], (double)rarr[(8 * index) + 4], (double)rarr[(8 * index) + 5], (double)rarr[(8 * index) + 6], FS);
								break;
							case 1:
								C = FilterMath.LowShelf((double)rarr[(8 * index) + 3], (double)rarr[(8 * index) + 4], (double)rarr[(8 * index) + 5], (double)rarr[(8 * index) + 6], FS);
								break;

							case 2:
								C = FilterMath.HighShelf((double)rarr[(8 * index) + 3], (double)rarr[(8 * index) + 4], (double)rarr[(8 * index) + 5], (double)rarr[(8 * index) + 6], FS);
								break;

							case 3:
								C = FilterMath.GeneralLowPass((double)rarr[(8 * index) + 3], (double)rarr[(8 * index) + 4], (double)rarr[(8 * index) + 5], FS);
								break;

							case 4:
								C = FilterMath.GeneralHighPass((double)rarr[(8 * index) + 3], (double)rarr[(8 * index) + 4], (double)rarr[(8 * index) + 5], FS);
								break;

							case 5:
								C = FilterMath.PeakingFilter((double)rarr[(8 * index) + 3], (double)rarr[(8 * index) + 4], (double)rarr[(8 * index) + 5], FS);
								break;
						}
					}
					else
					{
						//empty block
						C.B0 = 1;
						C.B1 = 0;
						C.B2 = 0;
						C.A1 = 0;
						C.A2 = 0;
					}

					//@@ Any filter would support this method
					Biquad[0 + 5 * index] = C.B0;
					filt[index].b0 = (float)Biquad[0 + 5 * index];
					Biquad[1 + 5 * index] = C.B1;
					filt[index].b1 = (float)Biquad[1 + 5 * index];
					Biquad[2 + 5 * index] = C.B2;
					filt[index].b2 = (float)Biquad[2 + 5 * index];
					Biquad[3 + 5 * index] = -C.A1;
					filt[index].a1 = (float)-Biquad[3 + 5 * index];
					Biquad[4 + 5 * index] = -C.A2;
					filt[index].a2 = (float)-Biquad[4 + 5 * index];

				}

				ArrayPack = new FloatArrayPackage(this, Dsp, Text + @".filtblk" + repcount.ToString(), 5 * (int)numLoops[repcount]);
				ArrayPack.FriendlyName = @"Filterblock" + repcount.ToString();
				ArrayPack.mode = 1;
				// Example: RepCount 2, loops [3,2] and repcount 1 give address 2 + 5*3 = 17.
				ArrayPack.address = (uint)(this.RepCount + (uint)5 * this.CascadeFiltCount); ;
				ArrayPack.DoubleValues = Biquad;
				Dsp.Write(ArrayPack);
				CalculateTF();
			}
			catch
			{
				throw new ArgumentOutOfRangeException(@"", "Filter Biquad not properly estimated");
			}

		}

	    public override ArrayList Code
		{
			get
			{
				ArrayList codearr = new ArrayList();
				// Both counts are refreshed first so that MaxCascade and TotalFiterCount are
				// current when they are used in the array sizes below.
				SendLoops(this._numloops);
				UpdateLoopCount();


				// The index-select declarations are emitted only while pin 0 is a Float input.
				if ((Pins[0] as BasePin).Direction == BasePin.PinDirection.Input && ((Pins[0] as BasePin).Data == BasePin.PinData.Float)) // Writes for indexselect
				{
					codearr.Add(@"." + (Pins[0] as BasePin).Name + " = " + ";");
					codearr.Add(@"." + @".rep" + " = " + ";");
					codearr.Add(@".var" + " " + @".rep" + @"[" + this.RepCount.ToString() + "];");
					codearr.Add("");
					codearr.Add(@".var" + " " + @"i" + ";");
					codearr.Add(@".var" + " " + @"j" + ";");
					codearr.Add(@".var" + " " + Text + ";");
					codearr.Add(@".var" + " " + @"l" + ";");
					codearr.Add(Text + @".n" + ";");
					codearr.Add(@".var" + " " + @"valid" + ";");
					// Its length matches SizeSIMDCirc32Mem.
					codearr.Add(@".var" + " " + @"Input2" + @"[" + (this.MaxCascade * 4 + 6).ToString() + @"];"); //We need to make this lenght as not to simply overwrite another ones
					codearr.Add(@".var" + " " + @"HztoRd" + @";");
					codearr.Add(@".var" + " " + @"Dummy" + @";");
					codearr.Add(@".var" + " " + @"data1[2];");
					codearr.Add("");
				}

				int bp = 1;
				// The loop steps over pins two at a time from pin 1, and it emits declarations
				// only when the first pin of a pair is an input.
				while (bp < base.PinCount) //For each pair of channel pins
				{
					if ((Pins[bp] as BasePin).Direction == BasePin.PinDirection.Input) // Writes for the input pins
					{
						codearr.Add(@"." + @"Input1" + " = " + (Pins[bp] as BasePin).Name + ";");
						codearr.Add(@"." + @"Input2" + " = " + (Pins[bp + 1] as BasePin).Name + ";");
						codearr.Add("");
						codearr.Add(@".circindex" + " " + @"idx" + "," + " " + @"feedfwd""idx" + ";");

						if (Dsp is ISharc46xDSP)
						{
							codearr.Add(@".circindex" + " " + @"Idx1" + "," + " " + @"feedfwd""Idx1" + ";");
						}

						codearr.Add(@".circbuf" + " " + @"a32v;");
						codearr.Add("");
						codearr.Add(@".filtblk" + " " + @"b0 (r);");
						codearr.Add(@".circbuf" + " " + @"a32v32 (a32v,32,64,-1);");
						codearr.Add(@".var" + " " + Text + @".filtblk" + bp.ToString() + ";");
						codearr.Add(@".var" + " " + @"cntr" + ";");
						codearr.Add(@".var" + " " + @"f0" + ";");
						codearr.Add(@".var" + " " + @"f1" + ";");
						codearr.Add(@".var" + " " + @"v1" + ";");
						codearr.Add(Text + @".filtblk" + bp.ToString() + " = " + @"0;");
						codearr.Add(@".var" + " " + @"v2" + ";");
						codearr.Add(@".var" + " " + @"out" + ";");
						codearr.Add(@".var" + " " + @"add" + ";");
						codearr.Add(@".var" + " " + @"len" + ";");
						codearr.Add(@".var" + " " + @"inn" + ";");
						// Its length matches SizeParamMem: five words per biquad plus the RepCount
						// count table.
						codearr.Add(@".var" + " " + @".filtblk" + @"[" + (5 * TotalFiterCount + this.RepCount).ToString() + "];");
					}

					bp += 2;
				}


				return codearr;
			}

		}

	}

}
