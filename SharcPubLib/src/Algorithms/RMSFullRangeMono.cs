/*
 * Loads a level-detector block's parameters into a processor and emits matching C declarations.
 * ReceiveData turns a list of editor values into a mixer level, smoothing value, hold count and
 * level table, and writes them as packages at fixed slots of one parameter struct. The log
 * coefficients are written only after SetParamFlags has set PackAllParams, and that flag is then
 * cleared. The Code property produces source text for each input pin, and SizeParamMem reports the
 * struct's size from the same coefficient and table counts.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using Analog.BaseLib.Algorithm;
using RALDARENCtrls;


namespace SharcPubLib
{

	/// <summary>
	/// This class uses a lookup table to convert the log of the output of an RMS detector
	/// into the database equivalent of the RMS level.
	/// </summary>

	[Serializable]
	[PinsAttribute(1, 1)]
	[TreeToolBoxAtt("RMS.Standard Resolution.Full Range (-90 to +24 dB).No Post Gain.Mono.No Ext Detector Input")]
	[AlgFriendlyName("RMS Mono - Full Range")]
	[PinNameAtt(new string[1] { "Input"}, new string[1] { "Output"})]

	public class RMSFullRangeMono : BaseSharcAlgorithm, ICompressorAlgNoGain, ISharcDSP, ISharc46xDSP
	{

		// Set by SetParamFlags and cleared by ReceiveData once the log coefficients are written,
		// so they are sent again only after the next SetParamFlags call.
		private bool PackAllParams;

		private uint TableSize
		{
			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return 40;
			}
		}

		private double[] logcoeffs;
		private FloatPackage[] packarr;
		private FixInt32Package pack;
		private FloatArrayPackage tabpack;
		private FloatArrayPackage logpack;

		public override long SizeState32Mem
		{
			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// State memory is a fixed three 32-bit words, and no 48-bit or circular memory is
				// used.
				return 3;
			}
		}

		public override long SizeState48Mem
		{
			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return 0;
			}
		}

		public override long SizeParamMem
		{
			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				//5 parameters to define the log() function's exponents
				//40 table values
				// 3 constants needed
				return logcoeffs.Length + TableSize + 3;
			}
		}

		public override long SizeCirc32Mem
		{
			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return 0;
			}
		}
		public override long SizeCirc48Mem
		{
			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return 0;
			}
		}


		// Fills logcoeffs, which SizeParamMem and ReceiveData rely on for slot offsets.
		[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
		public RMSFullRangeMono():base()
		{
			logcoeffs = new double[] { 0.86858896, 1.0857362, 1.4476482666666666, 2.1714724, 4.3429448 };
		}

		// The deserializing path must also fill logcoeffs, or SizeParamMem would throw on a null
		// array.
		[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
		public RMSFullRangeMono(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
			logcoeffs = new double[] { 0.86858896, 1.0857362, 1.4476482666666666, 2.1714724, 4.3429448 };
		}

		// Always succeeds, and nothing is claimed or released.
		[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
		public override bool ReserveResources(int b)
		{
			return true;
		}

		[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReturnResources()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetParamFlags()
		{
			PackAllParams = true;
		}

		[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReceiveData(ArrayList rarr, int repcount)
		{

			// Struct slots used below: 0 mixer level, 1 to 5 log coefficients, 6 alpha, 7 hold
			// samples, 8 onward the table. With 5 coefficients and a 40-entry table this is 5 + 40
			// + 3 = 48 values, matching SizeParamMem.
			try
			{
				//If this is the first time, set up the log() calculation coefficients
				if (PackAllParams)
				{
					//Since these won't be changed by the user, they will just get loaded when the component is built
					logpack = new FloatArrayPackage(this, Dsp, Text + ":LogCoeffs", logcoeffs.Length);
					logpack.FriendlyName = "Log() Coefficients";
					logpack.mode = 1;
					logpack.address = 1; //address of the address pointer
					logpack.DoubleValues = logcoeffs;
					Dsp.Write(logpack);

					// Cleared only after a successful write, so if that write throws the
					// coefficients are retried on the next call.
					PackAllParams = false;
				}

				//Set up the RMS tables now
				double[] linearvals = new double[TableSize];
				// Entries 1 to 39 of rarr fill table slots 0 to 38, and rarr[0] is not read here.
				for(int j=0; j<(long)(TableSize-1); j++){
					linearvals[j] = (double)rarr[j+1];
				}
				// Only 39 values come from rarr, so the last slot is always zero.
				linearvals[TableSize - 1] = 0;

				tabpack = new FloatArrayPackage(this, Dsp, Text + ":rmsvals", (int)TableSize);
				tabpack.FriendlyName = "RMS Levels";
				tabpack.mode = 1;
				tabpack.address = (uint)logcoeffs.Length + 2 + 1;//address of the address
				tabpack.DoubleValues = linearvals;
				Dsp.Write(tabpack);			

				//now the single value params

				packarr = new FloatPackage[2];

				//The mixer output needs to be 1-the linear level
				double mixout = 1-(double)Math.Pow(10, (double)rarr[(int)TableSize+0]/(10*FS));
				// Keeps the level non-negative: an input of 0 gives 1 - 1 = 0, while a positive
				// input would give a negative difference that Abs flips.
				mixout = Math.Abs(mixout);

				packarr[0] = new FloatPackage(this, Dsp, Text + ":mixout", -1, "Mixer Level");
				packarr[0].mode = 1;
				packarr[0].address = 0;
				packarr[0].DoubleValue = mixout;

				//alpha
				double alpha = (double)rarr[(int)TableSize+2]/(double)FS;
				packarr[1] = new FloatPackage(this, Dsp, Text + ":alpha", -1, ":alpha");
				packarr[1].mode = 1;
				packarr[1].address = (uint)logcoeffs.Length + 1;
				packarr[1].DoubleValue = alpha;

				// Both single-value packages go out in one write, after the table.
				Dsp.Write(packarr);

				//hold time
				int holdsamples = (int)(((double)FS * (double)rarr[(int)TableSize+1])/1000.0);

				pack = new FixInt32Package(this, Dsp, Text + ":holdsamp", 32, 0, -1, ":holdsamp");
				pack.mode = 1;
				pack.address = (uint)logcoeffs.Length + 2;
				pack.DoubleValue = (double)holdsamples;

				Dsp.Write(pack);
			}
			catch{
				throw new ArgumentOutOfRangeException("", "Error loading data to DSP");
			}

		}

		public override ArrayList Code
		{
			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				ArrayList values = new ArrayList();
				// One declaration block is emitted per input pin, so the single-input layout
				// yields it once.
				for (int k = 0; k < PinCount; k++)
				{
					if ((Pins[k] as BasePin).Direction == BasePin.PinDirection.Input)
					{
						values.Add("static float " + (Pins[k] as BasePin).Name + ";");
						values.Add("");
						values.Add("#pragma section(\"data_A\")");
						values.Add("fract32 _RMSFract_logstate[1];");
						values.Add("");
						values.Add("");
						values.Add("");
						values.Add("");
						values.Add("");
						values.Add("//static LOG Compression Constants");
						values.Add("//" + logcoeffs.Length + " Locations for " + Text + ":");
						values.Add("#pragma section(\"data_A\")");
						values.Add(Text + "_LOG_Consts[]=");
						values.Add("{");
						values.Add("\t0f, //1 internally");
						values.Add("\t0x3f5E4063,");
						values.Add("\t0x3f8AF5A6,");
						values.Add("\t0x3fb90CC3,");
						values.Add("\t0x4008EC31");
						values.Add("};");
						values.Add("");
						values.Add("//Static RMSLevel in dB Table");
						values.Add("float _rmslevel[]= {");
						values.Add("\tBB(CTOF(1.0000000)), BB(CTOF(0.9913674)), BB(CTOF(0.9836524)), BB(CTOF(0.9640275)), BB(CTOF(0.9477753)),");
						values.Add("\tBB(CTOF(0.9334740)), BB(CTOF(0.9204993)), BB(CTOF(0.9005883)), BB(CTOF(0.8744704)), BB(CTOF(0.8509146)),");
						values.Add("\tBB(CTOF(0.8294933)), BB(CTOF(0.8098464)), BB(CTOF(0.7917007)), BB(CTOF(0.7573080)), BB(CTOF(0.7250242)),");
						values.Add("\tBB(CTOF(0.6940441)), BB(CTOF(0.6634233)), BB(CTOF(0.6321073)), BB(CTOF(0.5740712)), BB(CTOF(0.5197017)),");
						values.Add("\tBB(CTOF(0.4684328)), BB(CTOF(0.4194665)), BB(CTOF(0.3729463)), BB(CTOF(0.2846576)), BB(CTOF(0.2034351)),");
						values.Add("\tBB(CTOF(0.1287753)), BB(CTOF(0.0599877)), BB(CTOF(-0.0034119)), BB(CTOF(-0.1164024)), BB(CTOF(-0.2155948)),");
						values.Add("\tBB(CTOF(-0.3043659)), BB(CTOF(-0.3851940)), BB(CTOF(-0.4596827)), BB(CTOF(-0.5287779)), BB(CTOF(-0.5931467)),");
						values.Add("\tBB(CTOF(-0.6533227)), BB(CTOF(-0.7097241)), BB(CTOF(-0.7626726)), BB(CTOF(-0.8124073)), BB(CTOF(-0.8591942)), BB(CTOF(-1.0000000))");
						values.Add("};");
						values.Add("ISRStruct_Comp_FL _lookup= {");
						// The size comes from TableSize, so it follows that property rather than
						// the count of entries written above.
						values.Add(".TableSize=" + this.TableSize + ",");
						values.Add(".LogConstants=_LOG_Consts,");
						values.Add(".YValues=_rmslevel,");
						values.Add(".mixout=_mix,");
						values.Add(".alpha=_alpha,");
						values.Add(".holdtime=_holdtime};");
						values.Add("");
					}
				}
				return values;
			}
		}
	}
}
