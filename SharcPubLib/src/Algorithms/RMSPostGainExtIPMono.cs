/*
 * Reserves parameter memory for a fixed log table, a curve table and four scalar parameters, then
 * writes them to the DSP each time ReceiveData gets control values. SetParamFlags arms a one-time
 * write of the log coefficients; ReceiveData performs it, clears the flag, and then always writes
 * the table, integration, gain, hold and peak-count values. MakePin turns the second pin into an
 * external-data input. Code walks the pins and emits the declarations for that external pin.
 * Parameter addresses are offsets that must stay inside the size reported by SizeParamMem.
 */
namespace SharcPubLib
{
	using System;
	using System.Collections;
	using System.Runtime.Serialization;
	using System.Windows.Forms;
	using Analog.BaseLib.IC;
	using Analog.BaseLib.Pin;
	using Analog.BaseLib.Algorithm;
	using RALDARENCtrls;

	[Serializable()]
	[PinsAttribute(2,1)]
	[AlgFriendlyName("RMS Mono Ext Input (Post Gain)")]
	[TreeToolBoxAtt("RMS.Standard Resolution.Lower Range (-90 to +6 dB).Post Gain.Mono.Ext Detector Input")]
	[PinNameAtt(new string[] {"Input", "RMS Control Input"}, new string[] {"Output"})]	
	public class RMSPostGainExtIPMono: BaseSharcAlgorithm, ISharcDSP, ISharc46xDSP, ICompressorAlg
	{
        // Set by SetParamFlags and cleared after the log table is written, so the log coefficients
        // are rewritten only after another SetParamFlags call.
        bool PackAllParams;

		// The length of this array (5) sets SizeParamMem, every parameter address and the constant
		// array size in the emitted code.
		double[] logcoeffs;
		FloatPackage[] packarr;
		FixInt32Package pack;
		FloatArrayPackage tabpack;
		FloatArrayPackage logpack;

		// The curve table is read from rarr indices 1 to 34.
		uint TableSize { get {return 34;} }

        //reserve resources
        public override long SizeState32Mem
        {
            get{return 3;}
        }
        public override long SizeState48Mem
        {
            get{return 0;}
        }
        public override long SizeParamMem
        {
            // 5 + 34 + 4 = 43 words: integration factor at 0, log coefficients at 1–5, hold at 6,
            // peak count at 7, gain at 8, table at 9–42.
            get{ return logcoeffs.Length + TableSize + 4;}
        }
        public override long SizeCirc32Mem
        {
            get{return 0;}
        }
        public override long SizeCirc48Mem
        {
            get{return 0;}
        }
		
		public RMSPostGainExtIPMono ():base()
        {     
			logcoeffs = new double[] {0.86858896,1.0857362,1.4476482666666666, 2.1714724,4.3429448}; 
        }
        
        public RMSPostGainExtIPMono(SerializationInfo info, StreamingContext context):base(info, context)
        {
			// The deserialization constructor chains only to base, so it must fill the array
			// itself; otherwise SizeParamMem would dereference null.
			logcoeffs = new double[] {0.86858896,1.0857362,1.4476482666666666, 2.1714724,4.3429448}; 
        }
		
		public override bool ReserveResources (int b)
		{   
		    return true;
		}
	
		public override void ReturnResources ()
		{
		}		

		public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data){
			// When exactly one pin already exists, the pin being made gets external data instead
			// of the requested kind.
			if (PinCount == 1)
				data = BasePin.PinData.EXTDATA;
			return base.MakePin(dir,signal,data);
		}		
		
		public override void SetParamFlags ()
		{
			PackAllParams = true;
		}

