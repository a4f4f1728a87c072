/*
 * Provides two delay blocks for the design tool. DelayAlg delays each input channel by a fixed
 * sample count: ReceiveData writes that count to parameter address 0, then recalculates the
 * channel transfer functions and pushes them on to the connected pins. VoltCtrlDelayAlg takes a
 * second input as the delay tap and writes nothing when data is received. Both read their maximum
 * delay from a combo box on the cell's first control and use it to size circular memory and the
 * generated buffers. Both also record it in ReserveResources so that GetAvailableResources can
 * report what remains.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Windows.Forms;
using RALDARENCtrls;
using SharcPubLib;
using Analog.BaseLib;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using Analog.BaseLib.Algorithm;
using Analog.ComplexN;

#pragma warning disable 1591

// <summary>
// Generates a Sharc Variable Delay Algorithim
// </summary>
namespace SharcPubLib
{
    [PinsAttribute(1, 1)]
    [PinNameAtt(new string[] { "Input Signal" }, new string[] { "Delayed Signal" })]
    [TreeToolBoxAtt("DSP Functions.Delay")]
    [AlgFriendlyName("Sample Delay")]
    [Serializable()]

    public class DelayAlg : BaseSharcAlgorithm, IMultipleCtrlDelayAlg, ISharcDSP, ISharc46xDSP
    {      
		// Delay in samples from the last ReceiveData call; CalculateTF builds the output response
		// from it.
		protected int delay;
        // Maximum delay recorded by the latest ReserveResources call and read by
        // GetAvailableResources.
        int _currentDelay;
        protected FixInt32Package pack;
        // Scratch arrays that CalculateTF reuses for each channel in turn.
        private ComplexArr data, result, state;

        // Reads the selected item of the combo box on the cell's first control. It must be a boxed
        // int, and with no selection the unboxing of null throws.
        protected int MaxDelay
        {
            get
            {
				WeldeLin.Delay delay = (WeldeLin.Delay)Cell.controlarr[0];
				return (int)delay.ComboB.SelectedItem;
            }
        }

        public override long SizeState32Mem
        {
            get
            {
                return 0;
            }
        }

        public override long SizeState48Mem
        {
            get
            {
                return 0;
            }
        }

        public override long SizeParamMem
        {
            get
            {
                return 1;
            }
        }

        public override long SizeCirc32Mem
        {
            get
            {
                // One buffer of MaxDelay+1 entries per repeated channel. For example, two channels
                // with a maximum of 10 need 22.
                return (RepCount * (MaxDelay + 1));
            }
        }

        public override long SizeCirc48Mem
        {
            get
            {
                return 0;
            }
        }

        public DelayAlg()
            : base()
        {
            // Both constructors start at a one-sample delay, and deserialization resets it too,
            // until ReceiveData and ReserveResources set the real values.
            delay = 1;
            _currentDelay = 1;
        }

        public DelayAlg(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            delay = 1;
            _currentDelay = 1;
        }

        public override void ReceiveData(ArrayList rarr, int repcount)
        {
            try
            {
				// The unboxing cast requires rarr[0] to be an int. A failure here, in the write or
				// in CalculateTF is replaced by an ArgumentOutOfRangeException with the message
				// Delay Value Error.
				delay = (int)rarr[0];
                pack = new FixInt32Package(this, Dsp, base.Text, 32,0,-1, "intS");
				pack.DoubleValue = (double)delay;
                pack.mode = 1;
                pack.address = 0;
                // The package is written only for repetition 0, while the transfer functions are
                // recalculated on every call.
                if(repcount == 0)
                    Dsp.Write(pack);
                CalculateTF();
            }
            catch
            {
                throw new System.ArgumentOutOfRangeException("","Delay Value Error");
            }
        }

        // For each repetition i, the input is Pins[2*i] and its output is Pins[2*i+1]. A channel
        // whose input has no transfer function yet is skipped.
        public override void CalculateTF()
        {
			int i;
            //find the Z domain transfer function of the input pin and convert it
            //to an array of complex numbers that will be transferred to the 
            //output pin
            for(i = 0; i < RepCount; i++){
		        if(((BasePin)Pins[2*i]).TFarr != null){
		            data = new ComplexArr(((BasePin)Pins[2*i]).TFarr.WArr);
		            data += ((BasePin)Pins[2*i]).TFarr;

		            result = new ComplexArr(data.WArr);
		            // The output function is the input's function multiplied by the sum of an
		            // array over the same frequencies and one built with -delay. It is then sent
		            // to the pin at the other end of the connection.
		            state = new ComplexArr(data.WArr, -delay);

		            result += state;
		            ((BasePin)Pins[2 * i + 1]).TFarr = data*result;
		            ((BasePin)Pins[2 * i + 1]).SendToOpposedPin();
		        }
			}
        }

        public override ArrayList Code
        {
            get
            {
                //Pseudo Code representation
                //This is a multi cell pin algorithim. Each cell contains the memory of the 
                //previous delays, thus a DM memory buffer with rows/nodes of size Max_Delay+1
                //which is 2 delays plus the most recent sample
                //
                //.VAR/RAM             LatitudeDelay[Max_Delay + 1];
                //.VAR/RAM             Max_Delay;
                //.VAR/RAM             VolumeDelay[Max_Delay + 1];
                //
                //for(int i = 0; i < 2; i++)
                //    LatitudeDelay = LatitudeIn;
                //    VolumeDelay = VolumeIn;

                ArrayList codearr;
                if (IsCustomized)
                    codearr = Codes;
                else
                {
                    codearr = new ArrayList();
                    //First we declare a buffer for every pin, this will hold the previous input data
                    //from this pin
                    bool first = true;
                    // Each input pin gets a buffer of MaxDelay+1 entries named after the pin, and
                    // the block's <Text>_MaxDelay variable is declared once, with the first input pin. For
                    // example, pin AudioIn with a maximum of 10 gives AudioInDelay[11].
                    for (int i = 0; i < PinCount; i++)
                    {
                        //only generate code for the input piun
                        if (((BasePin)Pins[i]).Direction == BasePin.PinDirection.Input)
                        {
                            codearr.Add(".VAR/RAM             " + ((BasePin)Pins[i]).Name + "Delay[" + (MaxDelay + 1) + "];"); // Add Prev Latitude Input buffer
                            if (first)
                            {
                                codearr.Add(".VAR/RAM             " + Text + "_MaxDelay = " + (MaxDelay + 1) + ";");
                                first = false;
                            }
                        }
                    }
                    //now we point the i registers to the buffers that will be loaded with new data each cycle
                    codearr.Add("          	M11 = ^" + ((BasePin)Pins[0]).Name + "Delay - 1;");
                    // M11, M10 and I1, M8 take the first input's buffer and pin, I8 and I7 the
                    // last input's buffer (pins go input, output per repetition, as in
                    // CalculateTF), so they name what is declared above.
                    codearr.Add("			M10 = ^" + ((BasePin)Pins[0]).Name + "Delay;");
                    codearr.Add("			I8 = ^" + ((BasePin)Pins[PinCount - 2]).Name + "Delay - 1;");
                    codearr.Add("			I7 = ^" + ((BasePin)Pins[PinCount - 2]).Name + "Delay;");
                    codearr.Add("			I1 = ^" + ((BasePin)Pins[0]).Name + " + 1;");
                    codearr.Add("			M8 = ^" + ((BasePin)Pins[0]).Name + ";");
                }
                return codearr;
            }
        }

        #region IMultipleCtrlDelayAlg Members
        // Returns 1500 minus the last reserved maximum delay, or 1499 before any reservation. For
        // example, a reserved maximum of 100 leaves 1400.
        public int GetAvailableResources()
        {
            return 1500 - _currentDelay;
        }

        // Always succeeds; it only records the current MaxDelay for GetAvailableResources.
        public override bool ReserveResources(int i)
        {
            _currentDelay = MaxDelay;
            return true;
        }
    #endregion

        #region DelayBlkAlg Members

        public override void ReturnResources()
        {
            
        }
        #endregion
        #region IMultipleCtrlDelayAlg Members
        public void ReturnResources(int i)
        {
        }
        #endregion
    }
    
#region VoltCtrlDelayAlg
    [AlgFriendlyName("Delay - Voltage Controlled")]
    [PinNameAtt(new string[] { "Input Signal", "Delay Tap" }, new string[] { "Delayed Signal" })]
    [PinsAttribute(2, 1)]
    [TreeToolBoxAtt("DSP Functions.Delay")]
    [Serializable()]
    public class VoltCtrlDelayAlg : BaseSharcAlgorithm, IVoltageControlledDelayAlg, ISharcDSP, ISharc46xDSP
    {
        // Maximum delay recorded by ReserveResources and read by GetAvailableResources.
        int _currentDelay;
        
        protected int MaxDelay
        {
            get
            {
                // Same rule as DelayAlg: the selected item must be a boxed int, here read from a
                // VoltageDelay control.
                return (int)((WeldeLin.VoltageDelay)Cell.controlarr[0]).ComboB.SelectedItem;
            }
        }        

        public override long SizeState32Mem
        {
            get
            {
                return 0;
            }
        }

        public override long SizeState48Mem
        {
            get
            {
                return 0;
            }
        }

        public override long SizeParamMem
        {
            get
            {
                // No parameter memory is reported, since ReceiveData writes nothing for this
                // block.
                return 0;
            }
        }

        public override long SizeCirc32Mem
        {
            get
            {
                // Unlike DelayAlg, this is one buffer of MaxDelay+1 regardless of RepCount. For
                // example, a maximum of 10 gives 11.
                return (MaxDelay + 1);
            }
        }

        public override long SizeCirc48Mem
        {
            get
            {
                return 0;
            }
        }

        public VoltCtrlDelayAlg()
            : base()
        {
            _currentDelay = 1;
        }

        public VoltCtrlDelayAlg(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            _currentDelay = 1;
        }
   
        public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
        {
			// Only a pin created while PinCount equals RepCount*2+1 is forced to FLOAT, for
			// example when PinCount reads 3 with RepCount 1. All other pins keep the requested
			// type.
			if (PinCount == (RepCount * 2 + 1))
			{
				data = BasePin.PinData.FLOAT;
			}
            return base.MakePin(dir, signal, data);
        }

        public override long InputPinCount
        {
            get
            {
                // With no repetitions the base count is used; otherwise exactly one input is
                // reported.
                if (RepCount == 0)
                    return base.InputPinCount;
                else
                    return 1;//we hardcode the sync pin here
            }
        }

        public override void ReceiveData(ArrayList rarr, int repcount)
        {
        }

        public override ArrayList Code
        {
            get
            {
                //Pseudo Code representation
                //This is a multi cell pin algorithim. Each cell contains the memory of the 
                //previous delays, thus a DM memory buffer with rows/nodes of size Max_Delay+1
                //which is 2 delays plus the most recent sample
                //
                //.VAR/RAM             LatitudeDelay[Max_Delay + 1];
                //.VAR/RAM             Max_Delay;
                //.VAR/RAM             VolumeDelay[Max_Delay + 1];
                //
                //for(int i = 0; i < 2; i++)
                //    LatitudeDelay = LatitudeIn;
                //    VolumeDelay = VolumeIn;

                ArrayList codearr;                
                if (IsCustomized)
                    codearr = Codes;
                else
                {
					codearr = new ArrayList();
					
                    // INT input pins get a delay buffer, a two-entry Delayed array and an index
                    // variable. FLOAT input pins get a delay buffer and a Delayed array of two
                    // entries when RepCount is 1, four otherwise. A maximum of 10 gives Delay[11]
                    // for either type.
                    for (int i = 0; i < PinCount; i++)
                    {
                        if (((BasePin)Pins[i]).Direction == BasePin.PinDirection.Input && ((BasePin)Pins[i]).Data == BasePin.PinData.INT)
                        {
							codearr.Add(".VAR/RAM             " + ((BasePin)Pins[i]).Name + "Delay[" + (MaxDelay + 1) + "];");
                            codearr.Add(".VAR/RAM             " + ((BasePin)Pins[i]).Name + "Delayed[2];"); //some of these will not be used, but for address consistency these must be pre-instantiated
                            codearr.Add(".VAR/RAM             " + ((BasePin)Pins[i]).Name + "Idx;");
                        }
                        if (((BasePin)Pins[i]).Direction == BasePin.PinDirection.Input && ((BasePin)Pins[i]).Data == BasePin.PinData.FLOAT)
                        {
                            codearr.Add(".VAR/RAM             " + ((BasePin)Pins[i]).Name + "Delay[" + (MaxDelay + 1) + "];");
                            if (RepCount == 1)
                                codearr.Add(".VAR/RAM             " + ((BasePin)Pins[i]).Name + "Delayed[2];"); //some of these will not be used, but for address
                            // consistency these must be pre-instantiated
                            else
                                codearr.Add(".VAR/RAM             " + ((BasePin)Pins[i]).Name + "Delayed[4];");
                        }
                    }
                    codearr.Add("			I1 = ^" + ((BasePin)Pins[0]).Name + " + 1;"); //+1 because of post hold
                    codearr.Add("          	M11 = ^" + ((BasePin)Pins[0]).Name + "Delay - 1;");
                    codearr.Add("			M8 = ^" + ((BasePin)Pins[0]).Name + ";");
                    // The block's <Text>_MaxDelay variable is declared only with more than one repetition, and
                    // only after the register lines.
                    if (RepCount > 1)
						codearr.Add(".VAR/RAM             " + Text + "_MaxDelay = " + (MaxDelay + 1) + ";");
                }
                return codearr;
            }
        }

        #region IMultipleCtrlDelayAlg Members
        public int GetAvailableResources()
        {
            return 1500 - _currentDelay;
        }

        // Always succeeds and only stores MaxDelay, which GetAvailableResources subtracts from
        // 1500 as in DelayAlg.
        public override bool ReserveResources(int i)
        {
            _currentDelay = MaxDelay;
            return true;
        }

        #endregion
        #region IInputFreqDependant Members
        // Returns the sampling rate held in the inherited FS.
        public double GetFS()
        {
            return FS;
        }
        #endregion

        #region DelayBlkAlg Members

        public override void ReturnResources()
        {
        }
        #endregion
        #region IMultipleCtrlDelayAlg Members
        public void ReturnResources(int i)
        {
        }
        #endregion
    }
	#endregion
}
#pragma warning restore 1591
