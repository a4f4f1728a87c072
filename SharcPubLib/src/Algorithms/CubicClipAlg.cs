/*
 * Describes a one-input soft-clip block driven by a single threshold value. ReceiveData turns the
 * first data value into two floating-point parameter words, the threshold and its reciprocal,
 * which is why SizeParamMem reserves two words. It writes them to the chip only when the repeat
 * count is 0. Code emits a fixed instruction sequence for each input pin; when RepCount is not 1,
 * the setup lines are emitted only for the first input pin. Resource reservation always succeeds
 * and does nothing.
 */
namespace SharcPubLib
{
   using System;
   using System.Collections;
   using System.Runtime.Serialization;
   using Analog.BaseLib.Algorithm;
   using Analog.BaseLib.Pin;
   using Analog.BaseLib.IC;
   using RALDARENCtrls;

   [PinsAttribute(1,1),
   AlgFriendlyName("Soft - Clip"),
   PinNameAtt(new string[]{"Input"},new string[]{"Output"}),
   TreeToolBoxAtt("Clippers.Soft Clip"),
   Serializable]
   public class CubicClipAlg : BaseSharcAlgorithm, ISoftClip, ISharcDSP, ISharc46xDSP
   {

      // Holds the two parameter packages built by the latest ReceiveData call; it is null until
      // ReceiveData first runs.
      FloatPackage[] packarr;
      ///<summary>
      /// State Memory Size
      ///</summary>
      public override long SizeState32Mem {get {return 0;}}
      public override long SizeState48Mem {get {return 0;}}
      ///<summary>
      /// Param Memory Size
      ///</summary>
      public override long SizeParamMem { get { return 2;} }
      ///<summary>
      /// Circ Memory Size
      ///</summary>
      public override long SizeCirc32Mem {get {return 0;}}
      public override long SizeCirc48Mem {get {return 0;}}

      public CubicClipAlg(){}
      public CubicClipAlg(SerializationInfo info, StreamingContext context ): base(info,context){}

      public override Boolean ReserveResources(int b)
      {
	 return true;
      }
      public override void ReturnResources()
      {
      }

      public override void ReceiveData( ArrayList rarr, int repcount )
      {
	 try
	 {
	    // The threshold goes to parameter address 1 and its reciprocal to address 0. For example,
	    // a threshold of 0.5 stores 0.5 and 2.0.
	    packarr = new FloatPackage[2];
	    packarr[0] = new FloatPackage(this,Dsp,Text + "_threshold",-1,"_threshold");
	    packarr[0].mode = 1;
	    packarr[0].address = 1;
	    (packarr[0] as FloatPackage).DoubleValue = (double)rarr[0];
	    // The reciprocal is computed in double arithmetic, so a zero threshold yields infinity
	    // instead of throwing.
	    packarr[1] = new FloatPackage(this,Dsp,Text + "_thresh_int",-1,"_thresh_int");
	    packarr[1].mode = 1;
	    packarr[1].address = 0;
	    (packarr[1] as FloatPackage).DoubleValue = (double)(1/(double)rarr[0]);
	    // The packages are rebuilt on every call, but they are written to the chip only when
	    // repcount is 0.
	    if(repcount == 0) Dsp.Write(packarr);
	 }
	 catch
	 {
	    // Any failure here is replaced by this one exception, whatever its original type. This
	    // covers an empty list, a first element that is not a boxed double, or a failing write.
	    throw new System.ArgumentOutOfRangeException("", "Error in Parameter Data");
	 }
      }
      public override ArrayList Code
      {
	 get
	 {
	    ArrayList retarr = new ArrayList();
	    Boolean first = true;
	    // With RepCount 1, every input pin gets the complete sequence, including the setup lines.
	    if(RepCount == 1)
	    {
	       for(int index = 0; index < PinCount; index++)
	       {
		  if((Pins[index] as BasePin).Direction == BasePin.PinDirection.Input)
		  {
		     retarr.Add(@"float TO "+(Pins[index] as BasePin).Name+@";");
		     retarr.Add(@"ENA S;");
		     retarr.Add(@"IF GT LET ~FLAG0_IN + NOT MF!0 + ~FLAG1_IN;");
		     retarr.Add(@"SE += 1;");
		     retarr.Add(@"F2 = PASS F6;");
		     retarr.Add(@"F1 = ABS F2;");
		     retarr.Add(@"SE = EXP F1;");
		     retarr.Add(@"F1 = F6 + SE;");
		     retarr.Add(@"F6 = lshift F6 by se (lo);");
		     retarr.Add(@"DIS S;");
		     retarr.Add(@"IF LT ENA M;");
		     retarr.Add(@"DIS ~FLAG1_IN, DIS ~FLAG0_IN;");
		     retarr.Add(@"IF NEG F3 = -F3;");
		     retarr.Add(@"IF POS F1 = -F1;");
		     retarr.Add(@"IF LT LET ~FLAG0_IN + NOT MF + ~FLAG1_IN;");
		  }
	       }
	    }
	    else
	    {
	       for(int index = 0; index < PinCount; index++)
	       {
		  if((Pins[index] as BasePin).Direction == BasePin.PinDirection.Input)
		  {
		     retarr.Add(@"float TO "+(Pins[index] as BasePin).Name+@";");
		     // Only the first input pin emits the setup lines. Each later pin instead shifts F2 by
		     // SE and negates F10 when NEG holds, then joins the shared tail.
		     if(first)
		     {
			retarr.Add(@"ENA S;");
			retarr.Add(@"IF GT LET ~FLAG0_IN + NOT MF!0 + ~FLAG1_IN;");
			retarr.Add(@"SE += 1;");
			retarr.Add(@"F2 = PASS F6;");
			first = false;
		     }
		     else
		     {
			retarr.Add(@"F2 = lshift F2 by se (lo);");
			retarr.Add(@"IF NEG F10 = -F10;");
		     }
		     // These ten lines are emitted for every input pin in both branches.
		     retarr.Add(@"F1 = ABS F2;");
		     retarr.Add(@"SE = EXP F1;");
		     retarr.Add(@"F1 = F6 + SE;");
		     retarr.Add(@"F6 = lshift F6 by se (lo);");
		     retarr.Add(@"DIS S;");
		     retarr.Add(@"IF LT ENA M;");
		     retarr.Add(@"DIS ~FLAG1_IN, DIS ~FLAG0_IN;");
		     retarr.Add(@"IF NEG F3 = -F3;");
		     retarr.Add(@"IF POS F1 = -F1;");
		     retarr.Add(@"IF LT LET ~FLAG0_IN + NOT MF + ~FLAG1_IN;");
		  }
	       }
	    }
	    return retarr;
	 }
      }
   }
}
