/*
 * Turns a chime description into DSP parameter memory. That description is a start tone, a list of
 * frequency breakpoints (each a sample position plus an exponential slope), a start gain and a
 * list of gain breakpoints. The start tone is written as the sine and cosine of its per-sample
 * angle, and each frequency segment gets a cosine and sine rotation value. ReceiveData rebuilds
 * and writes every block at once and refills the freqIn breakpoint list. ReceiveSingleChime later
 * rewrites only the blocks picked by a command prefix, reusing the freqIn entries in place. All
 * addresses and sizes come from the GUI cell's current point counts, so the writers and
 * SizeParamMem must keep one shared layout.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;

namespace SharcPubLib
{
	/// <summary>
	/// One input pin and two output pins; MakePin forces the data type of some of them to FLOAT.
	/// </summary>
	[Serializable]
	[PinsAttribute(1,2)]
	[PinNameAtt(new string[]{"Enable/Disable Chime"}, new string[]{"Chime Output", "Chime End Flag"})]
	[TreeToolBoxAtt("Chime.Modulated Frequency and Gain.Linear")]
	[AlgFriendlyName("Freq - Gain Chime (Linear)")]
	public class ChimeWGain:BaseSharcAlgorithm,ISharcDSP,ISharc46xDSP, RALDARENCtrls.IIndividualChime, RALDARENCtrls.IChimeWGain
	{
		// Last sine/cosine pair written for the start tone, at parameter addresses 0 and 1.
		private Analog.BaseLib.IC.FixInt32Package[] packarr;
		// Last block of per-segment cosines followed by sines, placed right after the sample
		// positions.
		private Analog.BaseLib.IC.FixInt64ArrayPackage packsinecos;
		// Last block of frequency-breakpoint sample positions, written as plain integers from
		// address 2.
		private Analog.BaseLib.IC.FixInt32ArrayPackage packsamples;
		// Last block of gain-breakpoint sample counts.
		private Analog.BaseLib.IC.FixInt32ArrayPackage gainpacksamples;
		// Last start-gain word, written right after the cosine/sine block.
		private Analog.BaseLib.IC.FloatPackage Startgain;
		// Last block of gain values, placed after the gain sample counts.
		private Analog.BaseLib.IC.FloatArrayPackage packgain;

	    // Frequency breakpoints as AlgDataStructure entries: entry 0 is the start tone, entries
	    // 1..N-1 are the breakpoints. ReceiveSingleChime reads and updates these entries, so
	    // ReceiveData must fill the list first.
	    private ArrayList freqIn;

		// Fixed 11 words of 32-bit state; the block uses no 48-bit state and no circular buffers.
		public override long SizeState32Mem {
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    get {return 11;}
		}

		public override long SizeState48Mem {
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    get	{ 
				return 0;
			}
		}

		// With F = NumberOfFreqPoints-1 and G = NumberOfGainPoints-1, the size is 2 + 5F + 1 + 2G.
		// For example, 4 and 3 points give 2+15+1+4 = 22 words. The layout is then: sin/cos at
		// 0-1, positions at 2-4, cosines/sines at 5-16, start gain at 17, gain counts at 18-19,
		// gains at 20-21. The sum only matches if each cosine/sine entry takes two words.
		public override long SizeParamMem {
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    get {return 2+5*(this.NumberOfFreqPoints-1)+1+2*(this.NumberOfGainPoints-1);}
		}

		public override long SizeCirc32Mem {
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    get	{return 0;}
		}

		public override long SizeCirc48Mem {
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    get	{return 0;}
		}

		// Both constructors start freqIn empty; it is not restored from serialized data.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ChimeWGain()
		{
			freqIn = new ArrayList();
		}
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ChimeWGain(SerializationInfo info, StreamingContext context) : base(info, context) 
		{
			freqIn = new ArrayList();
		}
		// Always reports success and holds nothing, so ReturnResources has nothing to release.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool ReserveResources(int b){return true;}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReturnResources(){}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
		{
			// PinCount is the number of pins already made, so the first and third pins are forced
			// to FLOAT whatever data type was asked for; the second keeps the requested type.
			if (base.PinCount == 0 || base.PinCount == 2)
			{
				data = BasePin.PinData.FLOAT;
			}

			return base.MakePin (dir, signal, data);
		}

		// Read from the GUI cell on every access, so sizes and addresses always follow its current
		// count. If the cell does not implement IChimeWGainGUI, the as-cast gives null and the
		// access throws.
		private int NumberOfFreqPoints
		{
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    get
			{
				return (base.Cell as RALDARENCtrls.IChimeWGainGUI).NumberOfFreqPoints;
			}
		}

		private int NumberOfGainPoints
		{
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    get
			{
				return (base.Cell as RALDARENCtrls.IChimeWGainGUI).NumberOfGainPoints;

			}
		}
		
		// Input slots in rarr: [0] frequency-breakpoint sample positions, [1] per-breakpoint
		// slopes, [2] start frequency as a fraction of half the sample rate, [3] gain sample
		// counts, [4] gain values, [5] start gain. Only the first N-1 entries of each array are
		// used.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReceiveData (ArrayList rarr, int repcount)
		{
			try
			{
				int newSampleInterval;
				double newFreq;

				// The list is rebuilt from scratch, so entries left over from an earlier point
				// count are dropped.
				freqIn.Clear();
		
				packarr = new FixInt32Package[2];
				packarr[0] = new FixInt32Package(this,base.Dsp,base.Text+Res.GetString("SharcModules.ChimeWGain.Write.sintone"),2,30,-1,Res.GetString("SharcModules.ChimeWGain.Write.sintone2"));
				// The per-sample angle of a tone at fraction r of half the sample rate is r·π. For
				// example, r = 0.25 gives an angle of π/4, so both sine and cosine are about
				// 0.7071.
				packarr[0].DoubleValue = Math.Sin((double)rarr[2]*Math.PI);
				packarr[0].mode = 1;
				packarr[0].address = 0;
				packarr[1] = new FixInt32Package(this,base.Dsp,base.Text+Res.GetString("SharcModules.ChimeWGain.Write.costone"),2,30,-1,Res.GetString("SharcModules.ChimeWGain.Write.costone2"));
		
				packarr[1].DoubleValue = Math.Cos((double)rarr[2]*Math.PI);
				packarr[1].mode = 1;
				packarr[1].address = 1;

				base.Dsp.Write(packarr);

				AlgDataStructure tonefreq = new AlgDataStructure();
                // Same r in hertz; for example, 0.25 at 48000 Hz gives 6000 Hz.
                tonefreq.freq = (double)rarr[2] * base.FS/2; // Use Sample Rate
				// The start tone sits at sample position 0, which the first segment's length is
				// measured from.
				tonefreq.sampleInterval = 0;
				freqIn.Add(tonefreq);

				newSampleInterval = tonefreq.sampleInterval;
				newFreq = tonefreq.freq;
				// The first N-1 slots hold cosines and the next N-1 hold sines of each segment's
				// rotation.
				double[] cosArr=new double[2*(this.NumberOfFreqPoints-1)];
				for(int i = 0; i < this.NumberOfFreqPoints-1; ++i)
				{

					tonefreq = new AlgDataStructure();

					tonefreq.slopeIn = (rarr[1] as double[])[i];
					// Positions are treated as absolute: segment length is the difference from the
					// previous position, not the value itself.
					tonefreq.sampleInterval = (int)(rarr[0] as double[])[i];

					// Exponential sweep: the new frequency is the previous one times slope raised
					// to the segment length. For example, 6000 Hz with slope 0.999 over 1000
					// samples gives about 6000·0.3677 ≈ 2206 Hz.
					tonefreq.freq = ((double)newFreq*(Math.Pow(tonefreq.slopeIn,tonefreq.sampleInterval - newSampleInterval)));

					freqIn.Add(tonefreq);
		
					// Average frequency change per sample over the segment, in hertz; the tiny
					// added term keeps the divisor nonzero when two positions are equal. For the
					// example above this is (2206-6000)/1000 ≈ -3.79 Hz per sample.
					double tempdiff = ((double)(tonefreq.freq-newFreq)/(tonefreq.sampleInterval - newSampleInterval + 0.00000000001));
		
					// Converts that per-sample change to an angle, 2π·Δf/FS, and stores its cosine
					// in the first half and its sine in the second half.
					cosArr[i]=Math.Cos(tempdiff*2*Math.PI/base.FS);
                    cosArr[NumberOfFreqPoints - 1 + i] = Math.Sin(tempdiff * 2 * Math.PI / base.FS);

					// Carries this breakpoint forward as the start of the next segment.
					newSampleInterval = tonefreq.sampleInterval;
					newFreq = tonefreq.freq;
				}
				double[] sampleArr=new double[this.NumberOfFreqPoints-1];
				// Copies only the first N-1 positions; a shorter input array throws, and the catch
				// below turns that into the parameter-limits error.
				Array.Copy((Array)(rarr[0] as double[]), (Array)sampleArr, this.NumberOfFreqPoints-1);

				packsamples = new FixInt32ArrayPackage(this,base.Dsp,base.Text+Res.GetString("SharcModules.ChimeWGain.Write.Apackets"),32,0,NumberOfFreqPoints-1); 
				packsamples.FriendlyName = Res.GetString("SharcModules.ChimeWGain.Write.Apackets2");
				packsamples.DoubleValues = sampleArr;
				packsamples.mode = 1;
				packsamples.address = (uint)(2);
				base.Dsp.Write(packsamples);

				packsinecos = new FixInt64ArrayPackage(this,base.Dsp,base.Text+Res.GetString("SharcModules.ChimeWGain.Write.Bpackets"),2,62,2*(NumberOfFreqPoints-1));
				packsinecos.FriendlyName = Res.GetString("SharcModules.ChimeWGain.Write.Bpackets2");
				packsinecos.DoubleValues = cosArr;
				packsinecos.mode = 1;
				// Address N+1 (that is, F+2) is the first word after the F sample positions
				// written from address 2.
				packsinecos.address = (uint)(NumberOfFreqPoints+1);
				base.Dsp.Write(packsinecos);

				Startgain = new FloatPackage(this,base.Dsp,base.Text+Res.GetString("SharcModules.ChimeWGain.Write.Startgain"),-1,Res.GetString("SharcModules.ChimeWGain.Write.Startgain2"));
				Startgain.DoubleValue = (double)rarr[5];
				Startgain.mode = 1;
				// Start gain follows the 2 + F + 4F words of tone, positions and cosine/sine data.
				Startgain.address = (uint)((NumberOfFreqPoints-1)*5+2);
				base.Dsp.Write(Startgain);

				double[] gainnumsamples=new double[this.NumberOfGainPoints-1];
				Array.Copy((Array)(rarr[3] as double[]), (Array)gainnumsamples, this.NumberOfGainPoints-1);

				gainpacksamples = new FixInt32ArrayPackage(this,base.Dsp,base.Text+Res.GetString("SharcModules.ChimeWGain.Write.GainNSamples"),32,0,NumberOfGainPoints-1); 
				gainpacksamples.FriendlyName = Res.GetString("SharcModules.ChimeWGain.Write.GainNSamples2");
				gainpacksamples.DoubleValues = gainnumsamples;
				gainpacksamples.mode = 1;
				// Gain sample counts directly follow the start gain.
				gainpacksamples.address = (uint)((NumberOfFreqPoints-1)*5+3); 

				base.Dsp.Write(gainpacksamples); 

				double[] gain=new double[this.NumberOfGainPoints-1];
				Array.Copy((Array)(rarr[4] as double[]), (Array)gain, this.NumberOfGainPoints-1);
				packgain = new FloatArrayPackage(this,base.Dsp,base.Text+Res.GetString("SharcModules.ChimeWGain.Write.GainN"),NumberOfGainPoints-1);
				packgain.FriendlyName = Res.GetString("SharcModules.ChimeWGain.Write.GainN2");
				packgain.DoubleValues = gain ;
				packgain.mode = 1;
				// Gain values follow the G gain sample counts.
				packgain.address = (uint)((NumberOfFreqPoints-1)*5+(NumberOfGainPoints-1)+3); 
				base.Dsp.Write(packgain); 
			}
			catch
			{
				// Any failure in the method (a cast, a null, or a short array) is reported as this
				// one exception, and the original is dropped. Writes made before the failure stay
				// in place.
				throw new ArgumentOutOfRangeException("",Res.GetString("RALDARENEngine.SharcAlg.txtOutsideParameterLimits"));
			}
		}

		// For each input pin, emits the block's code lines from resource strings. The frequency
		// point count is inserted as F and 2F, and the gain point count as G.
		public override ArrayList Code
		{
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    get
			{
				ArrayList arr;

				arr = new ArrayList();

				for(int i = 0;i < base.PinCount;i++)
				{
					// Only input pins produce a code block; output pins are skipped.
					if((this.Pins[i] as BasePin).Direction != BasePin.PinDirection.Input)continue;
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.start")+(base.Pins[i] as BasePin).Name+">>");
					// The loop count in this line is the number of frequency segments, F.
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.var1")+(NumberOfFreqPoints-1).ToString()+Res.GetString("SharcPubLib.ChimeWGain.Code.var1a")); 

					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.sin"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.cos"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.a1"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.r1"));

					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.n"));
					
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.l")+(NumberOfFreqPoints-1).ToString()+Res.GetString("SharcPubLib.ChimeWGain.Code.var2a"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.cba"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.eld"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.g"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln12"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln13"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln14"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln15"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln16"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln17"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln18"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln19"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln20"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln21"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln22"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln23"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln24"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln25"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln26"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln27"));
					// On DSPs that implement ISharc46xDSP the ln27 line is emitted a second time.
					if(base.Dsp is ISharc46xDSP)
						arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln27"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln29"));
					
					// This count is 2F, the number of entries in the cosine/sine block.
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.var2")+(2*(NumberOfFreqPoints-1)).ToString()+Res.GetString("SharcPubLib.ChimeWGain.Code.var2a"));

					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.sinekan"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.powbie"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.cbpower"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.bdlkqzzuw"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.b"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.a"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.divide"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.subtraction"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.multi"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.sasabs"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.end"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln42"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln43"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln44"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln45"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln46"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln47"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln48"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln49"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln50"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln51"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln52"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln53"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln54"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln55"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln56"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln57"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln58"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln59"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln60"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln61"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln62"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln63"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln64"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln65"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln66"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln67"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln68"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln69"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln70"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln71"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln72"));


					// The gain section reuses the var1 template, this time with the gain segment
					// count G.
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.var1")+(NumberOfGainPoints-1).ToString()+Res.GetString("SharcPubLib.ChimeWGain.Code.var1a"));

					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.1Var2"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.dwdm4m3"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.tts"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.loggs")+(NumberOfGainPoints-1)+Res.GetString("SharcPubLib.ChimeWGain.Code.var2a"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.qtt"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.vau"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.2s"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.t1"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.23352"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.fi"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.l1"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.again"));
					// ln54 and ln58 are shared with the frequency section.
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln54"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.o1"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.p1"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.ln58"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.q1"));
					arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.fini"));

					// The die11 line is added only when the block does not have exactly two pins.
					if(base.PinCount != 2)
						arr.Add(Res.GetString("SharcPubLib.ChimeWGain.Code.die11"));
				}

				return arr;
			}
		}

		// Rewrites one group of parameters picked by the command's prefix; each matching prefix
		// runs its own branch. Slot meanings differ by command: for frequency, [0] slopes, [1]
		// start fraction and [2] positions; for start gain, [0] gains and [1] start gain; for
		// either duration, [2] sample counts.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ReceiveSingleChime(ArrayList arr, string command)
		{
			int newSampleInterval;
			double newFreq;
			AlgDataStructure tonefreq ;
			// Pads freqIn with default entries (position 0, frequency 0) until it has an entry for
			// every frequency point, as the frequency branch below reads up to entry N-1.
			while (this.NumberOfFreqPoints>freqIn.Count)
			{
				tonefreq = new AlgDataStructure();
				freqIn.Add(tonefreq);
			}
			

			if (command.StartsWith(Res.GetString("SharcModules.ChimeWGain.FrequencyR"))==true) 
			{
				tonefreq = (AlgDataStructure)freqIn[0];
				// Updates the shared entry 0 in place, with the same r·FS/2 conversion as
				// ReceiveData.
				tonefreq.freq = ((double)arr[1]*base.FS)/2;
		   
				
				// Segments are measured from entry 0's position, which ReceiveData sets to 0.
				newSampleInterval = tonefreq.sampleInterval;
				newFreq = tonefreq.freq;
	
				packarr = new FixInt32Package[2];
				packarr[0] = new FixInt32Package(this,base.Dsp,base.Text+Res.GetString("SharcModules.ChimeWGain.Write.sintone"),2,30,-1,Res.GetString("SharcModules.ChimeWGain.Write.sintone2"));
				packarr[0].DoubleValue = Math.Sin((double)(arr[1])*Math.PI);
				packarr[0].mode = 1;
				packarr[0].address = 0;
				packarr[1] = new FixInt32Package(this,base.Dsp,base.Text+Res.GetString("SharcModules.ChimeWGain.Write.costone"),2,30,-1,Res.GetString("SharcModules.ChimeWGain.Write.costone2"));
	
				packarr[1].DoubleValue = Math.Cos((double)(arr[1])*Math.PI);
				packarr[1].mode = 1;
				packarr[1].address = 1;

				// This branch uses the positions in arr[2] only to compute rotations; it does not
				// write the position block.
				base.Dsp.Write(packarr);

				double[] cosArr=new double[2*(this.NumberOfFreqPoints-1)];
				for(int i = 0; i < this.NumberOfFreqPoints-1; ++i)
				{
					// AlgDataStructure is a class, so changing this entry also changes the stored
					// breakpoint in freqIn.
					tonefreq = (AlgDataStructure)freqIn[i+1];

					tonefreq.slopeIn = (arr[0] as double[])[i];
					tonefreq.sampleInterval = (int)(arr[2] as double[])[i];

					// Same exponential sweep and per-sample rotation as ReceiveData, recomputed
					// for every segment because each frequency depends on the previous one.
					tonefreq.freq = ((double)newFreq*(Math.Pow(tonefreq.slopeIn,tonefreq.sampleInterval - newSampleInterval)));
	
					double tempdiff = ((double)(tonefreq.freq-newFreq)/(tonefreq.sampleInterval - newSampleInterval + 0.00000000001));
	
					cosArr[i]= Math.Cos(tempdiff*2*Math.PI/base.FS );
					cosArr[NumberOfFreqPoints-1+i]=Math.Sin(tempdiff*2*Math.PI/base.FS);

					newSampleInterval = tonefreq.sampleInterval;
					newFreq = tonefreq.freq;
				}

				packsinecos = new FixInt64ArrayPackage(this,base.Dsp,base.Text+Res.GetString("SharcModules.ChimeWGain.Write.Bpackets"),2,62,2*(NumberOfFreqPoints-1));
				packsinecos.FriendlyName = Res.GetString("SharcModules.ChimeWGain.Write.Bpackets2");
				packsinecos.DoubleValues = cosArr;
				packsinecos.mode = 1;
				packsinecos.address = (uint)(NumberOfFreqPoints+1);
				base.Dsp.Write(packsinecos);
			}

			// Writes only the frequency positions; the cosine/sine block built from older
			// positions is left as it was.
			if (command.StartsWith(Res.GetString("SharcModules.ChimeWGain.Duration1R"))==true) 
			{	
				double[] sampleArr = new double[this.NumberOfFreqPoints-1];
				Array.Copy((Array)(arr[2] as double[]), (Array)sampleArr, this.NumberOfFreqPoints-1);
				packsamples = new FixInt32ArrayPackage(this,base.Dsp,base.Text+Res.GetString("SharcModules.ChimeWGain.Write.Apackets"),32,0,NumberOfFreqPoints-1); 
				packsamples.FriendlyName = Res.GetString("SharcModules.ChimeWGain.Write.Apackets2");
				packsamples.DoubleValues = sampleArr;
				packsamples.mode = 1;
				packsamples.address = (uint)2;
				base.Dsp.Write(packsamples);

			}
			// Writes the start gain and the gain values, but not the gain sample counts.
			if (command.StartsWith(Res.GetString("SharcModules.ChimeWGain.StartGainR"))==true) 
			{ 
				Startgain = new FloatPackage(this,base.Dsp,base.Text+Res.GetString("SharcModules.ChimeWGain.Write.Startgain"),-1,Res.GetString("SharcModules.ChimeWGain.Write.Startgain2"));
				Startgain.DoubleValue = (double)arr[1];
				Startgain.mode = 1;
				Startgain.address = (uint)((NumberOfFreqPoints-1)*5+2);
				base.Dsp.Write(Startgain);

				double[] gain = new double[this.NumberOfGainPoints-1];
				Array.Copy((Array)(arr[0] as double[]), (Array)gain, this.NumberOfGainPoints-1);
				packgain = new FloatArrayPackage(this,base.Dsp,base.Text+Res.GetString("SharcModules.ChimeWGain.Write.GainN"),NumberOfGainPoints-1);
				packgain.FriendlyName = Res.GetString("SharcModules.ChimeWGain.Write.GainN2");
				packgain.DoubleValues = gain;
				packgain.mode = 1;
				packgain.address = (uint)((NumberOfFreqPoints-1)*5+(NumberOfGainPoints-1)+3);
				base.Dsp.Write(packgain);
			}

			// Writes only the gain sample counts, at the same address ReceiveData uses.
			if (command.StartsWith(Res.GetString("SharcModules.ChimeWGain.Duration2R"))==true) 
			{	
				double[] gainNumSamples = new double[this.NumberOfGainPoints-1];
				Array.Copy((Array)(arr[2] as double[]), (Array)gainNumSamples, this.NumberOfGainPoints-1);

				gainpacksamples = new FixInt32ArrayPackage(this,base.Dsp,base.Text+Res.GetString("SharcModules.ChimeWGain.Write.GainNSamples"),32,0,NumberOfGainPoints-1);
				gainpacksamples.FriendlyName = Res.GetString("SharcModules.ChimeWGain.Write.GainNSamples");
				gainpacksamples.DoubleValues= gainNumSamples;
				gainpacksamples.mode = 1;
				gainpacksamples.address = (uint)((NumberOfFreqPoints-1)*5+3); 

				base.Dsp.Write(gainpacksamples); 

			}
		}

		// One frequency breakpoint: its slope, its resulting frequency in hertz and its absolute
		// sample position.
		private class AlgDataStructure 
		{
		    [MethodImpl(MethodImplOptions.NoInlining)]
		    public AlgDataStructure() {}	
			public double slopeIn;
			public double freq;
			public int sampleInterval;	
		}

	}
}
