/*
 * Provides a DSP filter-ramp block and has three parts. The memory-size properties tell the host
 * how much state, parameter and scratch memory to reserve. ReceiveData turns an ArrayList of
 * settings into one second-order coefficient set per ramp step and writes them all to the DSP as a
 * single float package. Code emits the assembly text that runs on that memory. The package
 * ReceiveData builds has the same layout as SizeParamMem (five header words, then five
 * coefficients per step), so the two must agree. RepCount and BlockSize drive both the memory
 * sizes and the shape of the generated code.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Drawing.Design;

using RALDARENCtrls;

using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;


using Analog.BaseLib.Algorithm;



namespace SharcPubLib {
	/// <summary>
	/// Block form of ParamToneSlew: it overrides the memory sizes, the coefficient download and the
	/// generated code, and implements IBlockAlg.
	/// </summary>
	[Serializable, AlgFriendlyName("Parameter Tone Slew with Index Lookup Tables - Single Precision (Block)"), 
		TreeToolBoxAtt("Second Order.Look Up.Single Precision Float")]
	public class ParamToneSlewBlk : ParamToneSlew, IBlockAlg {

		public ParamToneSlewBlk() {

		}

		/// <summary>
		/// Deserialization constructor, the signature the binary formatter calls for an
		/// ISerializable type; this class adds no fields, so everything is restored by the base.
		/// </summary>
		public ParamToneSlewBlk( SerializationInfo info, StreamingContext context ) : base( info, context ) {

		}

		public override long SizeState32Mem {
		  // Grows by four words per repetition; for RepCount 3 this reserves 9 + 12 = 21 words.
		  get { return ( 9 + 4 * this.RepCount ); } //n + length of ramp
		}
		public override long SizeState48Mem {
		  get { return ( 0 ); }
		}
		public override long SizeParamMem {
		  // Matches the package ReceiveData writes: five header words plus five coefficients per
		  // step, so 10 steps give 55 words. The cast requires Cell to be an IXOverLkUpSlwCell,
		  // otherwise InvalidCastException is thrown.
		  get { return ( 5 + 5*((IXOverLkUpSlwCell)(this.Cell)).GetNumberOfSteps ); }
		}
		public override long SizeCirc32Mem {
		  get { return ( 0 ); }
		}
		public override long SizeCirc48Mem {
		  get { return ( 0 ); }
		}
		public override long SizeScratchMem {
		  // Two words for each repetition after the first, so RepCount 1 needs none.
		  get { return ( 2 * ( this.RepCount - 1 ) ); }
		}
		public override long SizeScratchMemPM {
		  // For BlockSize 64 and RepCount 2 this is 320 + 4 + 1 = 325 words.
		  get { return ( BlockSize * 5 + RepCount * 2 + 1 ); }
		}
		 
		/// <summary>
		/// Index map as read below: arra[0] is a block-size multiplier, arra[1] the filter type 0
		/// to 5, arra[2] picks variant 0 or 1, arra[3] the step count, arra[5] and arra[6] the ends
		/// of the freqIndex ramp, arra[8] and arra[9] the gain end points, and arra[10] the extra
		/// Chebyshev argument; arra[4] and arra[7] pass straight to FilterMath. Each element must
		/// be boxed as exactly the int or double it is cast to, or unboxing throws
		/// InvalidCastException. Nothing is sent when Dsp is null.
		/// </summary>
		public override void ReceiveData( ArrayList arra, int repcount ) {
			if (this.Dsp != null) {
				FloatArrayPackage data = new FloatArrayPackage(this,this.Dsp,this.Text +" arrof pkt",5 * (int)arra[3] + 5);
				double[] d = new double[5 * (int)arra[3] + 5];
				// Linear step, so freqIndex runs from arra[5] at i = 0 to arra[6] at the last
				// step; for example 100 to 300 over 3 steps gives 100, 200, 300.
				double deltaFreq = ((double)arra[6]- (double)arra[5])/Math.Max(1, (int)arra[3]-1);
				// Both gain ramps move in log10 space, so the gains step geometrically: deltaGain
				// runs from arra[9] to arra[8], and deltaGainUp from arra[8] to arra[9]. With
				// arra[9] = 1, arra[8] = 100 and 3 steps, deltaGain is (2 - 0) / 2 = 1, giving
				// gains 1, 10, 100.
				double deltaGain = (Math.Log10((double)arra[8])-Math.Log10((double)arra[9]))/Math.Max(1, (int)arra[3]-1);
				double deltaGainUp = (Math.Log10((double)arra[9])-Math.Log10((double)arra[8]))/Math.Max(1, (int)arra[3]-1);
				// Coefficients start after the five header slots; d[3] and d[4] are never set and
				// go out as 0.
				int k = 5;
				double blockSizeIn32 =(double)arra[0];
				// Example: arra[0] = 2 and BlockSize 64 give 2 * 64 * 16 = 2048, so d[2] = 1/2048.
				double blockSize = blockSizeIn32*BlockSize * 16.0;
				// The header takes the cell's step count, the same count SizeParamMem uses, rather
				// than arra[3].
				d[0] = ((IXOverLkUpSlwCell)(this.Cell)).GetNumberOfSteps -1;
				d[1] = blockSize; //makes sense b/c block size constant size.
				d[2] = 1/blockSize;
				for( int i = 0; i < (int)arra[3]; i++ ) { //generic filter stuff
					WeldeLin.FilterCoefficients rv = null;
					double freqIndex = (double)arra[5] + deltaFreq * i;
					// Types 0 and 1 ramp only freqIndex at the fixed gain arra[8]; types 2 to 5
					// ignore freqIndex and ramp only the gain. arra[1] must be 0 to 5 and arra[2]
					// must be 0 or 1; otherwise rv stays null and the coefficient reads below
					// throw NullReferenceException.
					switch ((int)arra[1]) {
						case 0:
							if ((int)arra[2]==0) //normal way. not a variable EQ, but still sloped to to nature of tone slew
								rv = WeldeLin.FilterMath.LowShelf(freqIndex, (double)arra[8], (double)arra[4], (double)arra[7],FS);
							if ((int)arra[2] == 1)
								rv = WeldeLin.FilterMath.HighShelf(freqIndex, (double)arra[8], (double)arra[4], (double)arra[7], FS);
							break;
						case 1:
							rv = WeldeLin.FilterMath.Peaking(freqIndex, (double)arra[8], (double)arra[4], (double)arra[7],FS);
							break;
						case 2:
							// Variant 0 starts at arra[9] and variant 1 at arra[8]; the same
							// pattern repeats for types 3 to 5.
							if ((int)arra[2]==0) {
								double gainCurrent = Math.Pow(10d,Math.Log10((double)arra[9])+ deltaGain * i);
								rv = WeldeLin.FilterMath.GeneralLowPass(gainCurrent,(double)arra[4], (double)arra[7],FS);
							}
							if ((int)arra[2]==1) {
								double gainCurrent = Math.Pow(10d,Math.Log10((double)arra[8])+ deltaGainUp * i);
								rv = WeldeLin.FilterMath.GeneralHighPass(gainCurrent, (double)arra[4], (double)arra[7],FS);
							}
							break;
						case 3:
							if ((int)arra[2] == 0) {
								double gainCurrent = Math.Pow(10d,Math.Log10((double)arra[9])+ deltaGain * i);
								rv = WeldeLin.FilterMath.ButterWorthLowPass(gainCurrent, (double)arra[7],FS);
							}
							if ((int)arra[2] == 1) {
								double gainCurrent = Math.Pow(10d,Math.Log10((double)arra[8])+ deltaGainUp * i);
								rv = WeldeLin.FilterMath.ButterWorthHighPass(gainCurrent, (double)arra[7],FS);
							}
							break;
						case 4:
							if ((int)arra[2] == 0) {
								double gainCurrent = Math.Pow(10d,Math.Log10((double)arra[9])+ deltaGain * i);
								rv = WeldeLin.FilterMath.BesselLowPass(gainCurrent, (double)arra[7], FS);
							}
							if ((int)arra[2] == 1) {
								double gainCurrent = Math.Pow(10d,Math.Log10((double)arra[8])+ deltaGainUp * i);
								rv = WeldeLin.FilterMath.BesselHighPass(gainCurrent, (double)arra[7], FS);
							}
							break;
						case 5:
							if ((int)arra[2] == 0) {
								double gainCurrent = Math.Pow(10d,Math.Log10((double)arra[9])+ deltaGain * i);
								// arra[10] is read only for the Chebyshev pair.
								rv = WeldeLin.FilterMath.ChebyshevLowPass(gainCurrent, (double)arra[7], (double) arra[10], FS);
							}
							if ((int)arra[2] == 1) {
								double gainCurrent = Math.Pow(10d,Math.Log10((double)arra[8])+ deltaGainUp * i);
								rv = WeldeLin.FilterMath.ChebyshevHighPass(gainCurrent, (double)arra[7],(double) arra[10],FS);
							}
							break;

					}
					// Five slots per step in the order B2, B1, B0, -A2, -A1, with the feedback
					// terms stored negated. Step i lands at d[5 + 5i] to d[9 + 5i], so 3 steps
					// fill d[5] to d[19] of a 20-slot array.
					d[k] = rv.B2;
					k++;
					d[k] = rv.B1;
					k++;
					d[k] = rv.B0;
					k++;
					d[k] = -1.0 * rv.A2;
					k++;
					d[k] = -1.0 * rv.A1;
					k++;

				}
				// The whole array goes out in one write starting at address 0, header first.
				data.mode = 1;
				data.DoubleValues = d;

				data.address = 0;
				Dsp.Write( data );

			}
		}

		/// <summary>
		/// Returns the assembly lines as strings. A block is appended for each pin that is an
		/// output carrying Float data, so with no such pin the list is empty and with two such pins
		/// the block appears twice.
		/// </summary>
		public override ArrayList Code {
			get {
				ArrayList asm = new ArrayList();
				for (int i = 0; i < PinCount; i++) {
					if ((((Pins[i]) as BasePin).Direction == BasePin.PinDirection.Output) &&
						(((Pins[i]) as BasePin).Data == BasePin.PinData.Float))  {
						//Set up base MEM/PM Parameters...general to all block algorithm...
						asm.Add("DM(i4, m5) = m4 ;");
						asm.Add("CALL ReZeroPtr ( DB );");
						asm.Add("R0 = PM(I7, M7), R4 = PM(I6, M6);");
						asm.Add("R1 = PM(I7, M6), R3 = DM(I3, M3);");
						asm.Add("R2 = PM(I7, M6), R5 = DM(I4, M5);");
						asm.Add("PX1 = PM(I7, M6), R6 = DM(I2, M2);");
						asm.Add("PX2 = PM(I7, M6), R9 = DM(I4, M5);");
						asm.Add("R7 = PX2;");
						asm.Add("R10 = PM(I6, M6);");
						asm.Add("F0 = FLOAT R0, R8 = PM(I6, M6);");
						asm.Add("R1 = PM(I7, M6), MR0 = PM(I6, M14);");
						asm.Add("F11 = 1.0,       carryOut = FIX MR0;");
						asm.Add("MRF = MRF + MRB + carryOut;");
						asm.Add("F12 = PX2;");
						asm.Add("DM(i1, m1) = F11;");
						asm.Add("IF EQ JUMP " + base.Text + "EndRampCirc;");
						asm.Add("PX1 = F0;");
						asm.Add(base.Text + "LoopRampCirc: F10 = PX1;");
						asm.Add("F12 = F10 * F12, F0 = R8 + F0;");
						asm.Add("F0 = FLOAT R10, (F8, F12) = SIMD(MRF, MRB);");
						// This store is emitted only when there is more than one repetition.
						if (RepCount != 1)
							asm.Add("DM(i1, m1) = F0;");
						asm.Add("MR0 = PM(I6, M14);");
						asm.Add("F10 = PX1;");
						asm.Add("F9 = PX2;");
						// base.Text is spliced in here as a data-memory operand, and it also
						// serves as the prefix of the labels below.
						asm.Add("B0 = DM(" + base.Text + ") , R0 = DM(i3, m3);");
						asm.Add("DM(i4, m5) = R0;");
						asm.Add("PX2 = DM(I2, M2);");
						asm.Add("CALL ( PC, " + (2 * RepCount + 1) + ");");
						asm.Add("R0 = R0 - 1;");
						asm.Add("IF NE JUMP (PC, " + (-(2 * RepCount + 1)) + ");");
						asm.Add("F12 = F10 * F12, R8 = PM(I6, M6);");
						asm.Add("PX1 = F0, R1 = PM(I7, M6);");
						asm.Add("F12 = F10 * F12, R8 = PM(I6, M6);");
						asm.Add("PX1 = F0, R1 = PM(I7, M6);");
						asm.Add("F12 = F9 + F12, (F11, F10) = SIMD(F10, F9);");
						asm.Add("DM(i1, m1) = F12;");
						asm.Add(base.Text + " : CALL ReZeroPtr;");
						asm.Add("R2 = PM(I7, M6), PX2 = F10;");
						asm.Add("F0 = F11 * F8, F11 = PX1;");
						asm.Add("F11 = PX2, MR0 = PM(I6, M14);");
						asm.Add("F0 = F11 - F0;");
						asm.Add("DM(i4, m5) = m4 ;");
						asm.Add("R5 = DM(I4, M5);");
						asm.Add("MRF = MRF + MRB + CI;");
						asm.Add("PX1 = F0, F11 = 1.0;");
						asm.Add("IF NE JUMP " + base.Text + "LoopRampCirc;");
						asm.Add("F12 = PX2, DM(i1, m1) = F11;");
						asm.Add("PM(I2, M2) = f0, f0 = 0;");
						asm.Add("F0 = PM(I6, M3);");
						asm.Add("F11 = 1.0, F8 = PM(I6, M14);");
						asm.Add("F12 = PM(I6, M14);");
						asm.Add("R4 = PM(I6, M6);");
						asm.Add("PX1 = PM(I6, M6), R0 = PM(I6, M14);");
						asm.Add("PX2 = PM(I6, M6), R3 = PM(I6, M6);");
						asm.Add("CALL ReZeroPtr;");
						asm.Add("CALL ReWritePtr (DB);");
						asm.Add("R1 = PM(I7, M6),  F8 = PX2;");
						asm.Add("R2 = PM(I7, M6), PX1 = F8;");
						asm.Add("PM(I2, M2) = R6;");
						// RepCount chooses between two layouts: a single BlockSize-long loop here,
						// or the multi-step form in the else branch.
						if (RepCount == 1) {
							// The jump past the ramp lands here, on the last pass, as it does in the
							// branch below.
							asm.Add(base.Text + "EndRampCirc: R0 = 1;");
							// The loop label joins base.Text, the literal JumpPoint and
							// ToString(); the conditional jump and the loop-end line below must
							// build the same string.
							asm.Add("lcntr = " + BlockSize + ", DO " + base.Text + "JumpPoint" + this.ToString() + " until lce;");
							asm.Add("R5 = R5 + 1;");
							asm.Add("PM(i7, m7) = R5;");
							asm.Add("PM(i7, m7) = R6;");
							asm.Add("R5 = DM(i4, m5);");
							asm.Add("F10 = FLOAT R5;");
							asm.Add("R5 = SR2 OR SR1, F1 = PM(I6, M6);");
							asm.Add("R7 = SR0;");
							asm.Add("IF EQ JUMP " + base.Text + "JumpPoint" + this.ToString() + ";");
							asm.Add("F9 = FLOAT R5, (F0, F8) = SIMD(F1, MR0);");
							asm.Add("F12 = F9 - F8;");
							asm.Add("F9 = FLOAT R7;");
							asm.Add("F0 = F0 - F9, MR0 = PM(I6, M14);");
							asm.Add("F0 = F0 * F12, R7 = PM(I6, M6);");
							asm.Add("F11 = F8 + F0, F1 = PM(I6, M6);");
							asm.Add("R7 = PM(I7, M7);");
							asm.Add(base.Text + "JumpPoint" + this.ToString() + ": DM(I2,M2) = F11;");
							asm.Add("PM(I2, M2) = R7;");
							asm.Add("CALL ReZeroPtr(DB);");
							asm.Add("F10 = PM(I6, M6);");
							asm.Add("F8 = PM(I6, M6);");
							asm.Add("F4 = PM(I6, M6);");
							asm.Add("F6 = PM(I6, M6);");
							asm.Add("R5 = PM(I7, M7);");
							asm.Add("R3 = CNTR;");
						} else {
							// Offsets are computed here from RepCount; RepCount 3 gives CALL ( PC,
							// 7 ) and CALL ( PC, -7 ).
							asm.Add("CALL ( PC, " + (RepCount * 2 + 1) + " );");
							asm.Add("F8 = FLOAT R0;");
							asm.Add("CALL ( PC, " + (-(RepCount * 2 + 1)) + " );");
							// Modifier of -5 * BlockSize, for example -320 for BlockSize 64.
							asm.Add("M5 = " + (-5 * BlockSize) + ";");
							asm.Add("lcntr = " + BlockSize + ", DO " + base.Text + "JumpPoint0 until lce;");
							asm.Add("R0 = PM(I7, M6), R5 = PM(I6, M6), DM(i1,m1) = F0;");
							asm.Add("R1 = PM(I7, M6), R10 = PM(I6, M6), DM(i1, m1) = F12;");
							asm.Add("R2 = PM(I7, M6), MR0 = PM(I6, M14);");
							asm.Add("LCE = MR0, MR0 = PM(I6, M14);");
							asm.Add("LCE = MR0;");
							asm.Add("R2 = PM(I7, M6), F8 = PM(I6, M14);");
							asm.Add("DM(i1,m1) = F3;");
							asm.Add("CALL FormTone;");
							asm.Add("CALL ReadPtr;");
							asm.Add("F8 = F1;");
							asm.Add(base.Text + "JumpPoint0: F0 = FLOAT R5, MR0 = PM(I6, M14);");
							asm.Add("PM(I2, M2) = R7;");
							asm.Add("MRF = MR0 * R5 (SSF);");
							asm.Add("DM(I3, M3) = F10;");
							asm.Add("F12 = F1 - F12, R5 = PM(I6, M6);");
							asm.Add("F12 = F12 + F0, MR0 = PM(I6, M14);");
							asm.Add("F12 = F0 - F0;");
							asm.Add("CALL ReZeroPtr(DB);");
							asm.Add("R0 = DM(I4, M5);");
							// Emits one group per extra repetition, naming registers R(2 * step +
							// 1) and R(2 * step + 2); RepCount 3 emits R3 and R4, then R5 and R6.
							for (int step = 1; step < RepCount; step++) {
								asm.Add("PM(I7, M7) = R" + (2 * step + 1) + " ;");
								asm.Add("PM(I2, M2) = R" + (2 * step + 2) + " ;");
								asm.Add("F1 = F1 + F12;");
								asm.Add("F3 = F12 * F1, F0 = PM(I6, M6);");
							}
							// Example: RepCount 3 gives M7 = -4 and an outer loop of 2 iterations.
							asm.Add("M7 = " + (-2 * (RepCount - 1)) + ";");
							asm.Add("R10 = PM(I7, M7);");
							asm.Add("lcntr = " + (RepCount - 1) + ", DO " + base.Text + "LoopRampCirc until lce;");
							asm.Add("R0 = 1;");
							asm.Add("R6 = R2 * 1 (UUI), F8 = PM(I6, M6) ;");
							asm.Add("F0 = PM(I6, M6), F1 = PM(I6, M6);");
							asm.Add("R8 = 1 + C, F11 = PM(I6, M6);");
							asm.Add("F2 = PM(I6, M6), MR0 = PM(I6, M6);");
							asm.Add("F12 = PM(I6, M14), F1 = PM(I6, M6);");
							asm.Add("IF EQ R6 = MR1 + CI;");
							asm.Add("MR1 = R7;");
							// The inner loop runs BlockSize - 1 times, 63 for BlockSize 64; the
							// same body is repeated under JumpPoint2 below.
							asm.Add("lcntr = " + (BlockSize - 1) + ", DO " + base.Text + "JumpPoint1 until lce;");
							asm.Add("F11 = F12 * F1, PM(I7, M7) = F9;");
							asm.Add("F11 = F3 + F11, F0 = PM(I6, M6);");
							asm.Add("F12 = FLOAT R7, F8 = PM(I6, M6);");
							asm.Add("F12 = F12 * F0, R7 = PM(I6, M6);");
							asm.Add("F11 = F11 + F12, F1 = PM(I6, M6);");
							asm.Add(base.Text + "JumpPoint1: PM(I7, M7) = R5;");
							asm.Add("R6 = SR1 or SR0;");
							asm.Add("PM(i7,m7) = r6;");
							asm.Add("r7 = PM(I7, M6);");
							asm.Add("r10 = PM(I7, M6);");
							asm.Add("r1 = r6 + 1;");
							asm.Add("DM(I2, M2) = R6;");
							asm.Add("DM(I2,M2) = r7;");
							asm.Add("R3 = SR1 OR SR0;");
							asm.Add("DM(I2, M2) = R3;");
							asm.Add("DM(I2, M2) = R6;");
							asm.Add("DM(I2,M2) = r7;");
							asm.Add("R4 = SR2 OR SR1;");
							asm.Add("PM(I7, M7) = R4;");
							asm.Add("PM(I7, M7) = SR2;");
							asm.Add("F12 = F1 - F12, R5 = PM(I6, M6);");
							asm.Add("F12 = F12 + F0, MR0 = PM(I6, M14);");
							asm.Add("F12 = F0 - F0;");
							asm.Add("F3 = 0;");
							asm.Add(base.Text + "EndRampCirc: F8 = PM(i7, m7);");
							asm.Add("R0 = 1;");
							asm.Add("R6 = R2 * 1 (UUI), F8 = PM(I6, M6) ;");
							asm.Add("F0 = PM(I6, M6), F1 = PM(I6, M6);");
							asm.Add("R8 = 1 + C, F11 = PM(I6, M6);");
							asm.Add("F2 = PM(I6, M6), MR0 = PM(I6, M6);");
							asm.Add("F12 = PM(I6, M14), F1 = PM(I6, M6);");
							asm.Add("IF EQ R6 = MR1 + CI;");
							asm.Add("MR1 = R7;");
							asm.Add("lcntr = " + (BlockSize - 1) + ", DO " + base.Text + "JumpPoint2 until lce;");
							asm.Add("F11 = F12 * F1, PM(I7, M7) = F9;");
							asm.Add("F11 = F3 + F11, F0 = PM(I6, M6);");
							asm.Add("F12 = FLOAT R7, F8 = PM(I6, M6);");
							asm.Add("F12 = F12 * F0, R7 = PM(I6, M6);");
							asm.Add("F11 = F11 + F12, F1 = PM(I6, M6);");
							asm.Add(base.Text + "JumpPoint2: PM(I7, M7) = R5;");
							asm.Add("R6 = SR1 or SR0;");
							asm.Add("r7 = PM(I7, M6);");
							asm.Add("r10 = PM(I7, M6);");
							// Resets the same -2 * (RepCount - 1) modifier as before the outer
							// loop, then reloads M7 below with a forward step.
							asm.Add("M7 = " + (-2 * (RepCount - 1)) + ";");
							asm.Add("R10 = PM(I7, M7);");
							asm.Add("PM(I7, M7) = F8;");
							// RepCount 3 gives M7 = 13.
							asm.Add("M7 = " + (4 * RepCount + 1) + ";");
							asm.Add("F10 = PM(I6, M6);");
							asm.Add("F8 = PM(I6, M6);");
							asm.Add("F4 = PM(I6, M6);");
							asm.Add("F6 = PM(I6, M6);");
							asm.Add("MRF = R5 * R2 (SSF);");
						}
					}
				}
				return asm;
			}
		}
	}
}
