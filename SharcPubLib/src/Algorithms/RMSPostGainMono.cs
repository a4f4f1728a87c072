/*
 * Converts host-side settings into the words a DSP block reads from parameter memory, and produces
 * the C declaration text for that block. SetParamFlags arms a one-shot flag. The next ReceiveData
 * then writes the five log coefficients once, and every call writes the 34-entry lookup table,
 * smoothing coefficient, makeup gain, sustain and delay at fixed offsets derived from the
 * coefficient count. SizeParamMem reports the same layout: alpha at 0, coefficients at 1–5,
 * sustain 6, delay 7, makeup 8 and the table at 9–42, which is 43 words.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;
using BaseLib = Analog.BaseLib;
using Analog.BaseLib.IC;

namespace SharcPubLib
{

	[Serializable()]
	[BaseLib.Algorithm.PinsAttribute(1, 1)]
	[BaseLib.Algorithm.PinNameAtt(new string[] {
		"Input"}, new string[] {
		"Output"})]
	[BaseLib.Algorithm.TreeToolBoxAtt(@"RMS.Standard Resolution.Lower Range (-90 to +6 dB).Post Gain.Mono.No Ext Detector Input")]
	[BaseLib.Algorithm.AlgFriendlyName("RMS Mono (Post Gain)")]
	public class RMSPostGainMono :  BaseSharcAlgorithm, RALDARENCtrls.ICompressorAlg, ISharcDSP, ISharc46xDSP
	{
	
		#region Parameter Code

		// Starts false, so the coefficients are not written until SetParamFlags has run;
		// ReceiveData clears it after one write.
		bool PackAllParams;
		// The starting state: nothing armed for writing until SetParamFlags.
		void SetDefaults()
		{
			PackAllParams = false;
		}
		// The table length sets both the slice taken from the received list and the size of the
		// declared buffer.
		uint TableSize{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return 34; }
		}		
        /// <summary>Constructor</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public RMSPostGainMono() 
		{			
			// Both constructors load the same fixed coefficients, so a deserialized instance never
			// takes them from the stream.
			SetDefaults();

			logcoeffs = new double[5] {
										  0.86858896,
										  1.0857362,
										  1.4476482666666666,
										  2.1714724,
										  4.3429448
									  };
		}

		/// <summary>Constructor</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public RMSPostGainMono (SerializationInfo info, StreamingContext context) : base(info, context)
		{
			SetDefaults();

			logcoeffs = new double[5] {
										  0.86858896,
										  1.0857362,
										  1.4476482666666666,
										  2.1714724,
										  4.3429448
									  };
		}
		#endregion		
		
		#region Circle Buffers
		/// <summary>
        /// Reserve resources to execute algorithm. 
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool ReserveResources(int buffersize)
		{
			
			return true;
		}
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReturnResources()
		{
		}
        #endregion
		
		#region Dynamic Init

        // Makes the next ReceiveData resend the log coefficients along with the per-call values.
        [MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetParamFlags()
		{
			PackAllParams = true;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReceiveData(ArrayList rarr, int repcount)
		{			
			// Any failure is rethrown as the same ArgumentOutOfRangeException and the original
			// exception is lost. For example, an element that is not a boxed double gives an
			// InvalidCastException, and a list with fewer than 44 entries makes GetRange or an
			// index fail.
			try
			{
				if(PackAllParams){
					logpack = new FloatArrayPackage(this, Dsp, Text + ".logcoeffs", logcoeffs.Length);
					logpack.FriendlyName = "Logarithm Coefficients: ";
					logpack.mode = 1; 
					logpack.address = 1; 
					logpack.DoubleValues = logcoeffs;
					Dsp.Write(logpack);
					
					PackAllParams = false;
				}
				
				tabpack = new FloatArrayPackage(this, Dsp, Text + ".table", (int)TableSize);
				tabpack.FriendlyName = "Logarithm Lookup Table: ";
				tabpack.mode = 1; 
				// The offset is 5 + 4 = 9, which places the table right after the four scalar
				// slots that follow the coefficients.
				tabpack.address = (uint)(logcoeffs.Length + 4); 
				// Takes elements 1 through 34 of the received list, so element 0 is skipped.
				tabpack.DoubleValues = (double[])rarr.GetRange(1, (int)TableSize).ToArray(typeof(double));
				Dsp.Write(tabpack);
				
				packarr = new FloatPackage[3];
				// Adding 1e-6 keeps the divisor from being zero when FS is 0. Abs on the next line
				// makes the stored value non-negative whatever the sign of the input.
				double alpha = 1 - Math.Pow(10, (double)rarr[40]/(10 * (FS + 1e-6))); 				
				alpha = Math.Abs(alpha);
				packarr[0] = new FloatPackage(this, Dsp, Text + ".alpha", -1, "Ballistics Coefficient: ");
				packarr[0].mode = 1;
				packarr[0].address = 0;
				packarr[0].DoubleValue = alpha;
				// Converts decibels to a linear gain: 6 gives 10^0.3 ≈ 1.995.
				double makeup = Math.Pow(10, (double)rarr[41]/20); 
				packarr[1] = new FloatPackage(this, Dsp, Text + ".makeup", -1, "Makeup Gain: ");
				packarr[1].mode = 1;
				packarr[1].address = (uint)(logcoeffs.Length + 3);
				packarr[1].DoubleValue = makeup;
				// Dividing by the sample rate turns a count into a ratio: 48000 at FS 48000 gives
				// just under 1.0.
				double sustain = (double)rarr[43] / (FS + 1e-6);				
				packarr[2] = new FloatPackage(this, Dsp, Text + ".sustain", -1, ".sustain");
				packarr[2].mode = 1;
				packarr[2].address = (uint)(logcoeffs.Length + 1);
				packarr[2].DoubleValue = sustain;
				Dsp.Write(packarr);
				// Milliseconds to samples, truncated by the int cast: 10 ms at FS 48000 gives 480.
				double delaysamps = (int)(FS * (double)rarr[42] / 1000); //in samples
				// The delay goes out as a 32-bit fixed-point integer, while the other scalars go
				// out as floats.
				pack = new FixInt32Package(this, Dsp, Text + ".delay", 32, 0, -1, ".delay");
				pack.mode = 1;
				pack.address = (uint)(logcoeffs.Length + 2);
				pack.DoubleValue = delaysamps;
				Dsp.Write(pack);
			}
			catch{
				throw new ArgumentOutOfRangeException("", "Sorry, invalid value passed to DSP.");
			}	
		}
		#endregion
		
		#region Properties
		/// <summary>Code disply text.</summary>
		public override ArrayList Code
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get{
			
			ArrayList al = new ArrayList();
			// One declaration block is emitted per input pin, and Text prefixes the per-instance
			// names.
			for (int i = 0; i < this.PinCount; i++)
			{
			    if ((this.Pins[i] as BaseLib.Pin.BasePin).Direction == BaseLib.Pin.BasePin.PinDirection.Input) 
				{
					al.Add("float * " + (Pins[i] as BaseLib.Pin.BasePin).Name + ";"); 
					al.Add("#pragma section(\"data1\", ReadOnly)");
				    al.Add("#pragma align(8)");
				    al.Add("float iiflags = 31;");
				    al.Add("float emergency_gain;");
					al.Add("float " + this.Text + ";");
					al.Add("float logcoeffs[" + logcoeffs.Length + "] = {");
					al.Add(@"                            " + this.Text + "input,");
					al.Add(@"                            " + this.Text + "circbuf,");
					al.Add(@"                            " + this.Text + "delay,");
					al.Add(@"                            " + this.Text + "alpha,");
					al.Add(@"                            " + this.Text + "temp,");
					al.Add(@"                            " + this.Text + "make,");
					al.Add(@"                            " + this.Text + "sust,");
					al.Add(@"                            " + this.Text + "sustcount;");
					al.Add(@"#pragma align(8)");
					al.Add("section(\"dm_cirbuffers\") float circbuf[" + TableSize + "];");	
				}
			}
			return al;}
		}
		#endregion
		
		#region Variables
		// Its length of 5 drives every parameter offset, the C array size and SizeParamMem.
		double[] logcoeffs;
		
		// These are rebuilt on every ReceiveData call and kept only as the last packages written.
		FloatPackage[] packarr;
		FixInt32Package pack;
		FloatArrayPackage tabpack, logpack;		
		#endregion
        /// <summary>
        /// Gets the number of 32-bit words required to store the class data.
        /// </summary>
		public override long SizeState32Mem
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return  3; }
		}
        /// <summary>
        /// Gets the number of 48-bit words required to store the class data.
        /// </summary>
		public override long SizeState48Mem
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return  0; }
		}
        /// <summary>
        /// Gets the number of 32-bit words required to store the algorithm parameters.
        /// </summary>
		public override long SizeParamMem
		{
            // 5 + 34 + 4 = 43 words: the coefficients, the table, and alpha, sustain, delay and
            // makeup.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return logcoeffs.Length + TableSize + 4; }
		}
        /// <summary>
        /// Gets the number of 32-bit address locations in the circ buffer.
        /// </summary>
		public override long SizeCirc32Mem
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 0;  }
		}
        /// <summary>
        /// Gets the number of 48-bit address locations in the circ buffer.
        /// </summary>
		public override long SizeCirc48Mem
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return  0; }
		}
    }
}
