/*
 * Describes a DSP processing block to the design tool through its fixed memory sizes, its pin
 * shape, the parameter words it sends and the assembly text it emits. SetParamFlags arms a
 * one-shot write of the log-estimation coefficients. The next ReceiveData performs that write,
 * then writes the dB-to-linear table, the time constant and the hold count taken from the incoming
 * parameter list. All four packages share one parameter region: coefficients at 0–4, time constant
 * at 5, hold count at 6 and the 40-entry table from 7 on, which matches SizeParamMem.
 */
using System;
using System.Collections;
using Microsoft.Win32;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;
using RALDARENCtrls.Compressor.Peak_NoPost;
using SharcPubLib;

namespace SharcPubLib {
    [Serializable]
	[Pins(2, 1)]
	[PinNameAtt(new string[] { "Control Input", "Input" }, new string[] { "Output" })]
	[TreeToolBoxAtt("Peak.Standard Resolution.Full Range (-90 to +24 dB).No Post Gain.Mono.Ext Detector Input")]
	[AlgFriendlyName("Peak Mono Ext Input (No Post Gain - Blk)")]
	public class PeakNoGainExtIPMonoBlk : BaseSharcAlgorithm, IPeakingCompNGFullRange, ISharcDSP, ISharc46xDSP, IBlockAlg {
		//// private START /////
		private bool PackAllParams = false;
		// Its length drives package addresses, the parameter memory size and the offsets in the
		// emitted code.
		private double [] logcoeffs;
		private FloatPackage packarr;
		private FixInt32Package pack;
		private FloatArrayPackage tabpack;
		private FloatArrayPackage logpack;
		// The fixed pieces of the code: the IPCORE conditionals and the entry, static-init, modify
		// and memory-map lines, and the text of the error ReceiveData throws.
		const string ifdefIPCORE = "#ifdef IPCORE";
		const string ifdefNOIPCORE = "#ifndef IPCORE";
		const string codeEnd = "#endif";
		const string codeENTRY = "nop;";
		const string codeSTATICINIT = "r0 = 0;";
		const string codeMODIFY = "modify(i4, m4);";
		const string codeMMAP = "m4 = 1;";
		const string IntroText = "Parameter value out of range";
		
		// Only 39 entries come from the input list, because ReceiveData always forces the last
		// entry to zero.
		uint TableSize {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return 40; }
		}

		//// private END /////

		//// I/O Variables START /////

