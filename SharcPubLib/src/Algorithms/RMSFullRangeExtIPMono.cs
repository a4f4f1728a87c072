/*
 * Converts the detector settings into parameter-memory writes and emits assembler text for the
 * block's pins. SetParamFlags arms a one-shot flag, and the next ReceiveData writes the log
 * coefficients once. Every ReceiveData call writes the level table, attack, release and hold
 * values at fixed offsets that follow the log-coefficient array. Code builds the connection and
 * data-section lines, and an extra data block is added for the Uint32 input pin.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;

using Analog.BaseLib;
using Analog.BaseLib.Pin;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using RALDARENCtrls;

namespace SharcPubLib
{
	[Serializable]
	[Pins(2,1)]
	[AlgFriendlyName("RMS Mono Ext Input - Full Range")]
	[TreeToolBoxAtt("RMS.Standard Resolution.Full Range (-90 to +24 dB).No Post Gain.Mono.Ext Detector Input")]
	[PinNameAtt(new string[]{"Input Signal", "RMS Control Input" }, new string []{ "Output" })]
	public class RMSFullRangeExtIPMono : BaseSharcAlgorithm, RALDARENCtrls.ICompressorAlgNoGain, ISharcDSP, ISharc46xDSP
	{

		// Set by SetParamFlags and cleared by ReceiveData, so the coefficient array is only
		// rewritten after SetParamFlags runs again.
		protected bool PackAllParams;

		// Fixed table length, used for the table write, the parameter size and the emitted Table
		// declaration.
		protected uint TableSize{

			[MethodImpl(MethodImplOptions.NoInlining)]
			get{
				return 40;
			}
		}

		// Three 32-bit state words, with no 48-bit or circular memory.
		public override long SizeState32Mem{
	
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { 
				return 3;
			}
		}
	
		public override long SizeState48Mem{
	
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { 
				return 0; 
			}
		}
	
		// With five coefficients this gives 5 + 40 + 3 = 48 words: attack at 0, coefficients at
		// 1–5, release at 6, hold at 7 and the table at 8–47.
		public override long SizeParamMem{
	
			[MethodImpl(MethodImplOptions.NoInlining)]
			get{
				return logcoeffs.Length + TableSize + 3;
			}
		}
	
		public override long SizeCirc32Mem{
		
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { 
				return 0; 
			}
		}
	
		public override long SizeCirc48Mem{
	
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { 
				return 0; 
			}
		}

		// Its length sets every later parameter address, so changing it moves the release, hold
		// and table offsets.
		protected double[] logcoeffs;



		[MethodImpl(MethodImplOptions.NoInlining)]
		public RMSFullRangeExtIPMono()
		{
			logcoeffs = new double[] { 0.86858896, 1.0857362, 1.4476482666666666, 2.1714724, 4.3429448 };
		}





		// Sets the same coefficients as the default constructor instead of reading them from info.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public RMSFullRangeExtIPMono(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			logcoeffs = new double[] { 0.86858896, 1.0857362, 1.4476482666666666, 2.1714724, 4.3429448 };
		
		}






		// Always reports success and reserves nothing.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool ReserveResources(int b)
		{
			return true;
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReturnResources()
		{
		}

		// When PinCount is 1, the pin is made with Uint32 data whatever type was asked for, and
		// Code keys its extra block on that type.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
		{
			if (PinCount == 1) data = BasePin.PinData.Uint32;
	
			return base.MakePin (dir, signal, data);
		}



		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetParamFlags()
		{

			PackAllParams = true;

		}



		FloatArrayPackage tabpack;

		FloatPackage[] packarr;

		FixInt32Package pack;

		FloatArrayPackage logpack;



		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReceiveData(ArrayList rarr, int repcount)
		{
			try
			{

				// The coefficients go to address 1, directly after the attack word.
				if(PackAllParams)
				{

					logpack = new FloatArrayPackage(this, Dsp, Text + ".logcoeffs", logcoeffs.Length);
					logpack.FriendlyName = "Log2Coefficients";
					logpack.mode = 1;
					logpack.address = 1;
					logpack.DoubleValues = logcoeffs;

					Dsp.Write(logpack);

					PackAllParams = false;
				}

				// Entries rarr[1]..rarr[39] fill ar[0]..ar[38], and the final entry is forced to
				// 0, so rarr[0] is not read here.
				double[] ar = new double[TableSize];
				int i;
				for (i = 0; i < (TableSize-1); i++)
					ar[i] = (double)rarr[i+1];
				ar[TableSize-1] = 0;

				tabpack = new FloatArrayPackage(this, Dsp, Text + ".Table", (int)TableSize);
				tabpack.FriendlyName = "RMSLevelLookupTable";
				tabpack.mode = 1;
				tabpack.address = (uint)(logcoeffs.Length + 3);
				tabpack.DoubleValues = ar;

				Dsp.Write(tabpack);


				packarr = new FloatPackage[2];

				// A positive rarr[40] makes the power exceed 1 and the difference negative, so
				// Math.Abs keeps the coefficient non-negative.
				double attack = 1-Math.Pow(10, (double)rarr[40]/(10*FS));
				attack = Math.Abs(attack);
				packarr[0] = new FloatPackage(this, Dsp, Text + ".ExtA", -1, "PgFloatLib.Float");
				packarr[0].mode = 1;
				packarr[0].address = 0;
				packarr[0].DoubleValue = attack;

			
				// Stored per sample, so at FS = 48000 a setting of 4800 becomes 0.1.
				double release = (double)rarr[42]/FS;
				packarr[1] = new FloatPackage(this, Dsp, Text + ".ExtR", -1, ".ExtR");
				packarr[1].mode = 1;
				packarr[1].address = (uint)(logcoeffs.Length+1);
				packarr[1].DoubleValue = release;

				Dsp.Write(packarr);


				// Converts milliseconds to whole samples: 10 ms at FS = 48000 gives 480, with the
				// fraction truncated by the int cast.
				double delay_time = (int)(FS * (double)rarr[41] / 1000);
				pack = new FixInt32Package(this, Dsp, Text + ".DelayTime", 32, 0, -1, "FixDelayLib.SndDelay_HoldTime");
				pack.mode = 1;
				pack.address = (uint)(logcoeffs.Length+2);
				pack.DoubleValue = delay_time;

				Dsp.Write(pack);
		


			}
			catch
			{
				throw new ArgumentOutOfRangeException("","RMSCompressorSwept not properly initialized");
			}
		}


		public override ArrayList Code{

			[MethodImpl( MethodImplOptions.NoInlining)]

			get {

				ArrayList ar;


				ar = new ArrayList();

				for(int i = 0; i < PinCount; i++)
				{
					// Float inputs get only a connection line, while the Uint32 input also emits
					// declarations sized by the coefficient count and TableSize.
					if((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input && (Pins[i] as BasePin).Data == BasePin.PinData.Float)
						ar.Add("ConnectIPID   PortType_AUDIO   "+(Pins[i] as BasePin).Name+"   ORIGIN");



					if((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input && (Pins[i] as BasePin).Data == BasePin.PinData.Uint32 )
					{
						ar.Add("ConnectIPID   PortType_AUDIO   "+(Pins[i] as BasePin).Name+"   ORIGIN");
						ar.Add(".section/data16 dmConfigBlock;");
						ar.Add(".VAR     glbl_RMS_Switch;");
						ar.Add("");
						ar.Add("");
						ar.Add("");
						ar.Add("");
						ar.Add("");
						ar.Add("");
						ar.Add("");
						ar.Add(".VAR/circ     sig1["+logcoeffs.Length+"]    = 1.e-99;"+this.Text);
						ar.Add(".BLOCK/ram    (circbuffer)    myModule;");
						ar.Add(this.Text+".IPLOG2"+	"[1] = END_FILE,");
						ar.Add(".ENDMOD;");
						ar.Add("");
						ar.Add("");
						ar.Add("");
						ar.Add("");
						ar.Add("");
						ar.Add("");
						ar.Add("");
						ar.Add("");
						ar.Add("");
						ar.Add("");
						ar.Add("");
						ar.Add("");
						ar.Add("");
						ar.Add("");
						ar.Add("");
						ar.Add("");
						ar.Add("");
						ar.Add("");
						ar.Add("");
						ar.Add(".VAR        Table["+TableSize+"] =  -5.E+31");
						ar.Add("");
						ar.Add("");
						ar.Add("");
						ar.Add("");
						ar.Add("");
						ar.Add("");

					}

				}

				return ar;
			}
		}


	}
}
