/*
 * Sends a multiplier derived from a release time, plus a fixed five-value coefficient table, to
 * processor parameter memory, and emits code lines for a two-input block whose first pin is an
 * integer. When the IC is not a 2146x (IsSharc46x clear), ReceiveData writes both. When it is set, ReceiveData
 * returns at once and ReceiveData_tcval writes the multiplier alone, so the table is written only
 * with the flag clear.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.Serialization;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;

namespace SharcPubLib
{
    /// <summary>
    /// RMS maximum and hold with reset.
    /// </summary>
    [Serializable][TreeToolBoxAtt("Arithmetic Operations.Min-Max.Hold")] [AlgFriendlyName("RMS Max and hold With Reset")]
    [PinsAttribute(2,1)] [PinNameAtt(new string[]{"Reset","Signal"}, new string[]{"RMS Max"})] [Obsolete]  
    public class RMSMaxAlg : BaseSharcAlgorithm , IRMSMax, ISharcDSP, ISharc46xDSP
    {
        // Both constructors set the same five values, because the serialization constructor does
        // not run the default one. The length drives SizeParamMem and the emitted array size.
        protected double[] logcoeffs;
        private FloatPackage packarr;
        public override long SizeState32Mem					{get {return 2;}}
        public override long SizeState48Mem					{get {return 0;}}
        // Five coefficients plus one gives 6 words: the multiplier at address 0 and the table at
        // addresses 1 to 5.
        public override long SizeParamMem					{get {return logcoeffs.Length + 1;}}
        public override long SizeCirc32Mem					{get {return 0;}}	
        public override long SizeCirc48Mem					{get {return 0;}}	
        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public RMSMaxAlg()
        {
            logcoeffs = new double[] { 0.86858896,1.0857362,1.4476482666666666,2.17147240 ,4.34294480};
        }
        
        
        public override Analog.BaseLib.Pin.BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
        {
            // Only the first pin made, which PinNameAtt lists as Reset, is forced to IntVar
            // whatever data type was asked for; later pins keep the requested type.
            if (PinCount == 0)
            {
                data = BasePin.PinData.IntVar;
            }

            return base.MakePin(dir, signal, data);
        }

        public RMSMaxAlg(SerializationInfo info, StreamingContext context) : base (info, context)
        {
            logcoeffs = new double[] { 0.86858896, 1.0857362, 1.4476482666666666, 2.17147240, 4.34294480 };
        }
        #endregion

        public override bool ReserveResources(int b){return true;}

        public override void ReturnResources()
        {
        }

        public override void ReceiveData(ArrayList dataarr, int repcount)
        {
            if (IsSharc46x)
                return;
            double releaseTime = (double)dataarr[0];
            // Worked example: if releaseTime/(10*FS) is 0.001, then 10^0.001 is about 1.0023. So
            // 1.0 minus it is about -0.0023, and Abs turns that into 0.0023; a zero releaseTime
            // gives 0.
            double multiplicationFactor = 1.0 - Math.Pow(10, releaseTime/(10 * FS));
            multiplicationFactor = Math.Abs(multiplicationFactor);
            // The name is Text plus 0 formatted with three decimals, such as Text followed by
            // 0.000, while the table uses 1.000 below.
            packarr = new FloatPackage(this,Dsp,Text+0.ToString("F3"),-1,"FloatMemSF4");
                
            packarr.mode = 1;
            packarr.DoubleValue = multiplicationFactor;

            packarr.address=0;
            Dsp.Write(packarr);

            // The table goes to address 1, right after the one-word multiplier, and fills the
            // remaining logcoeffs.Length words.
            Analog.BaseLib.IC.FloatArrayPackage pack = new Analog.BaseLib.IC.FloatArrayPackage(this,Dsp,Text+1.ToString("F3"),logcoeffs.Length);
            pack.FriendlyName = "RMSMax_parameter";
            pack.mode = 1;
            pack.address=1;
            pack.DoubleValues = logcoeffs;
            Dsp.Write(pack);
        }

        /// <summary>
        /// Receives the calculated values for Time Constant in the UI.
        /// </summary>
        public void ReceiveData_tcval(ArrayList dataarr, int repcount) 
        {
            // Same computation as ReceiveData with the condition reversed, so on a 2146x
            // only the multiplier at address 0 is refreshed.
            if (IsSharc46x)
            {
                double releaseTime = (double)dataarr[0];
                double multiplicationFactor = 1.0 - Math.Pow(10, releaseTime / (10 * FS));
                multiplicationFactor = Math.Abs(multiplicationFactor);
                packarr = new FloatPackage(this, Dsp, Text + 0.ToString("F3"), -1, "FloatMemSF4");

                packarr.mode = 1;
                packarr.DoubleValue = multiplicationFactor;

                packarr.address = 0;
                Dsp.Write(packarr);
            }
        }
        
        /// <summary>
        /// Code method
        /// </summary>
        public override ArrayList Code
        {
            get
            {
                ArrayList codeStr = new ArrayList();
                bool intParamFlag = true;
                for (int i = 0; i < PinCount; ++i)
                    if ((Pins[i] as Analog.BaseLib.Pin.BasePin).Direction == Analog.BaseLib.Pin.BasePin.PinDirection.Input)
                    {
                        // The first input pin clears intParamFlag and gets only a float
                        // declaration; every later input pin gets the full block.
                        if (intParamFlag)
                        {
                            codeStr.Add("float " + (Pins[i] as Analog.BaseLib.Pin.BasePin).Name + ";");
                            intParamFlag = false;
                        }
                        else
                        {
                            codeStr.Add("float " + (Pins[i] as Analog.BaseLib.Pin.BasePin).Name + ";");
                            codeStr.Add("float max = dsp_minus_exp_onef;");
                            codeStr.Add("");
                            codeStr.Add("");
                            codeStr.Add("");
                            codeStr.Add("");
                            codeStr.Add("");
                            codeStr.Add("");
                            codeStr.Add("");
                            // The declared length comes from logcoeffs.Length, 5 here, and the
                            // next line lists five entries.
                            codeStr.Add("float Max_parameter[" + logcoeffs.Length + "] = {" + Text);
                            codeStr.Add("43,43,43,43,43");
                            codeStr.Add(" };");
                            codeStr.Add(Text + ";");
                            codeStr.Add("float temp4 = dsp_minus_exp_onef;");
                            codeStr.Add("temp3 = MAD(temp3,temp4,4.0);");
                            codeStr.Add(@"temp3 = ADDR(Max_parameter[temp3]);");
                            codeStr.Add("temp3 = MR;");
                            codeStr.Add("int linearVal = 0;");
                            codeStr.Add("temp1 = LOG(temp1,4);");
                            codeStr.Add("temp = LOG(temp,4);");
                            codeStr.Add("");
                            codeStr.Add("");
                        }
                    }
                return codeStr;
            }
        }
    }
}
