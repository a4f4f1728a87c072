/*
 * Sets up a mono RMS compressor detector with a single input. It reports a 40-word parameter block
 * and one 32-bit state word, and ReceiveData fills that block with the attack coefficient, the
 * five log-transfer coefficients and a 34-entry compressor table. Unlike the side-chain variant
 * there are no history or block-size words, so the table follows the coefficients directly.
 * SetParamFlags arms PackAllParams so the coefficients go down once on the next ReceiveData, while
 * the attack word and the table are resent on every call. Code then emits the register mapping,
 * the include and the symbol defines for the input.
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
	[TreeToolBoxAtt("RMS.Standard Resolution.Lower Range (-90 to +6 dB).No Post Gain.Mono.No Ext Detector Input")] 
	[AlgFriendlyName("RMS Mono (No Post Gain, Hold, Decay)")]
	[PinsAttribute(1,1)]	// 1 inputs, 1 output
	[PinNameAtt(new string[] {"Input"}, new string[] {"Output"})]

	// This algorithm supports:
	//		one channel of input
	//      one channel of output
			 
	[Serializable()]
	public class RMSNoGainHldDcyMono : BaseSharcAlgorithm, ICompressorNoHoldNoDecayNoPost, ISharcDSP, ISharc46xDSP
	{
		// Set by SetParamFlags and cleared after the log coefficients are written, so they are
		// sent once per SetParamFlags call.
		private bool PackAllParams = false;
		// The suffix of the table package ReceiveData writes, by which the code names it.
		string NameTableInCode => "TablePackager";

		// The following log-transfer function coefficients are used for computing a windowed estimate
		// of the logarithm-domain RMS detector power and as such act as the RMS time constants.
    
		private double[] logcoeffs = {0.86858896, 
										 1.0857362, 
										 1.4476482666666666,
										 2.1714724, 
										 4.3429448};

		// Rebuilt on each ReceiveData: pack holds the attack word, tabpack the table and logpack
		// the coefficients.
		private FloatPackage pack;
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
				return 1; // State Buffer of past values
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
			// Layout as ReceiveData writes it: word 0 attack, 1 to 5 log coefficients, 6 to 39 the
			// 34-entry table, so 5 + 34 + 1 = 40; a change to logcoeffs or TableSize moves the
			// table address too.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 
			get 
			{ 
				// set the TableSize, but add additonal "parameters" dealling with the log coefficients
				return logcoeffs.Length + this.TableSize + 1;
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
		public RMSNoGainHldDcyMono()
		{
			// [prepare instance])
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 
		public RMSNoGainHldDcyMono(SerializationInfo info, StreamingContext context) : base (info, context)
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
			// No resources are needed beyond the reported memory sizes, so this always reports
			// success.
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

		// -------- System Interface ----------------     -------------------------------------------------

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
			// A pending break skips every write, leaving the chip's parameters unchanged.
			if (this.Request_To_Break) return;

			try 
			{ 
				// -- The parameters of this algorithm must be packed on SetParamFlags(), called by XCore at the beginning of compiling.
				//		but must be once-and-for-all downloaded when running at the beginning of loading.

				// -- Attack Time Constant
				double Vala = (double)rarr[34]; // attack
				// The 1e-6 keeps the divisor nonzero at FS 0. At FS 48000 an attack value of -4800
				// gives 1 - 10^-0.01 ≈ 0.0228, and Abs turns the negative result from a positive
				// attack value into a positive coefficient.
				double atc = 1.0 - Math.Pow(10.0,(Vala)/(10.0*(this.FS+1e-6)));
				atc = Math.Abs (atc); 

				pack = new FloatPackage(this,Dsp,this.Text + "Detector",-1,"Attack Time Constant");   
				pack.mode = 1; 
				// Word 0, which Code exposes as ATTCKCOEFF0 through the Text + "Detector" name.
				pack.address = 0;
				pack.DoubleValue = atc;
				// Here the attack word is written first, before the coefficients and the table.
				Dsp.Write(pack);

				// -- Log-Transfer Coefficients
				if (this.PackAllParams == true)
				{
					// Log-Transfer Function parameters
					logpack = new FloatArrayPackage(this,Dsp,this.Text + "NLcoeffs",logcoeffs.Length);
					logpack.FriendlyName = "Log-Transfer Function Coefficients";
					logpack.mode = 1; // to the parameter memory
					// The coefficients fill words 1 to 5, right after the attack word.
					logpack.address = 1;
					logpack.DoubleValues = logcoeffs;
					Dsp.Write (logpack);
					this.PackAllParams = false;
				}

				// -- Table Parameters
				double[] r = (double [])rarr.GetRange(1,(int)TableSize).ToArray(typeof(Double));
				// r is a new array copied from rarr[1] through rarr[34], so overwriting its last
				// entry, index 33, leaves rarr untouched.
				r[33] = 0.0; // has some peculiar problems with -INF not floating point -- but -INF must be in there for the z.crossing clamping to work right.
				
				tabpack = new FloatArrayPackage(this,Dsp,this.Text + "TablePackager",(int)TableSize);
				tabpack.FriendlyName = "Compressor Table";
				tabpack.mode = 1; // to the parameter memory address provided
				// The table begins at word 6, right after the coefficients, since this variant has
				// no history or block-size words.
				tabpack.address = (uint)(logcoeffs.Length + 1);
				tabpack.DoubleValues = r;
				// Sent last, so the table is written after the attack word and any coefficient
				// write.
				Dsp.Write (tabpack);
			} 
			catch 
			{ 
				// Any exception in the try, such as a short rarr or an element that is not a boxed
				// double, is replaced by this exception and message.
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
				// Returns null, not an empty list, while a break is pending.
				if (this.Request_To_Break) return null;

				ArrayList code;
				code = new ArrayList();

				for (int i = 0; i < this.PinCount; i++)
				{
					// Every input pin, whatever its data type, gets the register mapping and the
					// full define block; with the single input pin this happens once.
					if ((this.Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
					{
						code.Add ( "#define " + (this.Pins[i] as BasePin).Name + " ireg" ) ;
						code.Add ( "#include \"RMSDetectorNoPostGainNoIPMono.asm\"" );

						// This names the log coefficient package: with instance text RMS1 it reads
						// "#define NLMEMCOEFFS RMS1NLcoeffs".
						code.Add ( "#define NLMEMCOEFFS "+this.Text+"NLcoeffs");  // log-transfer coeffs
						code.Add ( "#define RMSCLIENTTABLE "+this.Text+this.NameTableInCode );					// table segment
						// Matches the attack package name from ReceiveData, so the assembler finds
						// the attack word at word 0.
						code.Add ( "#define ATTCKCOEFF0 "+this.Text+"Detector");									// attack time constant
						code.Add ( "#define RMSTCSIZE 32" );  // table size = RMSTCSIZE + Pad(2)  -- for hold, decay block with no post
					}
				}
				return code;
				}
		}
	}
}
