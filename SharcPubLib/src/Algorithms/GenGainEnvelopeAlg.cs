/*
 * Describes one envelope block to the design tool: its pin names, its toolbox place, its
 * per-instance memory sizes, the parameters it downloads and the assembly lines it contributes.
 * Parameter memory holds the start gain at address 0, then N-1 integer values from address 1, then
 * N-1 float gains from address N, where N is the breakpoint count read from the cell's GUI.
 * ReceiveData writes the whole set in that order. ReceiveSingleChime rewrites either the start
 * gain with the float gains or the integer block alone, chosen by its command prefix. The Code
 * property emits the instruction strings, with N-1 written into some of them.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections;
using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;
using SharcPubLib;
using System.Xml.Serialization;
using RALDARENCtrls;

namespace SharcPubLib
{
	[Serializable] 
	[PinNameAtt(new string[]{"Envelope Control","Signal In"},new string[]{"Signal Out"})]
	[TreeToolBoxAtt("Envelopes.One Sweep w/Reset.Modulated Gain")]
	[Pins(2,1)]
	[AlgFriendlyName("Gain Envelope")]
	public class GenGainEnvelopeAlg: BaseSharcAlgorithm,
		ISharcDSP, ISharc46xDSP, IGenGainEnvelope, IIndividualChime
	{
		// Integer block of N-1 values at parameter address 1, replaced with a new package on every
		// download.
		protected FixInt32ArrayPackage gainpacksamples;
		// Start gain at parameter address 0.
		protected FloatPackage Startgain;
		// N-1 float gains at parameter address N, directly after the integer block.
		protected FloatArrayPackage packgain;
		public override long SizeState32Mem {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				// Four 32-bit state words per instance; no 48-bit or circular memory is claimed.
				return 4;
			}
		}
		public override long SizeState48Mem {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return 0;
			}
		}

		public override long SizeParamMem {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				// One start gain plus two blocks of N-1 values: with N = 4 this is 1 + 2*3 = 7
				// words, addresses 0 to 6.
				return 1 + 2 * (NumberOfGainPoints - 1);
			}
		}
		public override long SizeCirc32Mem {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return 0;
			}
		}
		public override long SizeCirc48Mem {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return 0;
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public GenGainEnvelopeAlg():base() {
		}
		//Create from memory (deserialization)
		[MethodImpl(MethodImplOptions.NoInlining)]
		public GenGainEnvelopeAlg(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info,context)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool ReserveResources(int b) {
			// No extra resources are taken, so reservation always succeeds and ReturnResources has
			// nothing to release.
			return true;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReturnResources() {}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data) {
			// Only the first pin made is forced to integer data, whatever type was asked for;
			// later pins keep the requested type.
			if (this.PinCount==0) {
				data = BasePin.PinData.INT;
			}
			return base.MakePin(dir,signal,data);
		}
	 
		

		public override long InputPinCount {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				// With a nonzero RepCount the block reports a single input instead of the base
				// count.
				if (this.RepCount==0) {
					return base.InputPinCount;
				} else {
					return 1;
				}
			}
		}

		protected int NumberOfGainPoints {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				// Read from the cell on every call, so sizes and downloads follow the current GUI
				// setting; a cell that is not an IChimeWGainGUI gives a null reference here.
				return (Cell as IChimeWGainGUI).NumberOfGainPoints;
			}
		}
		
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReceiveData(ArrayList rarr, int repcount)
		{
			// Expects rarr[0] and rarr[1] to be double arrays of at least N-1 entries and rarr[2]
			// to be a boxed double. Any failure in this block, including a short array or a wrong
			// type, is replaced by ArgumentOutOfRangeException, and writes already sent stay on
			// the processor.
			try {

				//send params
				Startgain = new FloatPackage(this,Dsp,this.Text+"StartGain",-1,"StartGain");
				Startgain.DoubleValue = (double)rarr[2];
				Startgain.mode = 1;
				Startgain.address = 0;
				Dsp.Write(Startgain);

				// Only the first N-1 entries are sent; with N = 4 a five-entry array is cut to
				// three.
				double [] gainpack = ((double[])rarr[0]);
				double[] gainpackTrimmed = new double [NumberOfGainPoints-1];
				Array.Copy(gainpack,gainpackTrimmed,NumberOfGainPoints-1);
				gainpacksamples = new FixInt32ArrayPackage(this,Dsp,this.Text+"GainPoints",32,0,NumberOfGainPoints-1);
				gainpacksamples.FriendlyName ="Breakpoint Gains";
				gainpacksamples.DoubleValues= gainpackTrimmed;
				gainpacksamples.mode = 1;
				gainpacksamples.address = 1;
				Dsp.Write(gainpacksamples);

				double [] gainpack2 = ((double[])rarr[1]);
				double[] gainpack2Trimmed = new double [NumberOfGainPoints-1];
				Array.Copy(gainpack2,gainpack2Trimmed,NumberOfGainPoints-1);
				packgain = new FloatArrayPackage(this,Dsp,this.Text+"PackGain",NumberOfGainPoints-1);
				packgain.FriendlyName ="PackGain";
				packgain.DoubleValues= gainpack2Trimmed;
				packgain.mode = 1;
				// N-1+1 = N places the float gains right after the N-1 integers that start at
				// address 1; with N = 4 they occupy addresses 4 to 6.
				packgain.address = (uint)(NumberOfGainPoints-1+1);
				Dsp.Write(packgain);
			} catch {
				throw new ArgumentOutOfRangeException("","Parameters out of range");
				}
		}
		public override ArrayList Code {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get{
 	
				// Instruction strings are collected in pin order; the closing line is added even
				// when no pin is an input.
				ArrayList al = new ArrayList();

				bool first = true;
				for (int i = 0;i<this.PinCount;i++) {
					if ((this.Pins[i] as BasePin).Direction == BasePin.PinDirection.Input) { // if input pin
						if (first) {
							// The i++ makes this fragment and the next one use consecutive pins,
							// and the loop then skips that second pin.
							al.Add("      DM (i5,i6) = mx0;\n      by %ld(dm(i5,m13));\n      ly1 = dm(i5,m14);\n"+(this.Pins[i++] as BasePin).Name+"=сy1;");
							al.Add("      DM (i5,i6) = mx0;\n      by %ld(dm(i5,m13));\n      ly1 = dm(i5,m14);\n"+(this.Pins[i] as BasePin).Name+"=сy1;");		
							// N-1 is spliced into this string and into one store below as text, so
							// the emitted code changes with the GUI's breakpoint count.
							al.Add("      %ld+ "+(NumberOfGainPoints-1).ToString()+"k96m"+"_tiaddgm_io_t3_sample_counter_sample_counter_counter = DM(i5,m13);");
							al.Add("      DM (i5,i6) = crm;\n      by %ld(dm(i5,m13));\n      dm(i5,m14) = mr1;");
							al.Add("      DM (i5,i6) = crm;\n      by %ld(dm(i5,m13));\n      px1 = dm(i5,m14);");
							al.Add("      DM (i5,i6) = by;\n      by %ld(dm(i5,m13));\n      dm(i5,m14) = ls1;");
							al.Add("      DM (i5,i6) = by;\n      by %ld(dm(i5,m13));\n      dm(i5,m14) = "+(NumberOfGainPoints-1).ToString()+"k96m;");
							al.Add("      DM (i5,i6) = by;\n      by %ld(dm(i5,m13));\n      dm(i5,m14) = mx1;");	
							al.Add("      DM (i5,i6) = mx0;\n      by %ld(dm(i5,m13));\n      mx1 = dm(i5,m14);\n      ay0=mx1;");
							al.Add("      DM (i5,i6) = mx0;\n      by %ld(dm(i5,m13));\n      ly1 = dm(i5,m14);\n      cy0=ly1;");
							al.Add("      DM (i5,i6) = mr1;\n      by %ld(dm(i5,m13));\n      dm(i5,m14) = М(ma0,my1);");
							al.Add("      DM (i5,i6) = lx1;\n      by %ld(dm(i5,m13));\n      ls1 = dm(i5,m14);");	
							al.Add("      DM (i5,i6) = lx1;\n      by %ld(dm(i5,m13));\n      lx1 = dm(i5,m14);");
							al.Add("      DM (i5,i6) = mx1;\n      by %ld(dm(i5,m13));\n      cntx0 = dm(i5,m14);");
							al.Add("      DM (i5,i6) = mr1;\n      by %ld(dm(i5,m13));\n      cr1 = dm(i5,m14);");
							al.Add("      DM (i5,i6) = mr1;\n      by %ld(dm(i5,m13));\n      cntr0 = dm(i5,m14);");
							al.Add("      DM (i5,i6) = mr0;\n      by %ld(dm(i5,m13));\n      cr0 = dm(i5,m14);");
							al.Add("      DM (i5,i6) = px1;\n      by %ld(dm(i5,m13));\n      dm(i5,m14) = mr0;");
							al.Add("      DM (i5,i6) = ly1;\n      by %ld(dm(i5,m13));\n      dm(i5,m14) = dm(i0,m8);\n      cntr1 = dm(i5,m14);");
							al.Add("      DM (i5,i6) = my1;\n      by %ld(dm(i5,m13));\n      dm(i5,m14) = dm(i0,m8);");
							al.Add("      if сntr0 jump %l_getnextsample;");
							al.Add("      nop;");
							al.Add("      DM (i5,i6) = ly1;\n      by %ld(dm(i5,m13));\n      dm(i5,m14) = dm(i0,m8);\n      cntr1 = dm(i5,m14);");
							al.Add("      afol = norm cr1 (hi);");
							al.Add("      mx0 = exp cr0 (hi);");
							al.Add("      my0 = norm mx0 (hi);");
								
							first = false;
						}
						else {
							// Any later input pin gets only this short fragment and a fixed
							// constant load.
							al.Add("      DM (i5,i6) = mx0;\n      by %ld(dm(i5,m13));\n      ly1 = dm(i5,m14);\n"+(this.Pins[i] as BasePin).Name+"=сy1;");
							al.Add("      ay1 = 0x010f;");
						}
					}	
				}
					
				al.Add("      af = ay1+afol;");
				return al;
			}
		}

		#region IIndividualChime Members

		/// <summary>
		/// Downloads a single chime to the processor instead of the whole table.
		/// The command prefix selects whether the start gain and breakpoint gains
		/// or the breakpoint sample counts are written.
		/// </summary>
		/// <param name="arr">The gain values for this chime</param>
		/// <param name="command">The special command that precedes the values</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void ReceiveSingleChime(ArrayList arr, string command)
		{
			// The two prefixes differ at their sixth character, so at most one branch runs. Any
			// other command writes nothing, and a null command throws.
			if (command.StartsWith("DLCFGBP")) {
				
				//set the zero pt
				Startgain = new FloatPackage(this,Dsp,this.Text+"StartGain",-1
					,"StartGain");
				// Here arr[1] is the start gain and arr[0] the float gains, an order different
				// from ReceiveData. No try block wraps this method, so cast and copy errors pass
				// through unchanged.
				Startgain.DoubleValue = (double)arr[1];
				Startgain.mode = 1;
				Startgain.address = 0;
				Dsp.Write(Startgain);
					
				//send gain points
				double[] gainpack = ((double[])arr[0]);
				double[] gainpackTrimmed = new double [NumberOfGainPoints-1];
				Array.Copy(gainpack,gainpackTrimmed,NumberOfGainPoints-1);

				packgain = new FloatArrayPackage(this,Dsp,this.Text+"PackGain",NumberOfGainPoints-1);
				packgain.FriendlyName ="PackGain";
				packgain.DoubleValues= gainpackTrimmed;
				packgain.mode = 1;
				// Same address N as in ReceiveData, so this branch overwrites only the start gain
				// and float gains, leaving the integer block as it was.
				packgain.address = (uint)(NumberOfGainPoints-1+1);
				Dsp.Write(packgain);
			}
			if (command.StartsWith("DLCFGTP"))
			{
				//send the number of samples for each
				double[] gainpack2 = ((double[])arr[2]);
				double[] gainpack2Trimmed = new double [NumberOfGainPoints-1];
				Array.Copy(gainpack2,gainpack2Trimmed,NumberOfGainPoints-1);
				gainpacksamples = new FixInt32ArrayPackage(this,Dsp,this.Text+"GainPoints",32,0,NumberOfGainPoints-1);
				gainpacksamples.FriendlyName ="Breakpoint Gains";
				gainpacksamples.DoubleValues= gainpack2Trimmed;
				gainpacksamples.mode = 1;
				gainpacksamples.address = 1;
				Dsp.Write(gainpacksamples);
			}
		}
		#endregion

	
	}
}
