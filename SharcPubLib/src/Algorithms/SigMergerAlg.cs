/*
 * Combines the frequency responses of the input pins into one response for the output pin, and
 * emits script text that sums the inputs in the block loop. It has no coefficients: SizeParamMem
 * is zero and ReceiveData does nothing, so nothing is ever written to the DSP. CalculateTF walks
 * the inputs at pins 1 to RepCount, accumulates their weighted responses into result, and pushes
 * that to pin 0 and on to the connected pin. Code walks all pins, keeps only input pins and emits
 * one expression line per input, plus a two-input cross term when RepCount is 2.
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
	// Implementation for MergerAlg filter module
    //</summary>
	[Serializable]
	[PinNameAtt(new string[]{"Input","Input"},new string[]{"Output"})]
	[TreeToolBoxAtt("Mixers.Single Control.No Slew (Standard)")]
    [PinsAttribute(1,1)]
    [AlgFriendlyName("Merger")]
	public class SigMergerAlg:BaseSharcAlgorithm, ISingleCntrlMixerAlg, ISharcDSP, ISharc46xDSP
	{
		#region private variables
        // Scratch arrays rebuilt for every input in CalculateTF; only result outlives a call, as
        // the array handed to the output pin.
        ComplexArr data;
		ComplexArr result;
        ComplexArr state;
        ComplexArr temp;
		#endregion

		#region constructor
        [MethodImpl(MethodImplOptions.NoInlining)]public SigMergerAlg()
		{InitBlock();}
        
        /// <summary>
        /// Implementation for MergerAlg filter algorithm
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]public  SigMergerAlg(SerializationInfo info,StreamingContext context):base(info,context)
        {InitBlock();}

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
        public override long SizeParamMem { [MethodImpl(MethodImplOptions.NoInlining)]get { return 0; } }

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
		public override bool  ReserveResources(int arr)
		{
			// No memory is reserved, so this always reports success.
			return(true);
		}

        /// <summary>
        /// Function where the reserved resources are returned
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public override void ReturnResources()
        {
        }


        /// <summary>
        /// To Recieve the data from the GUI for channels.
        /// </summary>
        /// <param name="dataarr"> dataarr which contains the values entered by the user
        /// for initialization of the memory locations</param>
        /// <param name="repcount"> repcount </param>
        [MethodImpl(MethodImplOptions.NoInlining)] public override void ReceiveData(ArrayList dataarr, int repcount)
        {

        }

        /// <summary> Calculate the transfer function
        /// END PROCESSING.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public override void CalculateTF()
        {
            // The response is recomputed only when ManageExceptionThrow returns false.
            if(!LogMessageController.ManageExceptionThrow()) 
            {           
                // Cleared so that the first connected input decides the frequency points that
                // result is built on.
                result = null;
                // Pin 0 is the output, so input k sits at Pins[k+1]; RepCount 2, for example,
                // reads pins 1 and 2.
                for (int i = 0; i < RepCount; i++)
                {
                    // Inputs with no response are skipped and add nothing to the total.
                    if (((BasePin)Pins[i + 1]).TFarr != null)
                    {
                        // data starts as a new array on this input's frequency points, and the
                        // input response is then added to it.
                        data = new ComplexArr(((BasePin)Pins[i + 1]).TFarr.WArr);
                        data += ((BasePin)Pins[i + 1]).TFarr;
                        if (result == null) { result = new ComplexArr(data.WArr); }
                        temp = new ComplexArr(data.WArr);
                        state = new ComplexArr(data.WArr, 0);
                        // Each connected input adds its response times (temp + state) into the
                        // running total.
                        result += (temp + state) * data;
                    }
                }
                // With no connected inputs, the output pin keeps its previous response and nothing
                // is sent on.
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
                if (LogMessageController.ManageExceptionThrow()) return null;
                str=new ArrayList();
				bool first=true;
				// Two-input case: the first input pin is named as fxout and any later one as fxin.
				// The cross term pairing fyin and fxin of indices 0 and 1 is then added.
				if(RepCount==2)
				{
                    for (int i = 0; i < PinCount; i++)
                    {
						// Output pins are skipped, so only inputs emit lines, in pin order.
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
							}
						}
					}

					str.Add("fxout[out][i]=((fyin[0][i]*fxin[1][i]+(fyin[1][i]*fxin[0][i])");
					str.Add("));");	
				}
				else
				{
					// The gain 1/RepCount is written as text: 4 inputs give fxout[out][i]=(0.25*(
					// and a single input gives 1.
					str.Add("fxout[out][i]=(" + 1.0/RepCount +"*(");
				
					// Here the first input is named as fxin, and each later one as fxout followed
					// by an empty line.
					for (int i = 0; i < PinCount; i++)
					{
						if((Pins[i] as BasePin).Direction==BasePin.PinDirection.Input)
						{
							if(first)
							{
								str.Add("fxin["+(Pins[i] as BasePin).Name+"][i]");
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
					// Closes the two brackets opened by the first line of this branch.
					str.Add("));");		
				}

				return str;
			}
		}		
		#endregion
	}
}
