/*
 * Implements the gain-stage block of a mono peak compressor: it takes an audio input and a
 * parameter-type control input, and it writes its coefficients into a 41-word parameter block on
 * the DSP. ReceiveData does all the DSP writes. It sends the five log coefficients only when
 * SetParamFlags has set PackAllParams since the last send. The 34-entry time-constant table, the
 * hold multiplier and the hold window are rebuilt from the incoming list and rewritten on every
 * call. Each package's address is an offset from logcoeffs.Length, so the parameter layout follows
 * that array's size.
 */
namespace SharcPubLib {
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.Serialization;
    using System.Windows.Forms;
    using Analog.BaseLib;
    using Analog.BaseLib.Algorithm;
    using Analog.BaseLib.IC;
    using Analog.BaseLib.Pin;
    using FixIntLib;

    [Serializable,
     TreeToolBoxAtt("Peak.Standard Resolution.Lower Range (-90 to +6 dB).No Post Gain.Mono.Ext Detector Input"),
     PinsAttribute(2, 1),
     PinNameAtt(new string[]{"Input","Peak Control Input"}, new string[]{"Output"}),
     AlgFriendlyName("Peak Mono Ext Input (No Post Gain)")]
     
    // ***
    // ***PeakNoGainMonoExtIP
    // ***This module just includes the gain stage of the peaking compressor.
    // ***It is required a detector module ( e.g. LvlMax ( +-1s average window size ) or 
    // ***LvlAvgRMS for pp level detection and a LevelRate module to determine 
    // ***the gain change to make.
    // ***This is done this way in order to obtain greater flexibility to combine:
    // *** -peak transient rate changes with rms/ pp level detections and 
    // *** -peak attack/decay times with release( recovery ) times.
    // ***
	public class PeakNoGainExtIPMono : BaseSharcAlgorithm, RALDARENCtrls.IPeakingCompNGMono, ISharcDSP, ISharc46xDSP {
        // Set by SetParamFlags and cleared once the log coefficients have been written, so they go
        // out once per request rather than on every update.
        private bool PackAllParams;
        private FloatPackage packarr;
        private FixInt32Package pack;
        private FloatArrayPackage tabpack;
        private FloatArrayPackage logpack;
        // Number of words in the table written to the DSP; the last one is always forced to zero,
        // so only 33 come from the incoming list.
        private uint TableSize {
			[MethodImpl(MethodImplOptions.NoInlining)]
            get { return 34; }
        }
        
        public override long SizeState32Mem {
			[MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return 2;
            }
        }
        
        public override long SizeState48Mem { 
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return 0;}
        }
        public override long SizeParamMem { 
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
                // Covers log coefficients, hold multiplier, hold window and table: 5 + 34 + 2 = 41
                // words, matching the highest table address 7 + 33 = 40.
                return logcoeffs.Length + TableSize + 2;
            } 
        }
        public override long SizeCirc32Mem { 
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return 0;} 
        }
        public override long SizeCirc48Mem { 
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return 0;} 
        }
        
        // double precision logs
        private double[] logcoeffs;
                                     
        #region Constructor
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PeakNoGainExtIPMono() {
            // log coefficients
            logcoeffs = new double[]{
                                        0.86858896,
                                        1.0857362,
                                        1.4476482666666666,
                                        2.1714724,
                                        4.3429448
                                    };
		}
        #endregion

        #region Deserialization Constructor
		// Sets the same five coefficients as the default constructor, so a deserialized instance
		// reports the same SizeParamMem and uses the same addresses.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PeakNoGainExtIPMono(SerializationInfo info, StreamingContext context) : base(info, context) {
            // log coefficients
            logcoeffs = new double[]{
                                        0.86858896,
                                        1.0857362,
                                        1.4476482666666666,
                                        2.1714724,
                                        4.3429448
                                    };
		}
        #endregion
        
        #region [ReserveResources]
		// Always succeeds, because nothing is reserved here.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool ReserveResources(int b) {
			return true;
		}
        #endregion
        #region [IResources]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReturnResources() {
			return;
		}
        
		#endregion

        #region MakePin
        /// <summary>Restrict pin types</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data) {
            // Second pin (control input): always PinData.Param
			if (PinCount == 1) 
				data = BasePin.PinData.Param;
            
            // When PinCount is 1, one pin already exists, so the pin being made is the second, and
            // it is forced to parameter data whatever the caller asked for.
            return base.MakePin(dir, signal, data);
		}
        #endregion
        
        #region SetParamsFlag
        [MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetParamFlags () {
            // send all params to dsp on next update
            PackAllParams = true;
        }
		#endregion
		
        #region ReceiveData
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReceiveData(ArrayList rarr, int repcount) {
            #region Standard
			try {
                // pack coefficients first if it has been marked as dirty
                if (PackAllParams) {
                    // *** Log Coefficients
                    logpack = new FloatArrayPackage(this, Dsp, Text + "_LogCoefficients", logcoeffs.Length);
                    logpack.FriendlyName = "Log Coeffs";
                    logpack.mode = 1;
                    logpack.address = 0;
                    logpack.DoubleValues = logcoeffs;
                    Dsp.Write(logpack);
                    // reset flag 
                    PackAllParams = false;
                }
            
                // *** Attack/Decay Time Constant
                double[] shifts = new double[this.TableSize];
                // Copies rarr[0] through rarr[32]; each element is unboxed as double, so an
                // element of another type throws and is reported by the catch below.
                for (int i = 0; i < this.TableSize-1; i++) {
                    shifts[i] = (double) rarr[i];
                }
                // Fills the final slot, index 33, with zero instead of a value from rarr.
                shifts[this.TableSize-1] = 0; // one left overshooter
                // floatpackage for switch between time shifts when attack or decay is modified
                tabpack = new FloatArrayPackage(this, Dsp, Text + "_AttDecTabs", (int)TableSize);
                tabpack.FriendlyName = "Time Constant Table";
                tabpack.mode = 1;
                // Places the table after the five log coefficients and the two scalar words, at
                // address 7.
                tabpack.address = (uint)(logcoeffs.Length + 2);
                tabpack.DoubleValues = shifts;
                Dsp.Write(tabpack);
                
                // *** Peak Hold/No Hold Multiplier
                double holdmult = (double)rarr[(int)TableSize]/(FS+1e-6);
                // Written at address 5, directly after the log coefficients. The value is rarr[34]
                // divided by FS; the 1e-6 keeps the division finite when FS is zero.
                packarr = new FloatPackage(this,Dsp,Text+"_peakHoldMult",-1,"_peakHoldMult");
                packarr.mode = 1;  
                packarr.address = (uint)logcoeffs.Length;
                packarr.DoubleValue = holdmult;
                Dsp.Write(packarr);
                
                // *** Hold Window Size
                double hold_frames = (int)(FS * (double)rarr[(int)TableSize-1]/1000.0);
                pack = new FixInt32Package(this, Dsp, Text + "_peakHold", 32, 0, -1, "_peakHold");
                pack.mode = 1;
                // Sits at address 6, between the hold multiplier and the table.
                pack.address = (uint)(logcoeffs.Length + 1);
                pack.DoubleValue = hold_frames;
                Dsp.Write(pack);
            }
			catch {
				// Any failure in the block above, such as too short a list or a non-double
				// element, surfaces as this one exception type and message, and the original
				// exception is not kept.
				throw new ArgumentOutOfRangeException("","Error in packing data.");
			}
			#endregion
		}
		#endregion
    }
}
