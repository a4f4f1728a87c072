/*
 * Turns a chime's start frequency, per-point slopes and sample positions into the parameter words
 * a DSP block reads, and emits that block's assembly text. ReceiveData builds the whole parameter
 * image: two scalar words at addresses 0 and 1, N sample positions from address 2, N per-sample
 * frequency ratios from N+2 and twelve coefficients from 2N+2, which adds up to SizeParamMem.
 * ReceiveSingleChime later rewrites the scalars and ratios, and the positions only for one command
 * prefix, reusing the freqIn entries that ReceiveData filled. NumberOfPoints, read from the
 * attached Cell, sizes every array and address, so sizing, writing and Code agree only while it
 * stays unchanged.
 */
namespace SharcPubLib
{
	using System;
	using System.Windows.Forms;
	using System.Collections;
	using RALDARENCtrls;
	using Analog.BaseLib.IC;
	using Analog.BaseLib.Algorithm;
	using Analog.BaseLib.Pin;
	using System.Runtime.CompilerServices;
	using Microsoft.CSharp;
	using Microsoft.VisualBasic;
	using FixIntLib;
	using SharcPubLib;
	
	
	/// <summary>
	/// One input pin and two output pins, named in the same order by PinNameAtt.
	/// </summary>
	[Serializable()]
	[AlgFriendlyName("Freq Chime")]
	[TreeToolBoxAtt("Chime.Modulated Frequency.Log")]
	[PinNameAtt(new string[] {
			"Enable/Disable Chime"}, new string[] {
			"Chime Output",            "Chime End Flag"})]
	[PinsAttribute(1, 2)]
	public class ChimeFullAmp : BaseSharcAlgorithm, ISharcDSP, ISharc46xDSP, IIndividualChime, IChimeVCO
	{
		#region Data Members
		// Two scalar words, written at parameter addresses 0 and 1.
		FloatPackage[] packarr;
		
		// N ratios, one per point, written at address N+2.
		FloatArrayPackage packratios;
		
		// The twelve fixed coefficients, written at address 2N+2, right after the ratios.
		FloatArrayPackage packsinecos;
		
		// N sample positions as 32-bit fixed-point integers at addresses 2 to N+1.
		FixInt32ArrayPackage packsamples;
		
		// One AlgDataStructure per point; entry 0 holds the start frequency at position 0, and
		// ReceiveSingleChime reads and updates these entries in place.
		private ArrayList freqIn;
		
		// sampleInterval is an absolute sample position, not a length, because segment lengths are
		// taken as differences of consecutive entries.
		private class AlgDataStructure
		{
            public double slopeIn;
			
            public double freq;
			
			public int sampleInterval;
		}
		#endregion
		
		public override long SizeState32Mem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
            get
			{
				// Four 32-bit state words for the block's running values.
				return 4;
            }
		}
		
