/*
 * Mutes an audio channel on the SHARC with a linear slew and mirrors that mute in the tool's
 * frequency-response display. ReceiveData reads the mute value from the control data and packs it,
 * with a fixed ramp coefficient, into two float packages written to fixed DSP addresses. Only
 * after that write succeeds does it recompute the transfer functions. CalculateTF treats the pins
 * as input/output pairs per channel and scales one term by the stored Mute, which is the state the
 * two methods share. Code emits assembly lines per sink pin, and the size properties reserve one
 * state word, two parameter words and no circular buffers.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;


using SymC = SharcPubLib.Constants;
using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;

using Analog.ComplexN;

using RALDARENCtrls;

namespace SharcPubLib
{
    /// <summary>
    /// An algorithm that mutes a signal with a linear slew.
    /// </summary>
    [Serializable]
    [PinNameAtt(new string[] { "Input" },new string[] { "Output" })]
    [PinsAttribute(1, 1)]
    [TreeToolBoxAtt("Mute.Clickless SW Slew.Linear")]
    [AlgFriendlyName("Mute (Linear Slew)")]
    public class MuteLSlewAlg : BaseSharcAlgorithm, IMute, ISharcDSP, ISharc46xDSP
    {
        #region define
        // Holds the value last read from the first entry of ReceiveData's list. It is written to
        // the DSP state word and also read by CalculateTF, so the display follows a new value only
        // after ReceiveData has run. A newly constructed instance holds 0.
        private double Mute;
        #endregion

        #region Code
        // Each instance of the algorithm uses this array to specify how data is written to the DSP.

        /// <summary>
        /// An instance of the FloatPackage class that contains data for sending to the SHARC.
        /// </summary>
        private FloatPackage[] packarr;


        // Scratch arrays rebuilt for each channel on every CalculateTF pass; afterwards they hold
        // only the last channel's values.
        private ComplexArr data;
        private ComplexArr result;
        private ComplexArr state;


        /// <summary>
        /// The number of 32-bit words the state needs in DSP memory.
        /// </summary>
        public override long SizeState32Mem
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                // One 32-bit state word, matching the single state package that ReceiveData writes
                // at SymC.state32Loc.
                return 1;
            }
        }
        /// <summary>
        /// The number of 48-bit memory words the state needs in memory.
        /// </summary>
        public override long SizeState48Mem
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// The number of 32-bit words the parameter needs in DSP memory.
        /// </summary>
        public override long SizeParamMem
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return 2;
            }
        }

        /// <summary>
        /// The number of 32-bit words the algorithm needs in DM
        /// </summary>
        public override long SizeCirc32Mem
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return 0; // 0 words of 32-bit memory
            }
        }

        /// <summary>
        /// The number of 48-bit words the algorithm needs in DM
        /// </summary>
        public override long SizeCirc48Mem
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return 0; // 0 words of 48-bit memory
            }
        }

        // Declare Constants for ramp speed
        private int RCMuteStepFactor
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                // Exponent for the ramp coefficient in ReceiveData: 10 gives 2^-10 = 1/1024, and
                // each increase by one halves the coefficient.
                return 10;
            }
        }

        /// <summary>
        /// Initializes a new instance of the MuteLSlewAlg class.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public MuteLSlewAlg()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the MuteLSlewAlg class with serialized data.
        /// </summary>
        /// <param name="info">The object that holds the serialized object data.</param>
        /// <param name="context">The contextual information about the source or destination.</param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public MuteLSlewAlg(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Initializes the array of package objects for the specified number of channels.
        /// </summary>
        /// <param name="rep">The number of channels.</param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void InitializePack(int rep)
        {
            // Both packages are recreated on every call, so no value from an earlier call is
            // reused; ReceiveData then sets each package's value, mode, name and address.
            packarr = new FloatPackage[2];
            packarr[0] = new FloatPackage(this, Dsp, Text + SymC.rampParam32, SymC.nowrite, SymC.rampParam32);
            packarr[1] = new FloatPackage(this, Dsp, Text + SymC.stateVar, SymC.nowrite, SymC.stateVar);


        }

        /// <summary>
        /// Receives data from the parameter controls and sends the data to the SHARC.
        /// </summary>
        /// <param name="dataarr">The ArrayList that will hold the data.</param>
        /// <param name="repcount">The number of channels.</param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override void ReceiveData(ArrayList dataarr, int repcount)
        {
            // A disabled block writes nothing and leaves the displayed transfer functions as they
            // were.
            if (Enabled)
            {

                // Any exception skips CalculateTF, restores the previous Mute and is passed on to
                // the caller.
                double previousMute = Mute;
                try
                {
                    InitializePack(repcount);
                    
                    // With RCMuteStepFactor at 10, this is 0.0009765625, which is sent with mode
                    // New to SymC.ramp32Loc.
                    double RampCoeff = Math.Pow(2, -RCMuteStepFactor);
                    packarr[0].DoubleValue = RampCoeff;
                    packarr[0].mode = 1;
                    packarr[0].parameterName = Text + SymC.rampParam32;
                    packarr[0].address = SymC.ramp32Loc;

                    // The first list entry must be a boxed double. Any other type throws
                    // InvalidCastException, which reaches the caller before anything is written.
                    Mute = (double)dataarr[0];

                    packarr[1].DoubleValue = Mute;
                    packarr[1].mode = 1;
                    packarr[1].parameterName = Text + SymC.stateVar;
                    packarr[1].address = SymC.state32Loc;


                    // Write to the DSP.
                    Dsp.Write(packarr);

                    // Calculate the new tf's.
                    CalculateTF();

                }
                catch
                {
                    Mute = previousMute;
                    throw;
                }
            }
        }

        /// <summary>
        /// Calculates the transfer functions for each pin. 
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override void CalculateTF()
        {
            if (Enabled)
            {
                // Pins are read in pairs per channel: Pins[2k] supplies the incoming response and
                // Pins[2k+1] receives the result, so channel 1 uses pins 2 and 3. A channel whose
                // input has no response yet is skipped.
                for (int k = 0; k < RepCount; k++)
                {
                    if (Pins[2 * k].TFarr != null)
                    {
                        //We need to set the initial state to be zero always so things don't clip.
                        data = new ComplexArr(Pins[2 * k].TFarr.WArr);
                        data += Pins[2 * k].TFarr;

                        result = new ComplexArr(data.WArr);
                        // The state array is built on the same frequency grid with 0 as its second
                        // argument. The result array adds it scaled by Mute, and the output
                        // response is data multiplied by result.
                        state = new ComplexArr(data.WArr, 0);
                        result += state * Mute;

                        Pins[2 * k + 1].TFarr = data * result;
                        Pins[2 * k + 1].SendToOpposedPin();
                    }
                }
            }
        }


        /// <summary>
        /// Get the SHARC code (ASM or C++).
        /// 
        /// Note: If using variables for memory allocation, Sigmastar must replace all non-symbolic memory 
        /// allocation values with the appropriate variable, otherwise the user will get an error if memory is insufficient.
        /// </summary>       
        public override ArrayList Code
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                // A disabled block contributes no code, and callers get null rather than an empty
                // list.
                if (Enabled == false)
                    return (null);

                ArrayList codearr = new ArrayList();

                #region set code
                // With one channel, every sink pin gets the full sequence: its label, the
                // SAMFRAME(1) line, the fixed instructions and the symbol-out marker.
                if (RepCount == 1)
                {

                    for (int i = 0; i < PinCount; i++)
                    {
                        if ((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
                        {
                            codearr.Add(Constants.t + (Pins[i] as BasePin).Name + ":");
                            codearr.Add(SymC.C_RALDARENUtils.SAMFRAME(1));
                            codearr.Add(SymC.C_ssadd);
                            codearr.Add(SymC.C_ej);

                            // The register index comes from block, and the stride in the
                            // m[->i12,...] access is RepCount, which is always 1 in this branch.
                            codearr.Add(SymC.C_pm0 + "=i" + blockSize + ";");
                            codearr.Add(SymC.C_m4 + "=r9;");
                            codearr.Add(SymC.C_ssadd + "i" + blockSize + ",m[->i12," + RepCount.ToString() + "];");
                            codearr.Add(SymC.C_symout);
                        }
                    }
                }
                else
                {
                    // With several channels, only the first sink pin gets the preamble, and one
                    // extra symbol-out line closes the list. For example, two sink pins yield
                    // label, SAMFRAME, ssadd, ej, symout, label, symout, symout.
                    bool frst = true;
                    for (int i = 0; i < PinCount; i++)
                    {
                        if ((Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
                        {
                            codearr.Add(Constants.t + (Pins[i] as BasePin).Name + ":");
                            if (frst)
                            {
                                codearr.Add(SymC.C_RALDARENUtils.SAMFRAME(1));
                                codearr.Add(SymC.C_ssadd);
                                codearr.Add(SymC.C_ej);
                                codearr.Add(SymC.C_symout);
                                frst = false;
                            }
                            else
                            {
                                codearr.Add(SymC.C_symout);
                            }
                        }
                    }

                    codearr.Add(SymC.C_symout);
                    
                }
                #endregion
                return codearr;
            }
        }
        #endregion
    }
}
