/*
 * Turns two user settings, a time constant and a threshold, into three DSP coefficients. It also
 * emits script text for a block loop that squares each input sample, smooths that power against a
 * feedback value and blends the result with the threshold. ReceiveData computes the coefficients
 * and writes them in a single Dsp.Write call. Code rebuilds the script lines from BlockSize,
 * RepCount, PinCount and Text each time it is read, and the script reads its three coefficients in
 * sequence through px, matching the three words of SizeParamMem.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
 
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;

using Analog.BaseLib;
using Analog.BaseLib.Pin;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
 


namespace SharcPubLib
{
    //<summary>
    // Implementation for Block processing signal detection block
    //</summary>
    [Serializable]
    [PinsAttribute(1,1)]
    [TreeToolBoxAtt("Signal Detect")]
    [AlgFriendlyName("Signal Detection (Block)")]
    public class SignalDetectionBlkAlg:BaseSharcAlgorithm, ISharcDSP, ISharc46xDSP, RALDARENCtrls.ISignalDetect, IBlockAlg 
    {
        #region variable Declaration

		/// <summary>
		/// Rebuilt from scratch on every ReceiveData call, so it only holds the packages of the
		/// latest write.
		/// </summary>
		FloatPackage []packarr;

        #endregion

        #region Constructor
        [MethodImpl(MethodImplOptions.NoInlining)]public SignalDetectionBlkAlg()
        {this.InitBlock();}

        /// <summary>
        /// Deserialization constructor: the base restores the serialized state first, then
        /// InitBlock runs just as in the default constructor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public  SignalDetectionBlkAlg(SerializationInfo info,StreamingContext context):base(info, context)
        {this.InitBlock();}
        #endregion

        #region constantvariables

        /// <summary>
        /// Size (in 32 bits) of the state variables used by this algorithm
        /// </summary>
        public override long SizeState32Mem { [MethodImpl(MethodImplOptions.NoInlining)]get { return 1; } }

        /// <summary>
        /// Size (in 48 bits) of the state variables used by this algorithm
        /// </summary>
        public override long SizeState48Mem { [MethodImpl(MethodImplOptions.NoInlining)]get { return 0; } }

        /// <summary>
        /// Size (in 48 bits) of the coefficient variables used by this algorithm
        /// </summary>
        public override long SizeParamMem { [MethodImpl(MethodImplOptions.NoInlining)]get { return 3; } }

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
        [MethodImpl(MethodImplOptions.NoInlining)] 
        public override void ReceiveData(ArrayList arr, int repcount)
        {
			// Coefficients are written unless ManageExceptionThrow returns true, as Code gives its
			// script unless it does.
			if(!LogMessageController.ManageExceptionThrow())
			{
				packarr=new FloatPackage[3];
	            
				packarr[0]=new FloatPackage(this,Dsp,Text+"_oAlph");
				packarr[1]=new FloatPackage(this,Dsp,Text+"_oBeta");
				packarr[2]=new FloatPackage(this,Dsp,Text+"_threshold");
				// Fixed blend weight stored as oBeta; the same value also enters the oAlph
				// formula, so both coefficients derive from it.
				double integrate=0.0001;

				packarr[0].mode=1;
				// Unboxing cast: arr[0] must hold a boxed double, since a boxed int here throws
				// InvalidCastException.
				double timeconst=(double)arr[0];
	            // Equals (16 - 0.0001) raised to -1/(timeconst*FS/2). Example: timeconst 0.01 at
	            // FS 48000 gives 240, log10(15.9999) ≈ 1.20412, divided by 240 ≈ 0.005017, so
	            // oAlph ≈ 0.9885. A timeconst of 0 makes the exponent -Infinity and oAlph 0.
	            packarr[0].DoubleValue=(double)Math.Pow(10,-1*Math.Log10(16-integrate)/(timeconst*FS/2));
				packarr[0].parameterName=Text+"_oAlph";
				packarr[0].address=(uint) 0;
	            
				packarr[1].mode=1;
				packarr[1].DoubleValue=(double)integrate;
				packarr[1].parameterName=Text+"_oBeta";
				packarr[1].address=(uint) 1;
	           
				packarr[2].mode=1;
	            packarr[2].DoubleValue = (double)arr[1];
				packarr[2].parameterName=Text+"_threshold";
				// The threshold goes to the last parameter word, after the two smoothing
				// coefficients.
				packarr[2].address=(uint) 2;
	            
	            Dsp.Write(packarr);
			}
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		public override bool  ReserveResources(int a)
		{
			return(true);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReturnResources()
		{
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
                // No script is produced while ManageExceptionThrow returns true.
                if (LogMessageController.ManageExceptionThrow()) return null;
                ArrayList str=new ArrayList();
				str.Add("var zdbl, zpwr;");
				str.Add("var oAlph = M[px++];");
				str.Add("var oBeta = M[px++];");
				str.Add("var threshold = M[px++] ;");
				str.Add("");
				str.Add("");
				str.Add("");
				str.Add("");
				str.Add("");
				str.Add("");
				str.Add("");
				str.Add("");
				str.Add("");
				str.Add("");
				// The loop bound uses integer division, e.g. 16 for a BlockSize of 64.
				str.Add("for (i = 0 ; i < "+(BlockSize/4)+"; i++) {"+Text);
				str.Add("");
				str.Add(Text+"");
				str.Add("");
                // These extra lines appear only when RepCount is above 1; with BlockSize 64 and
                // RepCount 3 their loop bounds are 2 and 32.
                if (RepCount > 1) 
                { 
				    str.Add("var i, m; ");
				    str.Add("for (i = 0 ; i < "+(RepCount-1)+"; i++) {"+Text+"][i];");
				    str.Add("");
				    str.Add("");
				    str.Add("");
				    str.Add("");
				    str.Add("");
				    str.Add("for (i = 0 ; i < "+(BlockSize/2)+"; i++) {"+Text);
				    str.Add("");
				    str.Add(Text+"");
				    str.Add(Text+"");
                }
				
				str.Add("var i; ");
				str.Add("");
				str.Add("for (i = 0 ; i < "+ BlockSize +"; i++) {"+Text);
				// Per sample, the squared input is mixed with fyin by oAlph, then oBeta weighs
				// that power against the threshold.
				str.Add("   zdbl = fxin[i]*fxin[i]; // filtered			");		
				str.Add("   var temp = fyin[i]; ");			
				str.Add("   zpwr = oAlph * zdbl + (1 - oAlph) * temp; ");		
				str.Add("");
				str.Add("");
				str.Add(Text +"][i] = oBeta * zpwr + (1 - oBeta) * threshold;");
				// The smoothed power is also stored through fyout at index minus PinCount.
				str.Add("   fyout["+(-1)*PinCount+"][i] = zpwr;");
				str.Add("   }");

				return str;
			}
		}		
		#endregion
	}
}
