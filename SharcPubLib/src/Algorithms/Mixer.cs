/*
 * Two mixer blocks, one with three inputs and one with eight, write one gain value per input into
 * the signal processor's parameter memory. They also build the list of assembly lines that declare
 * their pins and parameters. ReceiveData turns each value in the incoming list into a
 * FloatPackage, addressed by channel and repeat index, and writes it through Dsp. Code walks the
 * pin list to emit the input and parameter declarations. Both members act only while the "audio"
 * debugger flag is set. The parameter memory each block reports grows with RepCount, so every
 * repeat gets its own range of slots.
 */
using System;
using System.Collections;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using RALDARENCtrls;

namespace SharcPubLib {
    /// <summary>
    /// The attributes give three input pins and one output pin. Code reads the two pins after the
    /// first input as inputs without checking their direction.
    /// </summary>
    [Serializable]
    [PinsAttribute(3,1)]
    [PinNameAtt(new string[3] {"Input 1", "Input 2", "Input 3"}, new string[1] {"Mixed Output"})]
    [TreeToolBoxAtt("Mixers.Cross Mixer.3 Ch")]
    [AlgFriendlyName("3 Channel Mixer")]
    public class ThreeChannelMixer : BaseSharcAlgorithm, IThreeChannelXMixerAlg, ISharcDSP, ISharc46xDSP {
        // Holds the three packages from the most recent ReceiveData call; each call replaces the
        // array, so only the last repeat's packages are kept.
        FloatPackage[] pack;

        #region Init sizes
        public override long SizeState32Mem {get {return 0l;}}
        public override long SizeState48Mem {get {return 0l;}}
        // Three parameter words per repeat: with RepCount 4 this reports 12 words, which covers
        // addresses 0 to 11 written by ReceiveData for repcount 0 through 3.
        public override long SizeParamMem {get {return RepCount * 3;}}// 3 params per repcount, multiply by repcount
        public override long SizeCirc32Mem {get {return 0l;}}
        public override long SizeCirc48Mem {get {return 0l;}}
        #endregion

        #region Initializer

        public ThreeChannelMixer () { }
        // Rebuilds a deserialized block by passing the stored state to the base class.
        public ThreeChannelMixer (System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info,context) {}

        #endregion 

        #region Resources handling members

        // Resources claim
        public override bool ReserveResources (int b) {return true;}
        // Nothing is released here, and ReserveResources above always reports success; both match
        // the zero state and circular memory sizes.
        public override void ReturnResources () {}
        #endregion 

        #region Data sending and Code retrieval members

        // Expects dataarr to hold at least three boxed doubles, one gain per input in pin order;
        // repcount picks which three-word slot receives them.
        public override void ReceiveData (ArrayList dataarr, int repcount) {
            #region Audio
            // With the "audio" flag off the call returns without writing anything.
            if (Debugger.enable["audio"]) {
                // Any exception, for example a list shorter than three or an element that is not
                // a boxed double (unboxing an int or float to double throws), reaches the caller.
                // All three gains are unboxed before the first write.
                try {
                    double ga = (double) dataarr[0], gb = (double) dataarr[1], gc = (double) dataarr[2];
                    // Send a value for each multiply units
                    pack = new FloatPackage[3];
                    pack[0] = new FloatPackage (this, Dsp, Text + "_param_real_a_" + repcount.ToString (),
                        repcount, "_param_real_a_");
                    pack[0].DoubleValue = (double) dataarr[0];
                    
                    // Not to be rewritten
                    pack[0].mode = 1;
                    // Both arms give repcount * 3, so the first gain sits at the slot base: for
                    // repcount 2 the three gains go to addresses 6, 7 and 8.
                    pack[0].address = (uint)(repcount == 0? repcount:repcount * 3);
                    
                    // Send data
                    Dsp.Write(pack[0]);

                    
                    // The second and third gains follow the first at offsets 1 and 2 within the
                    // same three-word slot.
                    pack[1] = new FloatPackage (this, Dsp, Text + "_param_real_b_" + repcount.ToString (),
                        repcount, "_param_real_b_");
                    pack[1].DoubleValue = (double) dataarr[1];
                    
                    // Not to be rewritten
                    pack[1].mode = 1;
                    pack[1].address = (uint)(1 + repcount * 3);
                    
                    // Send data
                    Dsp.Write(pack[1]);
                    
                    
                    pack[2] = new FloatPackage (this, Dsp, Text + "_param_real_c_" + repcount.ToString (),
                        repcount, "_param_real_c_");
                    pack[2].DoubleValue = (double) dataarr[2];
                    
                    // Not to be rewritten
                    pack[2].mode = 1;
                    pack[2].address = (uint)(2 + repcount * 3);
                    
                    // Send data
                    Dsp.Write(pack[2]);
                    
                } catch {
                    throw;
                }
            }
            #endregion Audio
        }

