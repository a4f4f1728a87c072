/*
 * Makes a white-noise block with no input and one output, whose settings are two DSP parameters: a
 * random seed and an on/off scale. ONOFF does all of the run-time work. Each call builds a fresh
 * seed package and a fresh scale package and writes both to the DSP at parameter addresses 0 and
 * 1, which are the two words that SizeParamMem reserves. ReceiveData reads nothing back, and Code
 * returns the same fixed text on every read.
 */
using System;
using System.Collections;
using Analog.BaseLib.Pin;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Windows.Forms;

using RALDARENCtrls;

namespace SharcPubLib
{
    /// <summary>
    /// Generation of white noise.
    /// </summary>
    [Serializable, AlgFriendlyName("White Noise Generator (With Seed)"), 
    TreeToolBoxAtt("White Noise"), Pins(0, 1), PinNameAtt(new string[] { }, new string[] { "White Noise" })]
    public class WNoiseGenAlg : BaseSharcAlgorithm, IWhiteNNew, ISharcDSP, ISharc46xDSP, IInput
    {
        // How the block form builds its code (its own block template, not the math template), and
        // the register its state label is numbered with.
        protected ALG_TYPE alg_type = ALG_TYPE.BLOCK_ALGORITHM;
        protected int Bitreg;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]		public WNoiseGenAlg() : base()
		{
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]		public WNoiseGenAlg(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        // Holds the seed package from the most recent ONOFF call, because each call replaces it.
        private FixInt32Package packint;
        // Holds the scale package from the most recent ONOFF call; its value is 1 when the block
        // was switched on and 0 when it was switched off.
        private FloatPackage packflt;
        #region SystemFunctions
        /// <summary>
        /// Called after receiving the data to the algorithm from the dsp after dsp-inilization.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ReceiveData(ArrayList rarr, int repcount)
        {

        }
        /// <summary>
        /// Code for showing up the code in the TreeToolBox.
        /// </summary>
        public override ArrayList Code
        {
            // Builds a new list on each read with the same nine text lines, whatever the design
            // mode or switch state; the lines do not use Text or pin names.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                ArrayList text = new ArrayList();
                text.Add("//get seed from user\r\n");
                text.Add("FIX32 f1pi = 2147483647;\r\n");
                text.Add("FLOAT f0 1 = 0;\r\n");
                text.Add("FIX32 k[] = { 917198449, 965360671, 400763223, 1273964181, 17980871 };\r\n");
                text.Add("FIX32 *p0;\r\n");
                text.Add("FIX32 *p1;\r\n");
                text.Add("void setup_wnoisepointers( void ){ //initialize pointers\r\n");
                text.Add("p1 = &xa; //contains next wNoise.\r\n");
                text.Add("}\r\n");
                return text;
            }
        }
        /// <summary>
        /// Switching the algorithm semantics between on and off.
        /// e.g. clearing the outputbuffer when switching off.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ONOFF(bool on)
        {
            // In design mode nothing is written to the DSP, and both package fields keep their
            // earlier values, which are null before the first run-time call.
            if (!DesignMode)
            {
                //super simple pseudo random generator to give random seed
                Random r = new Random();
                // The seed goes to parameter address 0 under the name Text + "seed"; Next(65535)
                // gives an integer from 0 to 65534, and it is stored as a double.
                packint = new FixInt32Package(this, Dsp, Text + "seed", 32, 0, -1, "seed");
                packint.DoubleValue = Convert.ToDouble(r.Next(65535));
                packint.mode = 1; packint.address = 0;
                // The seed is written on every call, whether switching on or off, so each switch
                // also gives the generator a new seed.
                Dsp.Write(packint);

                // The scale goes to parameter address 1; for example, ONOFF(false) writes 0 here,
                // and ONOFF(true) writes 1.
                packflt = new FloatPackage(this, Dsp, Text + "f01", -1, "scale");
                if (on)
                    packflt.DoubleValue = 1;
                else
                    packflt.DoubleValue = 0;
                packflt.mode = 1; packflt.address = 1;
                Dsp.Write(packflt);

            }
        }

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

        public override long SizeParamMem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Two parameter words: the seed at address 0 and the scale at address 1, as ONOFF
                // writes them; more packages would need this count raised.
                return 2;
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

		#region Initial for New improvements
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetInitialSamplingRate(int samplingrate)
		{
			// Stores the given rate in the inherited FS property and does nothing else.
			FS = samplingrate;
		}
		#endregion
	}
}
