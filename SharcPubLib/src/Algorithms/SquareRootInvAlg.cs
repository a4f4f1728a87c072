/*
 * Declares no processor memory and takes no parameter data. Its Code property alone produces
 * output, emitting a block that calls SQRTI for each input pin.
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
	/// Inverse square root algorithm.
	/// </summary>
	[Serializable][TreeToolBoxAtt("Arithmetic Operations.Square Root")] [AlgFriendlyName("Square Root Inverse")]
	[PinsAttribute(1,1)] [PinNameAtt(new string[]{"Input"}, new string[]{"Inv Square Root Out"})] 
	public class SquareRootInvAlg : BaseSharcAlgorithm, IInvSqrt ,ISharcDSP, ISharc46xDSP
	{
		public override long SizeState32Mem						{get {return 0;}}
		public override long SizeState48Mem						{get {return 0;}}
		public override long SizeParamMem						{get {return 0;}}
		public override long SizeCirc32Mem						{get {return 0;}}	
		public override long SizeCirc48Mem						{get {return 0;}}
		#region Constructors
		public SquareRootInvAlg()
		{
		}

		public SquareRootInvAlg(SerializationInfo info, StreamingContext context) : base (info, context)
		{
		}
		#endregion
		
		// Always succeeds without reserving anything, since every memory size above is zero.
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
           	
				// Each input pin yields a declaration named after the pin, the SQRTI call on temp,
				// padding blank entries and its own output line.
				for (int i=0;i<PinCount;++i)
					if ((Pins[i] as Analog.BaseLib.Pin.BasePin).Direction == Analog.BaseLib.Pin.BasePin.PinDirection.Input)
					{
						codeStr.Add("float "+(Pins[i] as Analog.BaseLib.Pin.BasePin).Name +";");	
						codeStr.Add("float temp = 0.0;");
						codeStr.Add("");
						codeStr.Add("");
						codeStr.Add("");
						codeStr.Add("temp = SQRTI(temp" +");");	
						codeStr.Add("");
						codeStr.Add("");
						codeStr.Add("");
						codeStr.Add("");
						codeStr.Add("");
						codeStr.Add("");
						codeStr.Add("");
						codeStr.Add("");
						codeStr.Add("");
						codeStr.Add("");
						codeStr.Add("");
						codeStr.Add("");
						// Unlike the square-root block, this output line is inside the loop. A
						// block with no input pin therefore returns an empty list, and two input
						// pins would emit two output lines.
						codeStr.Add("output(temp);");
					}
				
				return codeStr;
        	} 

       	}


	}
}
