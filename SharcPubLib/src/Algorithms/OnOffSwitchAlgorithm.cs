/*
 * Provides an on/off switch block that declares no input names and one output named On/Off.
 * ReceiveData does nothing, so the switch state reaches the DSP only through CallReceiveData from
 * the ISwitch interface. That call writes 1.0 or 0.0 to the single parameter word. Code emits only
 * a STANDALONE define and an import of PublicRead, and every state and circular buffer size is
 * zero. SetInitialSamplingRate stores a rate in FS through the IInput interface.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Analog.BaseLib.Pin;
using RALDARENCtrls;


namespace SharcPubLib
{
    /// <summary>
    /// A class that implements an on-off switch.
    /// </summary>
	[Serializable()]
    [PinsAttribute(0,1),
    AlgFriendlyName("On-Off Switch"),
    TreeToolBoxAtt("Switch (0,1)"),
    PinNameAtt(new string[]{},new string[]{"On/Off"})]
    public class OnOffSwitchAlgorithm:BaseSharcAlgorithm,RALDARENCtrls.ISwitch,ISharcDSP,ISharc46xDSP,IInput 
    {
        // Holds the last package sent, and is replaced on every CallReceiveData call.
        FloatPackage packarr;

        #region properties

        public override long SizeState32Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            { 
                return 0;
            }
        }

        public override long SizeState48Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            { 
                return 0;
            }
        }
        // The single parameter word at address 0, which holds the switch state written by
        // CallReceiveData.
        public override long SizeParamMem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return 1;
            }
        }

        public override long SizeCirc32Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
        }

        public override long SizeCirc48Mem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
        }
        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of OnOffSwitch class
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public  OnOffSwitchAlgorithm() {}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public  OnOffSwitchAlgorithm(SerializationInfo info, StreamingContext context): base(info,context){}

        #endregion

        #region methods

        /// <summary>
        /// Receives the control parameters variables which define the algorithm behavior. Perform 
        /// all necessary actions to implement these changes and returns a result code
        /// </summary>
        /// <param name="dataarr">values to configure the algoritm</param>
        /// <param name="repcount">receives the algorithm repetition count</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        override public void ReceiveData(System.Collections.ArrayList dataarr,int repcount)
        {}
        // Returns the same two lines whatever the block's Text or size, because no per-block value
        // is used here.
        public override System.Collections.ArrayList Code
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                System.Collections.ArrayList retarr = new System.Collections.ArrayList();
                retarr.Add("#define STANDALONE");  //standalone means that it does not use the param variable at the beggining of the buffer
                retarr.Add(".IMPORT PublicRead;");
                return retarr;
            }
        }
        #endregion//methods
        #region ISwitch Members

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CallReceiveData(bool o)
        {
            // Any exception from building or writing the package is caught and dropped, so a
            // failed write raises no error and the caller cannot tell that the state was not sent.
            try
            {
                // A new package is built on every call, with Dsp passed in and a label made from
                // Text and -OnOffSwitch.
                packarr = new FloatPackage(this, Dsp, Text + "-OnOffSwitch", -1, "OnOffSwitch");
                // true sends 1.0 and false sends 0.0; no other value is ever written.
                if (o)
                    packarr.DoubleValue = 1.0d;
                else
                    packarr.DoubleValue = 0.0d;
                // Address 0 matches the one parameter word that SizeParamMem reserves.
                packarr.mode = 1;
                packarr.address = 0;
                Dsp.Write(packarr);
            }
            catch { }
        }

        #endregion

        #region IInput Members

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetInitialSamplingRate(int samplingrate)
        {
            // Stores the rate as given, with no range check, so zero or negative values are kept
            // unchanged.
            this.FS = samplingrate;
        }


        #endregion
}
}