		public override void ReceiveData (ArrayList rarr, int repcount)
		{
            try
            {
	            if(PackAllParams)
	            {	            
		            logpack = new FloatArrayPackage(this, Dsp, Text + ".c", logcoeffs.Length);
		            logpack.FriendlyName = "RMS Logarithm Table Coefficients";

		            logpack.mode = 1;
		            logpack.address = 1;
                    logpack.DoubleValues = logcoeffs;
	            
		            Dsp.Write(logpack); 
		            PackAllParams = false;
	            }

		        tabpack = new FloatArrayPackage(this, Dsp, Text + ".t", (int)TableSize);
		        tabpack.FriendlyName = "RMS Table Data";

		        tabpack.mode = 1;
		        // 5 + 4 = 9, just past the four scalar slots, so the table ends at 42.
		        tabpack.address = (uint)(logcoeffs.Length + 4);
		        // rarr[0] is skipped, and every element in the range must be a boxed double or the
		        // cast fails.
		        tabpack.DoubleValues = ((double[])rarr.GetRange(1, (int)TableSize).ToArray(typeof(double)));
	            Dsp.Write(tabpack);

	            packarr = new FloatPackage[3];

                // |1 − 10^(rarr[40]/(10·FS))|, where the tiny epsilon avoids division by zero at
                // FS = 0. For example, rarr[40] = −10 and FS = 48000 give 10^(−2.08e−5) ≈
                // 0.999952, so the factor is about 4.8e−5.
                double integFactor = 1.0 - Math.Pow(10.0, ((double)rarr[40] / (10.0 * (FS + 0.000001))));
                // Keeps the factor positive when rarr[40] is positive.
                integFactor = (double)Math.Abs((double)integFactor);
                packarr[0] = new FloatPackage(this, Dsp, Text + ".integ_control", -1, "RMS Integration Factor");
                packarr[0].mode = 1;
                packarr[0].address = 0;
                packarr[0].DoubleValue = integFactor;

                // Decibels to linear: rarr[41] = 6 gives about 1.995.
                double rmsGain = (double)Math.Pow(10.0, ((double)rarr[41] / 20.0));
                packarr[1] = new FloatPackage(this, Dsp, Text + ".gain", -1, "RMS RMS Gain");
                packarr[1].mode = 1;
                packarr[1].address = (uint)(logcoeffs.Length + 3);
                packarr[1].DoubleValue = rmsGain;

                // rarr[43] divided by the sample rate.
                double holdValue = ((double)rarr[43] / (FS + 0.000001));                    
                packarr[2] = new FloatPackage(this, Dsp, Text + ".holdpack", -1, Text + ".holdpack");
                packarr[2].mode = 1;
                packarr[2].address = (uint)(logcoeffs.Length + 1);
                packarr[2].DoubleValue = holdValue;

                Dsp.Write(packarr);

                // Milliseconds to whole samples, truncated: FS = 48000 and rarr[42] = 10 give 480.
                double peakCount = (int)(FS * (double)rarr[42] / 1000.0);
                pack = new FixInt32Package(this, Dsp, Text + ".peak_cntr_max", 32, 0, -1, "RMS Sample Rate");
                pack.mode = 1;
                pack.address = (uint)(logcoeffs.Length + 2);
                pack.DoubleValue = peakCount;
                Dsp.Write(pack);		
            }
            catch
            {
                // Any failure in the block, including bad casts or a short rarr, becomes this
                // exception and the original one is discarded.
                throw new ArgumentOutOfRangeException("", "ADC is out of Range -- Could not communicate with the DSP"); 
            }
	    }
  
		public override ArrayList Code 
        {
            get 
            { 
                ArrayList code = new ArrayList(); 
                // DATA inputs emit a single INPUT line. Only EXTDATA inputs pass the check below
                // and emit the full declaration block, once per such pin.
                for (int i = 0; i < base.PinCount; i++)
                {
                    BasePin pin = (BasePin)Pins[i];
                    if (pin.Direction == BasePin.PinDirection.Input && pin.Data == BasePin.PinData.DATA) 
                    { 
                        code.Add("INPUT " + pin.Name + " DATA;"); 
                    }
                    if (pin.Direction != BasePin.PinDirection.Input || pin.Data != BasePin.PinData.EXTDATA)
                    {
                        continue; 
                    }
                    code.Add("INPUT " + pin.Name + " EXT;");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
			        // The constant array size comes from logcoeffs.Length, so it matches the
			        // reserved coefficients.
			        code.Add(".CONST __coeffs["+logcoeffs.Length+"] = (1-^^db/20/"+base.Text+"_integ_control), ^^VOL, ^1/^2, ^^redu_ratio, ^11;");
                    code.Add(".VAR __RMS, dBFS;");
                    code.Add(".EXTERNAL " + Text + ".log;");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
			        // The table variable is sized by TableSize so it matches the 34 values written
			        // in ReceiveData.
			        code.Add(".VAR "+ base.Text +"_t["+ TableSize +"] = ^^table;");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                    code.Add("");
                }
                return code; 
            }
        }
	}
}