        // Returns null when the "audio" flag is off, so callers must handle a missing list.
        public override ArrayList Code {
            get {
                ArrayList code = null;
                #region Audio
                if (Debugger.enable["audio"] == false) {
                } else {
                    code = new ArrayList ();
                    // A single-repeat block declares only the plain parameter names. With more
                    // repeats, an extra name tagged with RepCount and Text is declared as well.
                    if (RepCount == 1) {
                        // At the first input pin the body consumes that pin and the next two,
                        // advancing i twice inside the body. With inputs at 0 to 2 and the output
                        // at 3, the declarations are emitted once and the output pin is then
                        // skipped.
                        for (int i = 0; i < PinCount; i++) {
                            if ((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input) {
                                code.Add (".VAR " + (Pins[i++] as BasePin).Name + "; ");
                                code.Add (".VAR " + (Pins[i++] as BasePin).Name + "; ");
                                code.Add (".VAR " + (Pins[i] as BasePin).Name + "; ");
                                code.Add (".VAR _param_real_a_; ");
                                code.Add (".VAR _param_real_b_; ");
                                code.Add (".VAR _param_real_c_; ");
                  	            code.Add ("_param_real_a_ = _param_real_a_; ");
                  	            code.Add ("_param_real_b_ = _param_real_b_; ");
                  	            code.Add ("_param_real_c_ = _param_real_c_; ");
                            }
                        }
                    } else {
                        for (int i = 0; i < PinCount; i++) {
                            if ((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input) {
                                code.Add (".VAR " + (Pins[i++] as BasePin).Name + "; ");
                                code.Add (".VAR " + (Pins[i++] as BasePin).Name + "; ");
                                code.Add (".VAR " + (Pins[i] as BasePin).Name + "; ");
                                // With RepCount 4 and Text "Mix1" this produces ".VAR
                                // .4_Mix1_param_real_; ".
                                code.Add (".VAR ." + RepCount + "_" + Text + "_param_real_; ");
                                code.Add (".VAR _param_real_a_; ");
                                code.Add (".VAR _param_real_b_; ");
                                code.Add (".VAR _param_real_c_; ");
                  	            code.Add ("_param_real_a_ = _param_real_a_; ");
                  	            code.Add ("_param_real_b_ = _param_real_b_[]; ");
                  	            code.Add (Text + "_param_real_ = _param_real_; ");
                            }
                        }
                    }
                }
                #endregion
                return code;
            }
        }

        #endregion Data sending members
    }

    /// <summary>
    /// The attributes give eight input pins followed by one output pin. Code relies on that order
    /// when it reads the inputs as a run.
    /// </summary>
    [Serializable]
    [AlgFriendlyName("8 Channel Mixer")]
    [PinsAttribute(8,1)]
    [TreeToolBoxAtt("Mixers.Cross Mixer.8 Ch")]
    [PinNameAtt(new string[8] {"Input 1", "Input 2", "Input 3", "input 4",
        "Input 5", "Input 6", "Input 7", "Input 8"}, new string[1] {"Mixed Output"})]
    public class EightChannelMixAlg : BaseSharcAlgorithm, IEightChannelXMixerAlg, ISharcDSP, ISharc46xDSP {
        // Reused for every channel in the send loop, so after ReceiveData it refers only to the
        // last package written.
        FloatPackage pack;

        #region Initializer methods
        public override long SizeState32Mem {
            get {
                return 0l;
            }
        }
        
        public override long SizeState48Mem {
            get {
                return 0l;
            }
        }
        
        // Eight words per repeat: RepCount 3 reports 24 words, covering addresses 0 to 23.
        public override long SizeParamMem {
            get {
                return RepCount * 8; // 8 channels, multiply by repcount
            }
        }
        
        public override long SizeCirc32Mem {
            get {
                return 0l;
            }
        }
        
        public override long SizeCirc48Mem {
            get {
                return 0l;
            }
        }

        public EightChannelMixAlg () { }
        // Rebuilds a deserialized block by passing the stored state to the base class.
        public EightChannelMixAlg (System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info,context) {}
        
        #endregion
        
        #region Resources handling methods
        
        // Resources claim
        public override bool ReserveResources (int b) {return true;}
        // Nothing is released here, and ReserveResources above always reports success, since no
        // state or circular memory is sized.
        public override void ReturnResources () {}
        #endregion
        
        #region Data send members
        
        // Expects dataarr to hold at least eight boxed doubles, one gain per input in pin order;
        // repcount picks the eight-word slot.
        public override void ReceiveData (ArrayList dataarr, int repcount) {
            #region Audio
            if (Debugger.enable["audio"]) {
                // Any exception reaches the caller. A short list or a non-double element is
                // caught by the unboxing pass below, before any channel is written.
                try {
                    for (int i = 0; i < 8; i++) {double g = (double) dataarr[i];}
                    // Send a value for each multiply units
                    for (int i = 0; i < 8; i++) {
                        // The name joins the channel digit and the repeat number: channel 3 in
                        // repeat 2 becomes Text + "_param_real_32".
                        pack = new FloatPackage (this, Dsp, Text + "_param_real_" + i.ToString () + repcount.ToString (),
                            repcount, "_param_real_" + i.ToString ());
                        pack.DoubleValue = (double) dataarr[i];
    
                        // Not to be rewritten
                        pack.mode = 1;
                        // Channel i of a repeat sits at i + repcount * 8; channel 3 of repeat 2
                        // lands at address 19, inside the 24 words reported for RepCount 3.
                        pack.address = (uint) (i + repcount * 8);
                        
                        // Send data
                        Dsp.Write(pack);
                    }
                } catch {
                    throw;
                }
            }
            #endregion Audio
        }

        // Returns null when the "audio" flag is off.
        public override ArrayList Code {
            get {
                ArrayList code = null;
                #region Audio
                if (Debugger.enable["audio"] == false) {
                } else {
                    code = new ArrayList ();
                    if (RepCount == 1) {
                        // Same pin walk as the three-channel block, but the body consumes eight
                        // consecutive pins, 0 to 7, by advancing i seven times. The output pin at
                        // 8 is then skipped.
                        for (int i = 0; i < PinCount; i++) {
                            if ((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input) {
                                code.Add (".VAR " + (Pins[i++] as BasePin).Name + "; ");
                                code.Add (".VAR " + (Pins[i++] as BasePin).Name + "; ");
                                code.Add (".VAR " + (Pins[i++] as BasePin).Name + "; ");
                                code.Add (".VAR " + (Pins[i++] as BasePin).Name + "; ");
                                code.Add (".VAR " + (Pins[i++] as BasePin).Name + "; ");
                                code.Add (".VAR " + (Pins[i++] as BasePin).Name + "; ");
                                code.Add (".VAR " + (Pins[i++] as BasePin).Name + "; ");
                                code.Add (".VAR " + (Pins[i] as BasePin).Name + "; ");
                                code.Add (".VAR _param_real_0; ");
                                // One empty entry always follows the first parameter declaration,
                                // and a second is added only when Dsp also implements
                                // ISharc46xDSP, so the list length depends on the processor type.
                                code.Add (string.Empty);
                                if (Dsp is ISharc46xDSP) {code.Add (string.Empty);}
                                code.Add (".VAR _param_real_1; ");
                                code.Add (".VAR _param_real_2; ");
                                code.Add (".VAR _param_real_3; ");
                                code.Add (".VAR _param_real_4; ");
                                code.Add (".VAR _param_real_5; ");
                                code.Add (".VAR _param_real_6; ");
                                code.Add (".VAR _param_real_7; ");
                                code.Add ("_param_real_0 = _param_real_0; ");
                                if (Dsp is ISharc46xDSP) {code.Add (string.Empty);}
                                code.Add ("_param_real_1 = _param_real_1; ");
                                code.Add ("_param_real_c_ = _param_real_c_; ");
                            }
                        }

                    } else {
                        for (int i = 0; i < PinCount; i++) {
                            if ((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input) {
                                code.Add (".VAR " + (Pins[i++] as BasePin).Name + "; ");
                                code.Add (".VAR " + (Pins[i++] as BasePin).Name + "; ");
                                code.Add (".VAR " + (Pins[i++] as BasePin).Name + "; ");
                                code.Add (".VAR " + (Pins[i++] as BasePin).Name + "; ");
                                code.Add (".VAR " + (Pins[i++] as BasePin).Name + "; ");
                                code.Add (".VAR " + (Pins[i++] as BasePin).Name + "; ");
                                code.Add (".VAR " + (Pins[i++] as BasePin).Name + "; ");
                                code.Add (".VAR " + (Pins[i] as BasePin).Name + "; ");
                                // Declares the repeat-tagged name, built from RepCount and Text as
                                // in the three-channel block.
                                code.Add (".VAR ." + RepCount + "_" + Text + "_param_real_; ");
                                code.Add (".VAR _param_real_0; ");
                                code.Add (string.Empty);
                                if (Dsp is ISharc46xDSP) {code.Add (string.Empty);}
                                code.Add (".VAR _param_real_1; ");
                                code.Add (".VAR _param_real_2; ");
                                code.Add (".VAR _param_real_3; ");
                                code.Add (".VAR _param_real_4; ");
                                code.Add (".VAR _param_real_5; ");
                                code.Add (".VAR _param_real_6; ");
                                code.Add (".VAR _param_real_7; ");
                                code.Add ("_param_real_0 = _param_real_0; ");
                                if (Dsp is ISharc46xDSP) {code.Add (string.Empty);}
                                code.Add ("_param_real_1 = _param_real_1; ");
                                code.Add (Text + "_param_real_ = _param_real_; ");
                            }
                        }
                    }
                }
                #endregion
                // The list holds the declaration lines for one pass over the pins, or is null when
                // audio is disabled.
                return code;
            }
        }
        
        #endregion Data send members
    }

    /// <summary>
    /// Named debug switches of the mixer blocks: while "audio" is on they write their gains and
    /// give their code. It is on.
    /// </summary>
    static class Debugger {
        public static readonly System.Collections.Generic.Dictionary<string, bool> enable =
            new System.Collections.Generic.Dictionary<string, bool> { { "audio", true } };
    }
}
