/*
 * Describes the block-processing form of the data-controlled hard clip. It inherits pins, input
 * count, parameter handling and scheduler hooks from DataCtrlClipAlg and replaces only Code. Code
 * walks the pins in order and emits a preload group for each fixed-point input, with the first one
 * differing from later ones. It also emits a counted loop for each floating-point input, whose
 * length comes from BlockSize. RepCount is not consulted here.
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

   [AlgFriendlyName("Data Controlled Hard-Clip (Block)"),
      Serializable()]
   public class DataCtrlClipAlgBlk : DataCtrlClipAlg, IBlockAlg
   {
     ///<summary>
     /// State Memory Size
     ///</summary>
      public override long SizeState32Mem {get {return 0;}}
      public override long SizeState48Mem {get {return 0;}}
     ///<summary>
     /// Param Memory Size
     ///</summary>
      public override long SizeParamMem { get { return 0;} }
     ///<summary>
     /// Circ Memory Size
     ///</summary>
      public override long SizeCirc32Mem {get {return 0;}}
      public override long SizeCirc48Mem {get {return 0;}}
      public DataCtrlClipAlgBlk(){}
      public DataCtrlClipAlgBlk(SerializationInfo info, StreamingContext context ): base(info,context){}
      public override ArrayList Code
      {
	 get
	 {
	    ArrayList retarr = new ArrayList();
	    Boolean first;
	    first = true;
	    for(int index = 0; index < PinCount; index++)
	    {
	       if(((Pins[index] as BasePin).Direction == BasePin.PinDirection.Input)&&((Pins[index] as BasePin).Data == BasePin.PinData.Fix))
	       {
		  // The first fixed-point input loads B0, R15 and R14 from I0. Each later one reads F8 and
		  // F9 through B0 and adds a compare and ENA SEC_REG.
		  if(first)
		  {
		     retarr.Add(@"CALL ma_array_preload5 (ssi,yr);");
		     retarr.Add(@"B0 = DM(I0, M1);");
		     retarr.Add(@"R15 = DM(I0, M3);");
		     retarr.Add(@"R14 = DM(I0, M3);");
		     retarr.Add(@"R8 = PM(I0, M5), F8 = DM(B1, M1);");
		     first = false;
		  }
		  else
		  {
		     retarr.Add(@"CALL ma_array_preload5 (ssi,yr);");
		     retarr.Add(@"R8 = PM(I0, M5), F8 = DM(B0, M1);");
		     retarr.Add(@"R15 = DM(I0, M3);");
		     retarr.Add(@"FCOMP (F0, F8, F4), R0 = PM(I0, M5), F9 = DM(B0, M1);");
		     retarr.Add(@"ENA SEC_REG;");
		  }
	       }
	       if(((Pins[index] as BasePin).Direction == BasePin.PinDirection.Input)&&((Pins[index] as BasePin).Data == BasePin.PinData.Float))
	       {
		  retarr.Add(@"R8, F8 = DM(I12, M2);");
		  retarr.Add(@"R9, F9 = DM(I12, M2);");
		  // Base register names come from the pin index, so a floating-point pin at index 2 uses
		  // B2 and B3.
		  retarr.Add(@"B"+index+@" = DM(I4, M3);");
		  retarr.Add(@"IF SEC_EQ R8 = PASS F8;");
		  retarr.Add(@"IF NOT SEC_EQ R8 = PASS R8;");
		  retarr.Add(@"B"+(index+1)+@" = DM(I4, M3);");
		  retarr.Add(@"IF SEC_EQ R9 = PASS F9;");
		  retarr.Add(@"IF NOT SEC_EQ R9 = PASS R9;");
		  retarr.Add(@"PM(I4, M6) = R8;");
		  retarr.Add(@"PM(I4, M6) = R9;");
		  // The loop count is BlockSize/2 - 1 in integer division, so BlockSize 64 gives CNTR =
		  // 31. The label joins Text and the pin index, so two floating-point pins in one block
		  // get distinct labels.
		  retarr.Add(@"CNTR = "+(BlockSize/2-1).ToString()+@", DO "+Text+@"_SIMD_start"+index+@" UNTIL CE;");
		  retarr.Add(@"CALL cx_array_preload2 (ssi,yr);");
		  retarr.Add(@""+Text+@"_SIMD_start"+index+@":DIS M_MODE;");
		  retarr.Add(@"CALL cx_array_preload1 (ssi,yr);");
		  retarr.Add(@"L4 = DM(I4, M3);");
		  retarr.Add(@"R8, R10 = DM(I5, M3);");
		  // Chips implementing ISharc46xDSP get this load line a second time.
		  if(Dsp is ISharc46xDSP)
		     retarr.Add(@"R8, R10 = DM(I5, M3);");
	       }
	    }
	    return retarr;
	 }
      }
   }
}