		public override long SizeState48Mem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
            get
			{
				return 0;
            }
		}
		
		public override long SizeParamMem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
            get
			{
				// Two scalars, N positions, N ratios and twelve coefficients; with N = 4 that is 2
				// + 8 + 12 = 22 words.
				return (2 + (2 * this.NumberOfPoints) + 12);
            }
		}
		
		public override long SizeCirc32Mem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
            get
			{
				return 0;
            }
		}
		
		public override long SizeCirc48Mem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
            get
			{
				return 0;
            }
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ChimeFullAmp() : 
				base()
		{
			//The next line is required to initialize the Algorithm
			this.InitializeAlgorithm();
			// The list is created after InitializeAlgorithm so it exists before any Receive call.
			freqIn = new ArrayList();
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ChimeFullAmp(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : 
				base(info, context)
		{
			//The next line is required to initialize the Algorithm
			this.InitializeAlgorithm();
			// A deserialized block starts with an empty list, so ReceiveSingleChime must pad it
			// before indexing.
			freqIn = new ArrayList();
		}
		
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool ReserveResources(int b)
		{
			// Nothing is reserved, so this always succeeds and ReturnResources has nothing to give
			// back.
			return true;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReturnResources()
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override Analog.BaseLib.Pin.BasePin MakePin(Analog.BaseLib.Pin.BasePin.PinDirection dir, Analog.BaseLib.Pin.BasePin.PinSignal signal, Analog.BaseLib.Pin.BasePin.PinData data)
		{
			// The first and third pins created are forced to Data32N whatever type was requested;
			// the second keeps the requested type.
			if (((this.PinCount == 0) 
						|| (this.PinCount == 2)))
			{
				data = Analog.BaseLib.Pin.BasePin.PinData.Data32N;
			}
			return base.MakePin(dir, signal, data);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReceiveData(ArrayList rarr, int repcount)
		{
			// When this check is true the method returns before writing anything to the DSP.
			if (eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.eU2BCsX08(144))
			{
				return;
			}
			try
			{
				int num;
				double num0;
				double[] sinearr;
				// Twelve constant coefficients, written unchanged on every call.
				sinearr = new double[] {
                    9.90525E-10,
                    1.000000005405412,
                    0.999999896886038,
                    -5.79146566E-07,
                    2.522366004E-06,
                    -0.499985230377752,
                    -0.166690768068261,
                    -0.000150710881045,
                    0.000102362800197,
                    0.04238807490461,
                    0.008161125663074,
                    -0.001623210137139
                };
				// The list is rebuilt from scratch here, so ReceiveSingleChime afterwards sees
				// exactly N entries.
				this.freqIn.Clear();
				this.packarr = new FloatPackage[2];
				this.packarr[0] = new FloatPackage(this, this.Dsp, (this.Text + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(15740)), -1, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(15752));
				// Word 0 always holds 2π.
				this.packarr[0].DoubleValue = (2 * System.Math.PI);
				packarr[0].mode = 1;
				packarr[0].address = 0;
				packarr[1] = new FloatPackage(this, this.Dsp, (this.Text + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(15762)), -1, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(15782));
				// Equals 2π·freq/FS, because freq below is rarr[2]·FS/2.
				this.packarr[1].DoubleValue = (((double) (rarr[2]))
							* System.Math.PI);
				this.packarr[1].mode = 1;
				this.packarr[1].address = 1;
				this.Dsp.Write(packarr);
				AlgDataStructure freqstr = new AlgDataStructure();
				// rarr[2] is the start frequency as a fraction of FS/2; with 0.02 and FS 48000
				// this gives 480.
				freqstr.freq = (((double) (rarr[2]))
							* FS / 2);
				freqstr.sampleInterval = 0;
				freqIn.Add(freqstr);
				num = freqstr.sampleInterval;
				num0 = freqstr.freq;
				int i = 1;
				double[] ratarr = new double[this.NumberOfPoints];
				ratarr[0] = 1;
				// Each point's frequency grows by its slope once per sample from the previous
				// position: slope 1.0001 over positions 0 to 1000 gives 480·1.0001^1000 ≈ 530.5.
				while ((i < this.NumberOfPoints))
				{
					freqstr = new AlgDataStructure();
					freqstr.slopeIn = ((double[]) (rarr[1]))[(i - 1)];
					// Positions come from rarr[0] and are truncated to int; rarr[0] and rarr[1]
					// need at least N−1 entries or the indexing throws.
					freqstr.sampleInterval = ((int) (((double[]) (rarr[0]))[(i - 1)]));
					freqstr.freq = (num0 * System.Math.Pow(freqstr.slopeIn, (freqstr.sampleInterval - num)));
					this.freqIn.Add(freqstr);
					// Taking the Δ-th root of the frequency step brings back the per-sample
					// factor, which equals the slope up to rounding: (530.5/480)^(1/1000) ≈
					// 1.0001.
					ratarr[i] = System.Math.Pow((freqstr.freq / num0), (1.0 / (freqstr.sampleInterval - num)));
					num = freqstr.sampleInterval;
					num0 = freqstr.freq;
					i = (i + 1);
				}
				// The DSP position table starts with 0 for the start point, followed by the N−1
				// given positions.
				double[] sampclearr = new double[NumberOfPoints];
				sampclearr[0] = 0;
				for (int j = 1; (j < NumberOfPoints); j++)
				{
					sampclearr[j] = ((double[])(rarr[0]))[(j - 1)];
				}
				// 32-bit fixed-point integers with N elements, so positions are written as
				// integers, not floats.
				packsamples = new FixInt32ArrayPackage(this, this.Dsp, (this.Text + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(15802)), 32, 0, NumberOfPoints);
				packsamples.FriendlyName = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(15818);
				packsamples.DoubleValues = sampclearr;
				packsamples.mode = 1;
				packsamples.address = 2;
				this.Dsp.Write(packsamples);
				this.packratios = new FloatArrayPackage(this, this.Dsp, (this.Text + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(15832)), this.NumberOfPoints);
				this.packratios.FriendlyName = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(15848);
				this.packratios.DoubleValues = ratarr;
				this.packratios.mode = 1;
				// Right after the N positions that start at address 2.
				this.packratios.address = ((uint) ((this.NumberOfPoints + 2)));
				this.Dsp.Write(this.packratios);
				this.packsinecos = new FloatArrayPackage(this, this.Dsp, (this.Text + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(15862)), 12);
				this.packsinecos.FriendlyName = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(15880);
				this.packsinecos.DoubleValues = sinearr;
				this.packsinecos.mode = 1;
				// Right after the N ratios that start at N+2.
				this.packsinecos.address = ((uint) (((2 * this.NumberOfPoints) + 2)));
				Dsp.Write(packsinecos);
			}
			catch
			{
				// Any failure above, including a wrong element type or a too-short array in rarr,
				// is reported as this exception; the original exception is not kept.
				throw new System.ArgumentOutOfRangeException("", eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(15904));
			}
			return;
		}
		
		public override ArrayList Code
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				ArrayList arr;
				int i;
				// When this check is true no code is produced and null is returned instead of a
				// list.
				if (eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.eU2BCsX08(148))
				{
					return null;
				}
				arr = new ArrayList();
				// Code is emitted once per input pin; with the single input pin that is one block
				// of lines.
				for (i = 0; (i < this.PinCount); i = (i + 1))
				{
					if ((((Analog.BaseLib.Pin.BasePin)(this.Pins[i])).Direction == BasePin.PinDirection.Input))
					{
						// The input pin's name is embedded in the first emitted line.
						arr.Add((eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(182)
										+ (((Analog.BaseLib.Pin.BasePin)(this.Pins[i])).Name + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(30))));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(15984));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(16150));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(16200));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(16286));
						// NumberOfPoints is written into these two lines, so the emitted code
						// matches the table sizes in ReceiveData.
						arr.Add((eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(16400)
										+ (this.NumberOfPoints.ToString() + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(742))));
						arr.Add((eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(16414)
										+ (this.NumberOfPoints.ToString() + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(6224))));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(16490));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(16540));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(16654));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(16688));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(16722));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(16830));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(16870));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(17068));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(17108));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(17226));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(17334));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(17370));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(17410));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(17492));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(17576));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(17690));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(17720));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(17754));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(17874));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(17918));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(17942));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(17980));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(18090));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(18198));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(18222));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(18350));
						// The block's Text is embedded in several lines, the same prefix that
						// names the parameter packages.
						arr.Add((eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(18374)
										+ (this.Text + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(18406))));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(18452));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(18562));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(18592));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(18702));
						arr.Add((this.Text + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(18732)));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(18452));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(18562));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(18786));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(18702));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(18816));
						arr.Add((eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(18842)
										+ (this.Text + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(18876))));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(18904));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(18934));
						arr.Add((eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(18966)
										+ (this.Text + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(19000))));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(19046));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(310));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(19066));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(8088));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(13050));
						arr.Add((this.Text + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(19096)));
						arr.Add((this.Text + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(19148)));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(19246));
						arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(19330));
						// The final line is added only when the block doesn't have exactly two
						// pins.
						if ((this.PinCount != 2))
						{
							arr.Add(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(19414));
						}
					}
				}
				return arr;
            }
		}
		
		// The argument order differs from ReceiveData: arr[0] holds slopes, arr[1] the start
		// frequency and arr[2] positions.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ReceiveSingleChime(ArrayList arr, string command)
		{
			// Nothing is written when this check is true.
			if (!eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.eU2BCsX08(152))
			{
			    int num;
			    double num0;
				// Pads freqIn up to N entries so the loop below can index entries 1 to
				// N−1.
				while (this.NumberOfPoints > freqIn.Count)
				{
					AlgDataStructure an = new AlgDataStructure();
					freqIn.Add(an);
				}
				AlgDataStructure freqstr = (AlgDataStructure)freqIn[0];
				freqstr.freq = (((double) (arr[1]))
							* this.FS / 2);
				// Entry 0's position is 0 both after ReceiveData and for a freshly padded entry,
				// so the first segment starts at sample 0.
				num = freqstr.sampleInterval;
				num0 = freqstr.freq;
				// Word 0 gets 2π again, and word 1 gets the new start frequency times π.
				packarr = new FloatPackage[2];
				packarr[0] = new FloatPackage(this, this.Dsp, (this.Text + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(15740)), -1, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(15752));
				packarr[0].DoubleValue = (2 * System.Math.PI);
				packarr[0].mode = 1;
				packarr[0].address = 0;
				packarr[1] = new FloatPackage(this, this.Dsp, (this.Text + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(15762)), -1, eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(15782));
				packarr[1].DoubleValue = (((double) (arr[1]))
							* System.Math.PI);
				packarr[1].mode = 1;
				packarr[1].address = 1;
				this.Dsp.Write(packarr);
				double[] ratarr = new double[NumberOfPoints];
				ratarr[0] = 1;
				// Same recurrence as ReceiveData, but it updates the existing entries instead of
				// adding new ones.
				for (int j = 1; j < NumberOfPoints; j++)
				{
					freqstr = (AlgDataStructure)freqIn[j];
					freqstr.slopeIn = ((double[])(arr[0]))[(j - 1)];
					freqstr.sampleInterval = ((int)(((double[])(arr[2]))[(j - 1)]));
			    	freqstr.freq = (num0 * System.Math.Pow(freqstr.slopeIn, (freqstr.sampleInterval - num)));
					ratarr[j] = System.Math.Pow((freqstr.freq / num0), (1.0 / (freqstr.sampleInterval - num)));
					num = freqstr.sampleInterval;
			    	num0 = freqstr.freq;
				}
				packratios = new FloatArrayPackage(this, this.Dsp, (this.Text + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(15832)), this.NumberOfPoints);
				packratios.FriendlyName = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(15848);
				packratios.DoubleValues = ratarr;
				packratios.mode = 1;
				packratios.address = ((uint) ((NumberOfPoints + 2)));
				// Ratios are rewritten on every call, whatever the command.
				Dsp.Write(packratios);
				// Sample positions are rewritten only when the command starts with this prefix;
				// other commands leave the position table as it was.
				if (command.StartsWith(eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(19498)))
				{
					double[] sampclearr = new double[NumberOfPoints];
					sampclearr[0] = 0;
					for (int j = 1; (j < NumberOfPoints); j++)
					{
						sampclearr[j] = ((double[])(arr[2]))[(j - 1)];
					}
					packsamples = new FixInt32ArrayPackage(this, this.Dsp, (this.Text + eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(15802)), 32, 0, NumberOfPoints);
					packsamples.FriendlyName = eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1.exnYuFjoV(15818);
					packsamples.DoubleValues = sampclearr;
					packsamples.mode = 1;
					packsamples.address = 2;
					this.Dsp.Write(packsamples);
				}
			}
			return;
		}
		
		// Read through IChimeCellConstGain when Cell implements it, otherwise through IChimeCell;
		// if Cell implements neither, the cast yields null and reading NumberOfPoints throws
		// NullReferenceException.
		private int NumberOfPoints
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
            get
			{
				if ((Cell is RALDARENCtrls.IChimeCellConstGain))
				{
					return ((Cell as RALDARENCtrls.IChimeCellConstGain).NumberOfPoints);
				}
				return ((Cell as RALDARENCtrls.IChimeCell).NumberOfPoints);
            }
		}
	}
}
