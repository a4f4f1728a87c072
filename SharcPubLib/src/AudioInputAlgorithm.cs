/*
 * Emits input buffer code for a source block that takes audio from the DSP's input channels, and
 * manages which of those channels are in use. Its pin count comes from GetMaxNumberOfDspInputs,
 * which both the repeater attribute and the Code getter read. During a build, ReserveResources
 * claims a free DSP input slot and ReturnResources later clears the slots. The Code getter emits
 * one buffer allocation for each checked input control. All memory-size properties report zero, so
 * the block asks for no state, parameter or circular memory.
 */
using System;
using System.Collections;
using System.Linq;
using Analog.BaseLib.Pin;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Cell;
using RALDARENCtrls;
using System.Windows.Forms;
using Northwoods.Go;
using System.Runtime.Serialization;

using Analog.BaseLib;


using System.Runtime.CompilerServices;
using WeldeLin;

namespace SharcPubLib
{
    [Serializable()]
    [PinsAttribute(0, 1)]
    [PinNameAtt(new string[] { }, new string[] { "Input" })]
    [AlgFriendlyName("Audio Input Algorithm")]
    [TreeToolBoxAtt("Input")]
    public class AudioInputAlgorithm : BaseSharcAlgorithm, IInSh, ISharcDSP, ISharc46xDSP, Analog.BaseLib.Algorithm.IInput
    {
        public override long SizeState32Mem { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get{return 0;}
        }
        public override long SizeState48Mem {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 0; } 
        }
        public override long SizeParamMem {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return 0; } 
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
        public AudioInputAlgorithm() { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AudioInputAlgorithm(SerializationInfo info, StreamingContext context) : base(info, context) { }
        #region ISharc46xDSP Members
        // Every channel number is reported as available, because the argument is never compared
        // with the DSP's channel count.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsInputAvailable(int input)
        {
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual int GetMaxNumberOfDspInputs()
        {
            // With a DSP attached, the IC's MaxInputChannels is the limit; otherwise the current
            // RepCount is returned, so a block with no DSP keeps its present pin count.
            if( Dsp!= null )
            {
                return ((Dsp as IDSPSharcIC).MaxInputChannels);
            }
            return (int)RepCount;

        }
        // The DSP's MaxInputChannels only ever grows: with a maximum of 8, channel 12 raises it to
        // 12 and channel 4 leaves it at 8. Dsp must be an IDSPSharcIC, because the cast result is
        // dereferenced.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void UpdateLastActiveChannel(int channel)
        {
            (Dsp as IDSPSharcIC).LastActiveInputChannel = channel;
            (Dsp as IDSPSharcIC).MaxInputChannels = Math.Max((Dsp as IDSPSharcIC).MaxInputChannels, channel);
        }
        #endregion ISharc46xDSP Members

        #region IBaseAlgorithm Members

        /// <summary>
        /// The amount of input (or output) pins associated with an algorithm and that can be graphically added or removed from an algorithm modeing block.
        /// </summary>
        public override RepeaterAttribute RepAttr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The same DSP-derived value fills both of the first two limits, and it is
                // recomputed on every read, so a change in the DSP's channel count shows on the
                // next access.
                int maxRepeats = GetMaxNumberOfDspInputs();
                return new RepeaterAttribute(maxRepeats,
                                             maxRepeats,
                                             RepeaterAttribute.RepeaterControl.Relaxed,
                                             RepeaterAttribute.RepeaterCode.Power2 | RepeaterAttribute.RepeaterCode.Linear,
                                             RepeaterAttribute.PinGrowth.Left,
                                             RepeaterAttribute.PinGrowth.Right);
            }
        }

        /// <summary>
        /// Configures the input pins after being the amount of pins on an algorithm changes.
        /// </summary>
        /// <param name="dataarr">As input data comes in from the ADAR/ADDSP system, this parameter, holds input source/location data relative to this algroithm.</param>
        /// <param name="repcount">The amount of top level inputs to an algorithm(ex: not Text, PCs, or devices).</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReceiveData(System.Collections.ArrayList dataarr, int repcount)
        {
            int maxRepeats = GetMaxNumberOfDspInputs();
        }
        
