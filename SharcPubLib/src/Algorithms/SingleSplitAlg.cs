/*
 * Fans one input out to every other pin with a single gain. ReceiveData stores the gain, always
 * writes it to the processor and then calls CalculateTF. CalculateTF multiplies the input's
 * frequency response by that gain and pushes the same result to each output, and from there to the
 * blocks connected to it. Code emits the input setup lines and one blank line per output pin.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Runtime.Serialization;

using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.ComplexN;
using Analog.BaseLib.IC;

using SharcPubLib;
using RALDARENCtrls;


namespace SharcPubLib
{
    /// <summary>
    /// A simple splitter
    /// </summary>
    [Serializable(), PinNameAtt(new string[]{"Input"}, new string[]{"Output","Output"}), AlgFriendlyName("Single Splitter"), PinsAttribute(1, 1), TreeToolBoxAtt("Splitters.Single Control.No Slew (Standard)")]
    public class SingleSplitAlg : BaseSharcAlgorithm, ISingleCtrlSplitter, ISharcDSP, ISharc46xDSP
    {
        // Only one parameter word is reserved; all state and circular sizes are zero.
        public override long SizeState32Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 0L; }
        }

        public override long SizeState48Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 0L; }
        }

        public override long SizeParamMem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 1L; }
        }

        public override long SizeCirc32Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 0L; }
        }

        public override long SizeCirc48Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 0L; }
        }

        // This gain is shared by all outputs and starts at 1.0. It is protected, so derived
        // splitters can read and change it.
        protected double scale;
        private FloatPackage pack;
        private ComplexArr data;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public SingleSplitAlg()
        {
            this.scale = 1.0;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public SingleSplitAlg(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The gain is not read back from info, so a deserialized splitter runs at 1.0 until
            // ReceiveData is called.
            this.scale = 1.0;
            
        }

        // There is nothing to reserve or release, and ReserveResources always returns true.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool ReserveResources(int b)
        { return true; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ReturnResources()
        { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ReceiveData(ArrayList dataarr, int repcount)
        {
            try
            {
                // An empty dataarr or a non-double first item throws before scale changes, and the
                // exception is passed on to the caller. A failure in Dsp.Write is passed on too,
                // after the response has been recalculated for the current scale.
                scale = (double)dataarr[0];
                pack = new FloatPackage(this, this.Dsp, this.Text + "Scale", -1, "Scale");
                pack.DoubleValue = scale;
                pack.mode = (byte)1;
                pack.address = (uint)(0);
                // Unlike the mixer, every call writes to the processor whatever the repcount.
                Dsp.Write(pack);
                this.CalculateTF();
            }
            catch 
            {
                this.CalculateTF();
                throw;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void CalculateTF()
        {
            // Pins[0] is the input. If it has no response, the outputs keep whatever they last
            // received.
            if (((BasePin)Pins[0]).TFarr != null)
            {
                // Each output gets scale * data and is forwarded at once. With scale 0.5, every
                // output carries the input response halved.
                data = ((BasePin)Pins[0]).TFarr;
                //spin through each pin except the input
                for (int i = 1; i < PinCount; i++)
                {
                    ((BasePin)Pins[i]).TFarr = scale * data;
                    ((BasePin)Pins[i]).SendToOpposedPin();
                }
            }
        }

        #region Code
        public override ArrayList Code
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                ArrayList l;
                int i;
                l = new ArrayList();                             //Create a new array

                // Pins are scanned in order, so the emitted lines follow pin order. One input and
                // two outputs give three setup lines followed by two empty lines.
                for (i = 0; i < PinCount; i++)
                {
                    if ((this.Pins[i] as BasePin).Direction == BasePin.PinDirection.Input)
                    {
                        // The input pin's name is used without the underscore prefix that the
                        // mixer adds.
                        l.Add(" .extern " + (this.Pins[i] as BasePin).Name + ";");
                        l.Add(" I2 = dm_buffer;");
                        l.Add(" CNTR=M_Repcount;");
                    }
                    if ((this.Pins[i] as BasePin).Direction == BasePin.PinDirection.Output)
                    {
                        l.Add("");
                    }
                }
                return l;
            }
        }
        #endregion
    }
}
