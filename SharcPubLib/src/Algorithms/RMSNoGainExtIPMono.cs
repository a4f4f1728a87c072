/*
 * Sets up one mono RMS compressor detector that has a float side-chain input besides its main
 * input. It reports a 42-word parameter block and three 32-bit state words, and ReceiveData fills
 * that block with the log-transfer coefficients, the compressor table and the attack, history and
 * block-size values. SetParamFlags arms PackAllParams so the coefficients go down once on the next
 * ReceiveData, while the table and timing words are resent on every call. Code then emits the
 * assembler defines that tie the package names to the detector routine.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using Analog.BaseLib.IC;

using RALDARENCtrls;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;

namespace SharcPubLib
{
	// TREE PATH NAME
	[TreeToolBoxAtt("RMS.Standard Resolution.Lower Range (-90 to +6 dB).No Post Gain.Mono.Ext Detector Input")] 
	[AlgFriendlyName("RMS Mono Ext Input (No Post Gain)")]
	[PinsAttribute(2,1)]	// 2 inputs, 1 output
	[PinNameAtt(new string[] {"Input", "RMS Control Input"}, new string[] {"Output"})]

	// This algorithm supports:
	//		one channel of input
	//      an optional side-chain input to external apply its own transfer function
	//      one channel of output
			 
	[Serializable()]
	public class RMSNoGainExtIPMono : BaseSharcAlgorithm, ICompressorAlgNoGain, ISharcDSP, ISharc46xDSP
	{
		// Armed by SetParamFlags and cleared right after the log coefficients are written, so
		// those five values go to the chip once per SetParamFlags call rather than on every
		// ReceiveData.
		private bool PackAllParams = false;
		// The suffixes of the table and block-size packages ReceiveData writes, by which the code
		// names them.
		string NameTableInCode => "TablePackager";
		string NameBlockSizeInCode => "BLCKpackager";

		// The following log-transfer function coefficients are used for computing a windowed estimate
		// of the logarithm-domain RMS detector power and as such act as the RMS time constants.

		private double[] logcoeffs = {0.86858896, 
			1.0857362, 
			1.4476482666666666,
			2.1714724, 
			4.3429448};

		private FloatPackage[] packarr;
		private FixInt32Package pack;
		private FloatArrayPackage tabpack;
		private FloatArrayPackage logpack;

		// ======= [600] Algorithm Implementation =======

		//
		//	These properties are called at various points in the process of loading the
		//	algorithm classes, negotiating resource reservation, and loading (and
		//	running) the SHARC program.
		//

		// -------- Reporting Memory Footprint

		private uint TableSize
		{
			// -- Table Parameters
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 
			get
			{
				// This parameter is the size of the table.
				// The SizeParamMem needs to include this table size here.

				// In this 'Hold' condition the number of table coefficients is 34:
				//	32 are reserved for the RMS energy estimates (in log-dB)
				//	1 for history sharing
				//	1 for padding.

				return 34; 
			} 
		} 

		public override long SizeState32Mem
		{
			// -- 32 Bit State Memory
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 
			get 
			{
				// Coefficient (1) + block size (1) + Q0.31 state buffer (1) = 3
				return 3;
			}
		}

		public override long SizeState48Mem
		{
			// -- 48 Bit State Memory
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 
			get 
			{
				return 0;
			}
		}

		public override long SizeParamMem
		{
			// set the TableSize, but add additonal "parameters" dealling with number of log coefficients
			// and the block size.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 
			get 
			{
				// Parameter layout as ReceiveData writes it: word 0 attack, 1 to 5 log
				// coefficients, 6 history, 7 block size, 8 to 41 the 34-entry table, so 5 + 34 + 3
				// = 42 words; changing logcoeffs or TableSize shifts every address after it.
				return logcoeffs.Length + this.TableSize + 3;
			}
		}

		public override long SizeCirc32Mem
		{
			// -- 32 Bit Circular Memory
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 
			get 
			{
				return 0;
			}
		}

		public override long SizeCirc48Mem
		{
			// -- 48 Bit Circular Memory
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 
			get 
			{
				return 0;
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 
		public RMSNoGainExtIPMono()
		{
			// [prepare instance])
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 
		public RMSNoGainExtIPMono(SerializationInfo info, StreamingContext context) : base (info, context)
		{
			// [deserialize instance]
		}

		// -------- Resource Management ------------------------------------------------------------
	
		/// <summary>
		/// Add your own resources such as buffers and
		/// constant pools to the pool passed in this function.  
		/// </summary>
		/// <param name="b">A pool object from where resources are added.</param> 
		/// <returns>
		/// True if the resources are available and were added.
		/// False if the resources are not available and not added.
		/// </returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 
		public override bool ReserveResources ( int b )
		{
			// Nothing is reserved beyond the memory sizes reported above, so reservation always
			// succeeds.
			return true;
		}

		/// <summary>
		/// Clean out your reserved resources. Usually you just
		/// call the ReturnResources method on your resources.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 
		public override void ReturnResources ()
		{
		}

		/// <summary>
		/// We need to override this routine in order to allow
		/// us to set the pin in a particular way in this case
		/// such that the data type is always float
		/// </summary>
		/// <param name="dir">Input or Output</param>
		/// <param name="signal">Analog or Digital</param>
		/// <param name="data">The data type Float, Fix32, Fix48 or Complex</param>
		/// <returns>The BasePin is returned</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 
		public override BasePin MakePin(BasePin.PinDirection dir , BasePin.PinSignal signal, BasePin.PinData data)
		{
			// PinCount is 1 only while the second pin is being made, so the side-chain input is
			// always Float whatever type was asked for; Code relies on that Float type to emit the
			// detector include.
			if (this.PinCount == 1) // 2nd input
				data = BasePin.PinData.Float;

			return base.MakePin (dir,signal,data);
		}

		/// <summary>
		/// This method is used by the tool chain to determine
		/// what parameters need to be reloaded. Under normal 
		/// conditions you don't need to override this.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 
		public override void SetParamFlags()
		{
			// We want to reload all the params at each invocation.
			this.PackAllParams = true;
		}

		// -------- System Interface -------------------------------------------------------------

		/// <summary>
		/// This method is called for every table that
		/// is in the algorithm code. The table returns
		/// an arraylist. The received arraylist is of 
		/// exactly the same size as the returned one.
		/// Sample Code :- Case HALTS :
		///			index = rarr[pos].index ;
		///			((ArrayList)rarr[pos]).CopyTo(Halts2,0) ;
		/// </summary>
		/// <param name="rarr">Received ArrayList</param>
		/// <param name="repcount"></param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 
		public override void ReceiveData ( ArrayList rarr, int repcount )
		{ 
			// A pending break skips the whole download, leaving the chip's parameters as they
			// were.
			if (this.Request_To_Break) return;

			// Any failure inside, such as an index past the end of rarr or an element that is not
			// a boxed double, ends in the catch below.
			try 
			{ 
				// -- The parameters of this algorithm must be packed on SetParamFlags(), called by XCore at the beginning of compiling.
                //		but must be once-and-for-all downloaded when running at the beginning of loading.

				// -- Log-Transfer Coefficient
				if (this.PackAllParams)
				{
					// Log-Transfer Function parameters
					logpack = new FloatArrayPackage(this,Dsp,this.Text + "NLcoeffs",logcoeffs.Length);
					logpack.FriendlyName = "Log-Transfer Function Coefficients";
					logpack.mode = 1; // to the parameter memory
					// Log coefficients occupy parameter words 1 to 5, just after the attack word
					// at 0.
					logpack.address = 1;
					logpack.DoubleValues = logcoeffs;
					Dsp.Write (logpack);
					this.PackAllParams = false;
				}

				// -- Table Parameters
				tabpack = new FloatArrayPackage(this,Dsp,this.Text + "TablePackager",(int)TableSize);
				tabpack.FriendlyName = "Compressor Table";
				tabpack.mode = 1; // to the parameter memory
				// The table starts after the attack word, the five coefficients, the history word
				// and the block-size word: 5 + 3 = 8.
				tabpack.address = (uint)(logcoeffs.Length + 3);
				// Takes rarr[1] through rarr[34] as the 34 table values; the elements must be
				// boxed doubles or ToArray fails.
				tabpack.DoubleValues = (double [])rarr.GetRange(1,(int)TableSize).ToArray(typeof(Double));
				Dsp.Write (tabpack);

				// -- Attack Time Constant
				// The (new)ISharcDSP reset2 requires that we down params last, because
				//		the reset2 and some params overlap.
				packarr = new FloatPackage[2];
				double Vala = (double)rarr[40]; // attack
				// The 1e-6 keeps the divisor nonzero when FS is 0. Example with FS 48000 and an
				// attack value of -4800: exponent -4800 / 480000 = -0.01, 10^-0.01 ≈ 0.9772, so
				// atc ≈ 0.0228.
				double atc = 1.0 - Math.Pow(10.0,(Vala)/(10.0*(this.FS+1e-6))); 
				  // A positive attack value gives a power above 1 and a negative difference, so
				  // the absolute value keeps the coefficient positive either way: 4800 gives 1 -
				  // 1.0233, stored as 0.0233.
				  atc = Math.Abs (atc);
				packarr[0] = new FloatPackage(this,Dsp,this.Text + "Detector",-1,"Attack Time Constant");   
				packarr[0].mode = 1; 
				// The attack coefficient sits at parameter word 0; its package name Text +
				// "Detector" is the symbol Code defines as ATTCKCOEFF0.
				packarr[0].address = 0;
				packarr[0].DoubleValue = atc;

				// -- History Bits
				double Valh = (double)rarr[42]; // hist
				// Example: a history value of 480 at FS 48000 gives 480 / 48000 = 0.01.
				double hist = Valh/(this.FS + 1e-6);
				packarr[1] = new FloatPackage(this,Dsp,this.Text + "HISTpackager",-1,"History Retain Time Constant");   
				packarr[1].mode = 1; 
				// Word 6, between the last log coefficient and the block size; Code names it
				// HISTPTR0 through the HISTpackager suffix.
				packarr[1].address = (uint)(logcoeffs.Length + 1);
				packarr[1].DoubleValue = hist;
				// Attack and history go down together in one write, after the table.
				Dsp.Write(packarr);

				// -- Block Size
				// Convert milliseconds to samples, and then downcast to an integer.
                double Valm = (double)rarr[41]; // milli
				// The cast truncates toward zero: 10 ms at 48000 Hz gives 480 samples, and 2.5 ms
				// at 44100 Hz gives 110.25, sent as 110.
				Int32 blcksz = (Int32)(FS * Valm/1000);
				pack = new FixInt32Package(this,Dsp,this.Text + "BLCKpackager",32,0,-1,"Block Size (Samples)");   
				pack.mode = 1; 
				pack.address = (uint)(logcoeffs.Length + 2);
				pack.DoubleValue = blcksz;
				Dsp.Write(pack);
			} 
			catch 
			{ 
				// Every exception from the try, whatever its cause, is replaced by this one with a
				// fixed message, so the original error type is not passed on.
				throw (new ArgumentOutOfRangeException("","There aren't six elements in the received array")) ; 
			} 
		}
	
		// -- Code Backet
		/// <summary>
		/// The method returns all the preprocessor statements 
		/// to be added to the final chain. Under normal scenarios
		/// they are added once-and-for-all,i.e they are not
		/// removed even if the algorithm is unloaded.
		/// </summary>
		public override ArrayList Code 
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 
			get 
			{
				if (this.Request_To_Break) return null;

				ArrayList code;
				code = new ArrayList();

				for (int i = 0; i < this.PinCount; i++)
				{
					// A Fixed32 input is only mapped to the ireg register name, without the
					// detector include.
					if ((this.Pins[i] as BasePin).Direction == BasePin.PinDirection.Input && (this.Pins[i] as BasePin).Data == BasePin.PinData.Fixed32)
					{
						code.Add ( "#define " + (this.Pins[i] as BasePin).Name + " ireg" ) ;
					}
					// The define block is added once for each Float input, and the second input is
					// always Float because of MakePin.
					if ((this.Pins[i] as BasePin).Direction == BasePin.PinDirection.Input && (this.Pins[i] as BasePin).Data == BasePin.PinData.Float)
					{
						code.Add ( "#include \"RMSDetectorNoPostGainIPMono.asm\"" );

						// This names the log coefficient package: for an instance text of
						// RMS1 the line reads "#define NLMEMCOEFFS RMS1NLcoeffs".
						code.Add ( "#define NLMEMCOEFFS "+this.Text+"NLcoeffs");  // log-transfer coeffs
						code.Add ( "#define RMSCLIENTTABLE "+this.Text+this.NameTableInCode );					// table segment
						code.Add ( "#define BLCKPTR0 "+this.Text+this.NameBlockSizeInCode );						// block size pointer
						code.Add ( "#define ATTCKCOEFF0 "+this.Text+"Detector");									// attack time constant
						// HISTpackager and Detector match the package names written in
						// ReceiveData, which is how the assembler finds the history and attack
						// words.
						code.Add ( "#define HISTPTR0 "+this.Text+"HISTpackager");
						// RMSTCSIZE counts only the 32 energy entries; TableSize adds the history
						// and pad entries to reach 34.
						code.Add ( "#define RMSTCSIZE 32" );  // table size = RMSTCSIZE + HIST(1) + Pad(1)
					}
				}
				return code;
			}
		}
	}
}
