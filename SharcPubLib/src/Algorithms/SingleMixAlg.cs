/*
 * Mixes the input responses with one user gain, scale, which is written to the single DSP
 * coefficient word and folded into the response calculation. ReceiveData stores the new gain,
 * writes it on the first repetition only, then recomputes the response; CalculateTF sends that
 * response from pin 0 to the connected pin. Code emits per-input expression lines, and the gain
 * never appears in that text, so it reaches the DSP only through the coefficient write. Both
 * constructors reset scale to 1.0 after InitBlock, so a deserialized instance holds unity gain
 * until ReceiveData runs.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Analog.BaseLib;
using Analog.BaseLib.Pin;
using Analog.ComplexN;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using RALDARENCtrls;



namespace SharcPubLib
{
    //<summary>
	// Implementation for Single mixer algorithm
    //</summary>
	[Serializable]
	[PinNameAtt(new string[]{"Input","Input"},new string[]{"Output"})]
    [PinsAttribute(1,1)]
	[AlgFriendlyName("Single Mixer")]
	[TreeToolBoxAtt("Mixers.Single Control.No Slew (Standard)")]
	public class SingleMixAlg:BaseSharcAlgorithm, INEWSingleCntrlMixerAlg, ISharcDSP, ISharc46xDSP
	{
		#region private variables

        // User gain from the last ReceiveData call; it weights the state term in CalculateTF.
        double scale;

        // Package of the last gain write, replaced on every ReceiveData call.
        FloatPackage pack;
        ComplexArr data;
        ComplexArr result;
        ComplexArr state;
        ComplexArr temp;
		#endregion

		#region constructor
        [MethodImpl(MethodImplOptions.NoInlining)]public SingleMixAlg()
		{InitBlock(); scale = 1.0;}
        
        /// <summary>
        /// Implementation for Single mixer algorithm
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]public  SingleMixAlg(SerializationInfo info,StreamingContext context):base(info,context)
        {InitBlock(); scale = 1.0;}

        #endregion

        #region constantvariables

        /// <summary>
        /// Size (in 32 bits) of the state variables used by this algorithm
        /// </summary>
        public override long SizeState32Mem { [MethodImpl(MethodImplOptions.NoInlining)]get { return 0; } }

        /// <summary>
        /// Size (in 48 bits) of the state variables used by this algorithm
        /// </summary>
        public override long SizeState48Mem { [MethodImpl(MethodImplOptions.NoInlining)]get { return 0; } }

        /// <summary>
        /// Size (in 48 bits) of the coefficient variables used by this algorithm
        /// </summary>
        public override long SizeParamMem { [MethodImpl(MethodImplOptions.NoInlining)]get { return 1; } }

        /// <summary>
        /// Size (in 32 bits) of Circ buffer variables used by this algorithm
        /// </summary>
        public override long SizeCirc32Mem { [MethodImpl(MethodImplOptions.NoInlining)]get { return 0; } }

        /// <summary>
        /// Size (in 48 bits) of Circ buffer variables used by this algorithm
        /// </summary>
        public override long SizeCirc48Mem { [MethodImpl(MethodImplOptions.NoInlining)]get { return 0; } }
        #endregion

        #region methods

        /// <summary>
        /// Nothing to be done for this function, but mandatory to define. All the local intializations which are to be
        /// done are defined here in this function.
        /// --This is the place where you reserve the memory for phasing. This function provides you the memory if it is available
        /// else you allocat temporary memory. The memory is accessed through corresponding property
        /// Return value is used just for error checking, if you cannot reserver memory then you should return false value.
        /// </summary>
        /// <param name="arr">temp array</param>
        /// <returns>boolean true/false</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public override bool ReserveResources(int arr)
		{
			return(true);
		}

        /// <summary>
        /// Function where the reserved resources are returned
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReturnResources()
		{
		}


        /// <summary>
        /// To Recieve the data from the GUI for channels. in
        /// this perticular example its called repeatedly for every input changed by the user.
        /// Here we are getting the digital value of input to set the memory location to value
        /// entered by user. 
        /// </summary>
        /// <param name="dataarr"> dataarr which contains the values entered by the user
        /// for initialization of the memory locations</param>
        /// <param name="repcount"> repcount </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReceiveData(ArrayList dataarr, int repcount)
		{
			// Any exception, such as from an empty list or a value that is not a double, is
			// passed on to the caller.
			try
			{

				// Unboxing: dataarr[0] must be a boxed double. If this fails, scale keeps its old
				// value; a failure later in the block leaves the new scale set but skips
				// CalculateTF.
				scale = (double)dataarr[0];
				// The gain goes to coefficient word 0, the only one SizeParamMem provides.
				pack=new FloatPackage(this,Dsp,Text+"_scale",-1,"_scale");
				pack.DoubleValue = scale;
				pack.mode=1;
				pack.address=0;
				// Only repcount 0 writes to the DSP; other repetitions just update scale and the
				// response.
				if(repcount==0) Dsp.Write(pack); 
                // Runs on every call, so the response follows the new gain even when no write
                // happened.
                CalculateTF();
            }
            catch
            {
                throw;
            }
		}

        /// <summary> Calculate the transfer function
        /// END PROCESSING.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CalculateTF()
        {
            // Like SigMergerAlg, this recomputes only when ManageExceptionThrow returns false.
            if(!LogMessageController.ManageExceptionThrow())
            {

                result = null;
                // Inputs are at Pins[1] to Pins[RepCount]; pin 0 is the output that receives
                // result.
                for (int i = 0; i < RepCount; i++)
                {
                    if (((BasePin)Pins[i + 1]).TFarr != null)
                    {
                        data = new ComplexArr(((BasePin)Pins[i + 1]).TFarr.WArr);
                        data += ((BasePin)Pins[i + 1]).TFarr;
                        // result takes the frequency points of the first connected input, and
                        // every later input accumulates onto it.
                        if (result == null) { result = new ComplexArr(data.WArr); }
                        temp = new ComplexArr(data.WArr);
                        state = new ComplexArr(data.WArr, 0);
                        // Same as the merger except that state is first multiplied by scale: scale
                        // 1.0 gives the merger's expression, and scale 0.5 halves the state term.
                        result += (temp + state * scale) * data;
                    }
                }
                // If no input has a response, the output pin and the pin opposite it are left
                // unchanged.
                if (result != null)
                {
                    ((BasePin)Pins[0]).TFarr = result;
                    ((BasePin)Pins[0]).SendToOpposedPin();
                }
            }
        }
        #endregion

        #region property
		/// <summary>
		/// Property for Code to return internal variables. It is used for Block processing.
		/// </summary>
		public override ArrayList Code
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
                ArrayList str;
                // Returns null rather than an empty list while ManageExceptionThrow returns true.
                if(LogMessageController.ManageExceptionThrow())return null;
                str=new ArrayList();
				bool first=true;
				// With two inputs, the first input pin is named as fxout and later ones as fxin;
				// otherwise the roles are swapped and the first input is also followed by an empty
				// line. Each later input is followed by an empty line, and both branches close
				// with an empty line and "));".
				if(RepCount==2) 
				{
					for (int i = 0; i < PinCount; i++)
					{
						// Output pins are skipped, so the lines follow input pin order.
						if((Pins[i] as BasePin).Direction==BasePin.PinDirection.Input)
						{
							if(first)
							{
								str.Add("fxout["+(Pins[i] as BasePin).Name+"][i]");
								first=false;
							}
							else
							{
								str.Add("fxin["+(Pins[i] as BasePin).Name+"][i]");
								str.Add("");
							}
						}
					}
					str.Add("");
					str.Add("));");
				}
				else
				{
					for (int i = 0; i < PinCount; i++)
					{
						if((Pins[i] as BasePin).Direction==BasePin.PinDirection.Input)
						{
							if(first)
							{
								str.Add("fxin["+(Pins[i] as BasePin).Name+"][i]");
								str.Add("");
								first=false;
							}
							else
							{
								str.Add("fxout["+(Pins[i] as BasePin).Name+"][i]");
								str.Add("");
							}
						}
					}
					str.Add("");
					str.Add("));");
				}

				return str;
			}
		}

		#endregion
	}
}