		public override long SizeState32Mem {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return 2; }
		}

		public override long SizeState48Mem {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return 0; }
		}

		public override long SizeParamMem {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { 
				// With five coefficients this is 5 + 40 + 2 = 47 words, covering the coefficients,
				// the table and the two latch words.
				return (logcoeffs.Length + TableSize + 2);
			}
		}

		public override long SizeCirc32Mem {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return 0; }
		}

		public override long SizeCirc48Mem {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return 0; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PeakNoGainExtIPMonoBlk() {
			logcoeffs = new double [] {0.86858896, 1.0857362, 1.4476482666666666, 2.1714724, 4.3429448};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PeakNoGainExtIPMonoBlk(SerializationInfo info, StreamingContext context) : base(info,context) {
			// Rebuilt here as well, because the constructor bodies are the only place that sets
			// it.
			logcoeffs = new double [] {0.86858896, 1.0857362, 1.4476482666666666, 2.1714724, 4.3429448};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool ReserveResources(int b) {
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReturnResources() {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override BasePin MakePin (BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data) {
			// The first pin made is forced to Value data whatever data kind was requested; by the
			// PinNameAtt order, that is the control input.
			if(PinCount == 0) {
				data = BasePin.PinData.Value;
			}
			return base.MakePin(dir,signal,data);
		}

		public override long InputPinCount { 
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				// Once RepCount is nonzero, the block reports a single input pin instead of the
				// two declared by the attribute.
				if(RepCount == 0) {
					return base.InputPinCount;
				}
				else {
					return 1;
				}
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetParamFlags() {
			PackAllParams =  true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReceiveData(ArrayList rarr, int repcount) {
            try {
				if (PackAllParams) {
					//for the log estimation table
					logpack = new FloatArrayPackage(this,Dsp,Text+"_logcoeffs",logcoeffs.Length);
					logpack.FriendlyName = "Coefficients for log estimation";		
					logpack.mode = 1;
					logpack.address = 0;
					logpack.DoubleValues = logcoeffs;
					Dsp.Write(logpack);	
					PackAllParams = false;
				}								

				//for the table to convert from dB to linear
				double[] arr = new double [TableSize];
				// Copies rarr[1] to rarr[39] into arr[0] to arr[38], and rarr[0] is not read.
				for (int i = 0; i < (TableSize - 1); i++) {
					arr[i] = (double)rarr[i+1];
				}
                arr[TableSize - 1] = 0.0;
				string tbl_name = Text +"_TableArray0";
				tabpack = new FloatArrayPackage(this,Dsp,tbl_name,(int)(TableSize));
				tabpack.FriendlyName = "_TableArray0 data";		
				tabpack.mode = 1;
				// Address 7 falls after the five coefficients and the two latch words.
				tabpack.address = (uint)(logcoeffs.Length + 2); //two latching modifiers too
				tabpack.DoubleValues = arr;
                // The packages are rebuilt on every call, but they are written to the DSP only
                // when repcount is zero.
                if (repcount == 0) Dsp.Write(tabpack);

				//for the attack/release counter
				double temp = (double)rarr[47] / (FS + 0.000001); //tau
				packarr = new FloatPackage(this, Dsp, Text +"_latch", -1, "_latch");
				packarr.mode = 1;
				packarr.address = (uint)(logcoeffs.Length);
				packarr.DoubleValue = temp;
                if (repcount == 0) Dsp.Write(packarr);

				//for the hold counter
				double temp1 = (int)(FS*(double)rarr[46]/1000); //convert ms to samples
				pack = new FixInt32Package(this, Dsp, Text +"_eightbyha", 32, 0, -1, "_eightbyha");
				pack.mode = 1;
				pack.address = (uint)(logcoeffs.Length + 1);
				pack.DoubleValue = temp1;
                if (repcount == 0) Dsp.Write(pack);
			}
			catch {
				// Any failure, including a list shorter than 48 entries or a value that isn't a
				// boxed double, is rethrown as this exception carrying IntroText, and the original
				// exception is discarded.
				throw new ArgumentOutOfRangeException("",IntroText);
			}
		}

		public override ArrayList Code {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				ArrayList func = new ArrayList();

				// An IPCORE conditional section comes first, followed by the non-IPCORE section
				// with its entry, static-init, modify and memory-map text.
				func.Add(ifdefIPCORE);
				func.Add(".var " + RepCount * 2 + " = State1;");
				func.Add(codeEnd);
				func.Add(ifdefNOIPCORE);
				func.Add(codeENTRY);
				func.Add(codeSTATICINIT);
				func.Add(codeMODIFY);
				func.Add(codeMMAP);
				// On 46x DSPs the memory-map text is emitted a second time here, and once more at
				// the very end.
				if( Dsp is ISharc46xDSP ) {
					func.Add(codeMMAP);
				}
				func.Add("");
				func.Add("");
				func.Add("");
				func.Add("");
				func.Add(".section/pm seg_pmem;");
				// The buffer length is half the block size, so BlockSize 64 gives 32.
				func.Add(".var/circ State1[" + BlockSize/2 + "] = " + Text + "_latch_input;");
				func.Add(".endseg;");
				func.Add("");
				func.Add("");
				func.Add("");
				func.Add("");
				func.Add("");
				func.Add(".section/data seg_dmda;");
				func.Add(".var/circ Param1[" + logcoeffs.Length + "] = " + Text + "_logcoeffs_input;");
				func.Add("");
				func.Add(Text + "");
				func.Add("");
				func.Add("");
				func.Add("");
				func.Add("");
				func.Add("");
				func.Add("");
				// Offsets come from the coefficient count: with five coefficients this line gives
				// -6 and the next offset gives 6.
				func.Add("" + (-1 * (logcoeffs.Length + 1)) + "];");
				func.Add(Text + "");
				func.Add("");
				func.Add("" + (logcoeffs.Length + 1) + "];");
				// Uses the negated block size, so BlockSize 64 gives -64.
				func.Add("" + (-1 * BlockSize) + "];");
				func.Add("");
				func.Add("");
				func.Add("");
				func.Add(".var/circ State1[" + BlockSize + "] = " + Text + "_TableArray0_input;");

				func.Add("");
				func.Add("");
				func.Add("");
				func.Add("");
				func.Add("");
				func.Add("");
				func.Add("");
				func.Add("");
				func.Add("");
				func.Add("");
				func.Add("");
				func.Add("");
				func.Add("");
				func.Add("");
				func.Add(Text + "");
				func.Add("");
				func.Add("");
				// This length matches the 40-entry table that ReceiveData writes.
				func.Add("" + TableSize + "];");
				func.Add("" + (-1 * BlockSize) + "];");
				func.Add("");
				func.Add(codeMODIFY);
				func.Add(".var/circ State1[" + RepCount + "] = " + Text + "_TableArray0_output;");
				func.Add(ifdefNOIPCORE);
				func.Add(codeENTRY);
				func.Add(codeSTATICINIT);
				func.Add(ifdefIPCORE);
				func.Add(codeENTRY);
				func.Add(codeEnd);
				func.Add("");
				func.Add("");
				func.Add(".var/circ State1[" + (BlockSize/2 - 1) + "] = " + Text + "");
				func.Add("");
				func.Add("");
				func.Add(Text + "");
				func.Add("");
				func.Add("");
				func.Add(Text + "" + (-1 * BlockSize) + "];");
				func.Add("");
				// Uses the negated pin count, so two pins give -2.
				func.Add("" + (-1 * PinCount) + "];");
				if( Dsp is ISharc46xDSP ) {
					func.Add(codeMMAP);
				}
				return func;
			}
		}
	}
}
