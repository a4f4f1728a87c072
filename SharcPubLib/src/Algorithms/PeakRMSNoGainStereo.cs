/*
 * Drives a stereo peak and RMS level meter on the DSP. ReceiveData takes the widget's value list
 * and writes five fixed constants, a 34-entry scale table, two release-time values and an RMS hold
 * count into parameter memory. SetPeakDecay and SetPeakHold write the two peak settings
 * separately. Each package's address is its slot, and together the packages fill slots 0 to 43,
 * which matches SizeParamMem. SetParamFlags arms a flag so the constants are rewritten only after
 * it has been called. Code emits the assembly declarations, choosing what to emit from which input
 * pins carry constant or signal data.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using RALDARENCtrls;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;

namespace SharcPubLib {
	/// <summary>
	/// PeakRMSNoGainStereo calculates the RMS and Peak level of a stereo signal.
	/// RMS captures the Volts per unit time over a given period.
	/// Peak level measures the maximum deviation from zero volts.
	/// </summary>

	[Serializable]
	[TreeToolBoxAtt("Combo: RMS + Peak.Stereo"),
	 PinNameAtt(new string[]{/*inputs*/"Ch1 Input", "Ch2 Input", "Peak RMS Control Input"},
		new string[]{/*outputs */ "Ch1 Output", "Ch2 Output"}),
	 PinsAttribute(3, 2)]
	[AlgFriendlyName("Peak RMS Stereo Ext Input")]
	public class PeakRMSNoGainStereo : BaseSharcAlgorithm, IComboAlgNoGain, ISharcDSP, ISharc46xDSP {
		/// <summary>
		/// Pin data type of the pins that are assigned to the RMS state.
		/// </summary>
		const BasePin.PinData SignalPinData = (BasePin.PinData)1;

		// Set by SetParamFlags and cleared once the constants package is written, so ReceiveData
		// sends the constants once per SetParamFlags call rather than on every call. It starts
		// false, so no constants are sent before the first SetParamFlags.
		bool PackAllParams;

		/// <summary>
		/// The array for the ln and log10 coefficients.
		/// </summary>
		double[] logcoeffs;

		// Each package field is rebuilt on every write and holds only the latest one. The address
		// each package is given is its slot in parameter memory, counted from zero.
		FloatPackage[] packarr;
		FloatPackage peak;
		FixInt32Package pack;
		FixInt32Package peakhold;
		FloatArrayPackage tabpack;
		FloatArrayPackage logpack;

		/// <summary>
		/// The calculated size of the Table.
		/// </summary>
		uint TableSize {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get {
				// The value 34 is used for the table package length, the slice taken from the
				// widget values, SizeParamMem and the _RMSArray length in Code, so changing it
				// changes all four together.
				return 34;
			}
		}
		/// <summary>
		/// SizeState32Mem needs to return 5.
		/// </summary>
		public override long SizeState32Mem {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get {
				return 5;
			}
		}
		/// <summary>
		/// SizeState48Mem needs to return 0.
		/// </summary>
		public override long SizeState48Mem {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get {
				return 0;
			}
		}
		/// <summary>
		/// SizeParamMem holds the log coefficients, the scale factor table
		/// and five further parameters.
		/// </summary>
		public override long SizeParamMem {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get {
				// Five constants and a 34-entry table give 5 + 34 + 5 = 44 slots, exactly the
				// addresses 0 to 43 the packages use: filter1 at 0, constants 1 to 5, filter2 6,
				// rmshold 7, peak decay 8, peak hold 9, table 10 to 43.
				return logcoeffs.Length + TableSize + 5;	/// 5 = 2 filters, rms hold, peak decay, peak hold
			}
		}
		/// <summary>
		/// SizeCirc32Mem needs to return 0.
		/// </summary>
		public override long SizeCirc32Mem {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get {
				return 0L;
			}
		}
		/// <summary>
		/// SizeCirc48Mem needs to return 0.
		/// </summary>
		public override long SizeCirc48Mem {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get {
				return 0L;
			}
		}
		/// <summary>
		/// PeakRMS Algorithm Model.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public PeakRMSNoGainStereo() {
			// Both constructors fill the same five values. SizeParamMem and every package address
			// after the constants are computed from this array's length.
			logcoeffs = new double[] { 0.86858896, 1.0857362, 1.4476482666666666,
 2.1714724, 4.3429448 };
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public PeakRMSNoGainStereo (SerializationInfo  info,StreamingContext  context) 
			:  base (info, context){
			logcoeffs = new double[] { 0.86858896, 1.0857362, 1.4476482666666666,
 2.1714724, 4.3429448 };
		}
		/// <summary>
		/// ReserveResources - no resources need to be reserved.
		/// </summary>
		/// <param name="buffsize"></param>
		/// <returns></returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override bool ReserveResources(int buffsize)  {
			return true;
		}
		/// <summary>
		/// ReturnResources obviously means that we're returning whatever
		/// resources we've allocated using the ReturnResources.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void ReturnResources() {
		}
		/// <summary>
		/// Overridden from BaseSharcAlgorithm.
		/// The third pin (the control input) is given constant data.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override BasePin MakePin(BasePin.PinDirection dir,
		 	BasePin.PinSignal signal, BasePin.PinData data)  {
			// Any pin made while PinCount is 2 gets Const data, whatever data was asked for. Code
			// later looks for input pins with Const data to emit its main declaration block, so
			// this override decides whether that block appears.
			if (this.PinCount == 2) // Pin count Changes To use third parameter as the control input
				data = BasePin.PinData.Const;
			return base.MakePin(dir, signal, data);
		}
		
		/// <summary>
		/// SetParamFlags simply set's all the parameters to be recalculated
		/// in the next recalc cycle. It's just easier not to mess around!.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void SetParamFlags() {
			PackAllParams = true;	/// Ignite all the parameter flags!
		}
		
		/// <summary>
		/// ReceiveData takes input in from the widget!
		/// </summary>
		/// <param name="rarr"></param>
		/// <param name="repcount"></param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void ReceiveData(ArrayList /*double*/ rarr, int repcount) {
			// A repcount of 1 writes nothing at all, not even the constants.
			if (repcount == 1)
				return;
			// Every failure inside, such as a list shorter than 43 entries or an entry that is not
			// a boxed double, ends up as the same ArgumentOutOfRangeException, so the original
			// exception type and message are not passed on.
			try {
				if (PackAllParams)  {
					logpack  = new FloatArrayPackage(this, Dsp, Text + ".coeffs", logcoeffs.Length);
					logpack.FriendlyName = "Constants";
					logpack.mode = 1;
					logpack.address = 1;
					logpack.DoubleValues =  logcoeffs;
					Dsp.Write(logpack);
					PackAllParams = false;
				}
				// The table is written on every call from entries 1 to 34 of rarr; entry 0 is not
				// used here. Its address, logcoeffs.Length + 5 = 10, places it after the five
				// single values.
				tabpack = new FloatArrayPackage(this, Dsp, Text + ".table", (int)TableSize);
				tabpack.FriendlyName = "Scale factor Table";
				tabpack.mode = 1;
				tabpack.address = (uint)(logcoeffs.Length + 5);
				tabpack.DoubleValues = (double [])rarr.GetRange(1, (int)TableSize).ToArray(typeof(double));
				Dsp.Write(tabpack);
				packarr = new FloatPackage[2];
				// The release coefficient comes from rarr[40] as cf = |1 - 10^(v / (10 * FS))|.
				// With FS = 48000 and v = -100, the exponent is about -0.000208, the power is
				// about 0.99952, and cf is about 0.00048. The tiny added term keeps the division
				// finite when FS is 0, and Abs makes cf positive whatever the sign of v.
				double cf = 1.0 -  Math.Pow(10, ((double)rarr[40] / (10 * (FS + 0.000001))));
				cf = Math.Abs(cf);
				packarr[0] = new FloatPackage(this, Dsp, Text + ".filter1", -1, "Release" );	// Release time Filter 1
				packarr[0].mode = 1;
				packarr[0].address = 0;
				packarr[0].DoubleValue = cf;	// Get the required arrPackage.
				// The second filter value is rarr[42] divided by the sample rate, with no
				// exponent; for example, 10 / 48000 ≈ 0.000208.
				double cf1 = ((double)rarr[42]) /  ((FS + 0.000001));
				packarr[1] = new FloatPackage(this, Dsp, Text + ".filter2", -1, ".filter2");	// Release Time Filter 2
				packarr[1].mode = 1;
				packarr[1].address = (uint)(logcoeffs.Length + 1);
				packarr[1].DoubleValue = cf1;	// Get the required arrPackage.
				Dsp.Write(packarr);
				// The hold time in milliseconds from rarr[41] becomes a whole sample count: FS =
				// 48000 and 10 ms give 480, and the int cast drops any fraction toward zero.
				double rt = (int) (this.FS * (double)rarr[41] / 1000.0);
				pack = new FixInt32Package(this, Dsp, Text + ".rmshold", 32, 0, -1, ".rmshold");
				pack.mode = 1;
				pack.address = (uint)(logcoeffs.Length + 2);
				pack.DoubleValue = rt;
				Dsp.Write(pack);
			} catch {
				// One of the values received from the layout is ill-formed,
				// or there's a schematic startup issue.
				throw new System.ArgumentOutOfRangeException(
				  "","Problem before Tabular Scale Value for RMS in PeakRMSAlgorithm");
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetPeakDecay(double dec) {
			// Peak decay is the value divided by the sample rate, for example 5 / 48000 ≈
			// 0.000104, written to slot 8. It is written only when this method is called, never
			// from ReceiveData.
			double cf = (double)(dec / (FS + 0.000001));
			peak = new FloatPackage(this, Dsp, Text + ".peakdecay", -1, ".Peak Decay");	// Peak Release Time
			peak.mode = 1;
			peak.address = (uint)(logcoeffs.Length + 3);
			peak.DoubleValue = cf;	// Get the required arrPackage.
			Dsp.Write(peak);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetPeakHold(double hold) {
			// The hold time in milliseconds becomes samples, for example 48000 × 20 / 1000 = 960,
			// written to slot 9. Unlike the RMS hold in ReceiveData, this value is not cast to int
			// before the package receives it.
			double ph = this.FS * (double)hold / 1000.0;
			peakhold = new FixInt32Package(this, Dsp, Text + ".peakhold", 32, 0, -1, ".peakhold");	// Peak Hold Time
			peakhold.mode = 1;
			peakhold.address = (uint)(logcoeffs.Length + 4);
			peakhold.DoubleValue = ph;	// Get the required arrPackage.
			Dsp.Write(peakhold);
		}
		/// <summary>
		/// Retrieves the autogenerated code from this algorithm.
		/// </summary>
		public override ArrayList Code {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get {
				// No code at all is produced when repcount is 1; Code is asked for the block as a
				// whole, its first repeat.
				int repcount = 0;
				if (repcount == 1)
					return null;
				ArrayList a = new ArrayList();
				// The whole declaration block is emitted once for each input pin with Const data.
				// With no such pin, the list holds only the signal lines added below; with two
				// such pins, it holds the block twice.
				for(int i = 0; i< this.PinCount; i++) {
					if ((this.Pins[i] as BasePin).Direction != BasePin.PinDirection.Input ||
						 (this.Pins[i] as BasePin).Data != BasePin.PinData.Const)
						continue;
					// The Const pin's name is bound to .filter1.ch1. The rest of the block is
					// fixed text, except the _Param length, which follows logcoeffs.Length, and
					// the _RMSArray length, which follows TableSize.
					a.Add(".filter1.ch1		= " + (base.Pins[i] as BasePin).Name + ";");
					a.Add(".RMSStereo reference;");
					a.Add("._logBuffer start accesses .RMSArray;");
					a.Add("._RMSBuffer  start accesses .RMSArray;");
					a.Add("._LongBuffer start accesses .RMSArray;");
					a.Add("._BufferEnd  start accesses .RMSArray;");
					a.Add("._Filter1Buffer  start accesses .RMSArray;");
					a.Add("._Filter2Buffer  start accesses .RMSArray;");
					a.Add("._Hold1Buffer  start accesses .RMSArray;");
					a.Add("._Scratch1Buffer  start accesses .RMSArray;");
					a.Add("._Scratch2Buffer  start accesses .RMSArray;");
					a.Add("._ScratchBuffer  start accesses .RMSArray;");
					a.Add("._PeakDecayBuffer  start accesses .RMSArray;");
					a.Add("._PeakHoldBuffer  start accesses .RMSArray;");
					a.Add("._PeakBuffer  start accesses .RMSArray;");
					a.Add("._RMSHoldBuffer  start accesses .RMSArray;");
					a.Add("}			at		dmParam32;");
					a.Add(".Param32 _Param[" + logcoeffs.Length.ToString() + "] pkg " + this.Text + ";");
					a.Add("._logBuffer			= _Param[0];");
					a.Add(".rms1			= _Param[0];");
					a.Add(".rms2			= _Param[1];");
					a.Add(this.Text + "_Hold1Buffer		= _Param[2];");
					a.Add("._PeakDecayBuffer	= _Param[3];");
					a.Add("._PeakHoldBuffer	= _Param[4];");
					a.Add("._Param.start  = 5; // Order fixed in Init Function.");
					a.Add("}			at		dmData32;");
					a.Add(".RMSStereo .scalefactor; ");
					a.Add(".ALIGN 2;");
					a.Add(".RMSStereo {								// Stereo Version RMS Values");
					a.Add(".long    _SCALERMS;				// RMS reference [0]");
					a.Add(".Filter32 .filter1;					// Release Time Filter 1");
					a.Add(".Filter32 .filter2;					// Release Time Filter 2");
					a.Add(".long   .rmshold;					// Hold Time Variable");
					a.Add(".UStack2  _Scratch1Buffer; } .scalereg;	// One Register for intermediate values");
					a.Add(".RMSStereo .ch1 {						// Channel 1 State");
					a.Add(".long   _Ch1RMS;");
					a.Add(".long   _Ch1Peak;");
					a.Add(".long   _Ch1PeakHold;");
					a.Add(".long   _Ch1RMSHold; } .ch1;");
					a.Add(".RMSStereo .ch2 {						// Channel 2 State");
					a.Add(".long   _Ch2RMS;");
					a.Add(".long   _Ch2Peak;");
					a.Add(".long   _Ch2PeakHold;");
					a.Add(".long   _Ch2RMSHold; } .ch2;");
					a.Add(".Filter32 .peakdecay;					// Peak Decay Filter");
					a.Add(".long   .peakhold;					// Peak Hold Time");
					a.Add("}			at		dmData32;");
					a.Add(".ALIGN 2;");
					a.Add(".RMSStereo .output {");
					a.Add(".long   _Ch1Output;");
					a.Add(".long   _Ch2Output; } .output;");
					a.Add("}			at		dmData32;");
					a.Add(".ALIGN 2;");
					a.Add(".RMSStereo .rmsarray {");
					a.Add(".long   _RMSCount;");
					a.Add(".long   _RMSIndex; } .rmsarray;");
					a.Add(".int _RMSArray[" + this.TableSize.ToString() + "]; two address space;");
					a.Add("._RMSArray.start = 0;");
					a.Add(".ALIGN 2;");
					a.Add("}			at		dmData32;");
					a.Add("}; // Assembly code complete here.");
				}
				// Every input pin whose data is SignalPinData adds three lines that bind its name
				// to .RMSStereo.in and point both channel packages at that same input. Two signal
				// inputs therefore give six lines, and the second rebinds .in.
				for (int i = 0; i < this.PinCount; i++) { 
					if ((this.Pins[i] as BasePin).Direction == BasePin.PinDirection.Input &&
					    (this.Pins[i] as BasePin).Data == SignalPinData) {
						a.Add(".RMSStereo.in	= " + (base.Pins[i] as BasePin).Name + ";");
						a.Add(".RMSStereo.ch1.pkg	= .RMSStereo.in;");
						a.Add(".RMSStereo.ch2.pkg	= .RMSStereo.in;");
					}
				}
				return a;
			}
		}
	}
}