        /// <summary>Reserves dsp resources for this algorithm during build and emulation.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool ReserveResources(int i)
        {
            // For i equal to 0, an input 0 that is already taken fails the call at once, even if
            // later inputs are free; for any other i the scan below always runs.
            if (i == 0 && (Dsp as IDSPSharcIC).Inputs()[0].used) // the first input needs to be free.
                return false;

            // The lowest free input is claimed whatever i is, and the pin at that same index is
            // deactivated, so Pins needs at least as many entries as the DSP has inputs. With
            // inputs 0 and 1 used, input 2 is claimed; if all inputs are used, the result is
            // false.
            for (int j = 0; j < (Dsp as IDSPSharcIC).Inputs().Length; j++)
            {
                if ((Dsp as IDSPSharcIC).Inputs()[j].used)
                {
                    continue;
                }
                (Dsp as IDSPSharcIC).Inputs()[j].used = true;
                (Pins[j] as BasePin).Active = false;
                return true;
            }
            return false;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReturnResources()
        {
            // Clears the used flag of every DSP input, walking from last to first, so afterwards
            // ReserveResources finds every slot free.
            for (int i = (Dsp as IDSPSharcIC).Inputs().Length; i > 0; i--)
            {
                if ((Dsp as IDSPSharcIC).Inputs()[i - 1].used)
                {
                    (Dsp as IDSPSharcIC).Inputs()[i - 1].used = false;
                }
            }
        }
        #endregion IBaseAlgorithm Members

        /// <summary>
        /// Assigns the actual code generation.
        /// </summary>
        /// <remarks>This method performs the actual text replacement for code generation.</remarks>
        public override ArrayList Code
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                ArrayList arr = new ArrayList();
                int maxRepeat = GetMaxNumberOfDspInputs();
                bool at_least_one_valid = false;
                // Only checked controls produce code, so algcontrols must hold an InputCtrl at
                // every index below RepCount. With RepCount 3, maxRepeat 2 and controls 0 and 2
                // checked, input 0 gets a buffer, input 1 gets nothing and input 2 gets the
                // constant line.
                for (int i = 0; i < RepCount; i++)
                {
                    if (!(algcontrols[i] as WeldeLin.InputCtrl).Checked) // this input control was not selected as active
                        continue;

                    if (i < maxRepeat)
                    {
                        // The DSP's code generator version picks the syntax. Above the threshold,
                        // each input reserves space, allocates a BLOCK_SIZE array named with its
                        // index, records its start in PostFix and advances PR_MIN_IN by one block.
                        // Otherwise a single InputHead call is emitted.
                        if ((Dsp as BaseSharcIC)._CodeGenVer > 0x20000000u)
                        {
                            arr.Add("PR_MIN_IN = RESERVE(1, DM, PP);");
                            string sNewArraySize = "ALLOCATE_BEGIN(1, DM, PP)\n   audioIN" + i.ToString() + "[BLOCK_SIZE];\n ALLOCATE_END()";
                            arr.Add(sNewArraySize);
                            arr.Add("PostFix = PR_MIN_IN;");
                            arr.Add("PR_MIN_IN = PR_MIN_IN + BLOCK_SIZE;");
                            arr.Add("/* audioIN */");
                        }
                        else
                        {
                            arr.Add("PR_MIN_I" + i.ToString() + " = InputHead(autoBLOCK_SIZE, 2);");
                            arr.Add("PostFix = PR_MIN_I" + i.ToString() + ";");
                        }
                    }
                    else
                    {
                        arr.Add("audioIN[BLOCK_SIZE]= 0;");	// Bad configuration, constant input with no allocated memory.
                    }


                    // PostFix is reset after every checked input, so the next input's code starts
                    // from zero.
                    arr.Add("PostFix = 0;");
                    at_least_one_valid = true;
                }
                // When no control is checked, this single bit-clear line is the whole output.
                if (!at_least_one_valid)
                    arr.Add("   BR_PD = BCLR NC_PD BY 15;"); 
                return arr;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetInitialSamplingRate(int samplingrate)
        {
            FS = samplingrate;
        }
    }
}
