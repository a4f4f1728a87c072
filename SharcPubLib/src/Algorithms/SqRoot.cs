/*
 * Declares no processor memory and accepts no parameter data, so its only work is the Code
 * property. That property emits text lines for each input pin and then one final output line.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using RALDARENCtrls;

namespace SharcPubLib
{
	/// <summary>
	/// Square root algorithm.
	/// </summary>
	[Serializable] [TreeToolBoxAtt("Arithmetic Operations.Square Root")] [AlgFriendlyName("Square Root Algorithm")]
	[PinsAttribute(1,1)] [PinNameAtt(new string[]{"Input"}, new string[]{"Square Root Out"})] 
	public class SqRoot : BaseSharcAlgorithm , ISquareRoot , ISharcDSP, ISharc46xDSP
	{
		// All sizes are zero, matching the empty ReserveResources, ReturnResources and ReceiveData
		// below.
		public override long SizeState32Mem						{get {return 0;}}
		public override long SizeState48Mem						{get {return 0;}}
		public override long SizeParamMem						{get {return 0;}}
		public override long SizeCirc32Mem						{get {return 0;}}	
		public override long SizeCirc48Mem						{get {return 0;}}	
		#region Constructors
		public SqRoot()
		{
		}

		public SqRoot(SerializationInfo info, StreamingContext context) : base (info, context)
		{
		}
		#endregion

		public override bool ReserveResources(int b){return true;}

		public override void ReturnResources()
		{
		}

		public override void ReceiveData(ArrayList dataarr, int repcount)
		{
		}

        public override ArrayList Code
        {
            get
            {
                ArrayList codeStr = new ArrayList();
                // Only input pins contribute. Each one adds a float declaration named after the
                // pin, a temp variable and the INVSQRTI call, and the empty strings become blank
                // entries in the list.
                for (int i = 0; i < PinCount; ++i)
                    if ((Pins[i] as Analog.BaseLib.Pin.BasePin).Direction == Analog.BaseLib.Pin.BasePin.PinDirection.Input)
                    {
                        codeStr.Add("float " + (Pins[i] as Analog.BaseLib.Pin.BasePin).Name + ";");
                        codeStr.Add("float temp = 0.0;");
                        codeStr.Add("");
                        codeStr.Add("");
                        codeStr.Add("");
                        codeStr.Add("temp = INVSQRTI(temp," + "110100);");
                        codeStr.Add("");
                        codeStr.Add("");
                        codeStr.Add("");
                        codeStr.Add("");
                        codeStr.Add("");
                        codeStr.Add("");
                        codeStr.Add("");
                        codeStr.Add("");
                        codeStr.Add("");
                    }
                // This line sits outside the loop, so it is appended exactly once, even when no
                // pin is an input and the list would otherwise be empty.
                codeStr.Add("output(temp);");
                return codeStr;
            }
        }
	}
}
