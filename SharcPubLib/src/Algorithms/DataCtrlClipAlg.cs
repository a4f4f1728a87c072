/*
 * Describes a hard-clip block whose high and low thresholds arrive on input pins instead of as
 * stored parameters, so it reserves no chip memory and writes nothing to the chip. MakePin forces
 * the two threshold pins to fixed-point data. InputPinCount drops to one pin whenever RepCount is
 * nonzero. Code walks the pins in order and emits assembly for each input pin: one line per
 * fixed-point input and a constant-loading group per floating-point input. The scheduler hooks
 * accept every request without doing anything.
 */
namespace SharcPubLib
{
   using System;
   using System.Collections;
   using System.Runtime.Serialization;
   using System.Runtime.Serialization.Formatters.Binary;
   using Analog.BaseLib.Algorithm;
   using Analog.BaseLib.IC;
   using Analog.BaseLib.Pin;
   using RALDARENCtrls;

   [PinsAttribute(3,1),
      AlgFriendlyName("Data Controlled Hard-Clip"),
      PinNameAtt(new string[]{"High Threshold", "Low Threshold", "Input"}, new string[]{"Output"}),
      TreeToolBoxAtt("Clippers.Hard Clip"),
      Serializable()]
   public class DataCtrlClipAlg : BaseSharcAlgorithm, IDataClip, ISharcDSP, ISharc46xDSP
   { ///<summary>
     /// State Memory Size
     ///</summary>
      public override long SizeState32Mem {get {return 0;}}
      // All five memory sizes report zero, so no state, parameter or circular memory is allocated
      // for this block.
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
      public DataCtrlClipAlg(){}
      public DataCtrlClipAlg(SerializationInfo info, StreamingContext context ): base(info,context){}
      public override BasePin MakePin( BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
      {
	 // While PinCount is 0 or 1, the requested data type is overridden with Fix. By PinNameAtt
	 // order these are the high and low threshold pins, and later pins keep the requested type.
	 if( PinCount == 0 || PinCount == 1)
	    data = BasePin.PinData.Fix;
	 return base.MakePin(dir, signal, data);
      }
     ///<summary>
     /// Number of input channels
     ///</summary>
      public override long InputPinCount 
      {
	 get
	 {
	    // With RepCount 0 the base count applies; any other RepCount reports a single input pin.
	    if(RepCount == 0)
	       return base.InputPinCount;
	    else
	       return 1;
	 }
      }

     ///<summary>
     /// Place holder in support of pipe-line latency scheduler
     ///</summary>
      public override Boolean ReserveResources(int b)
      {
	 // Always grants the request; nothing is reserved, so ReturnResources has nothing to undo.
	 return true;
      }
     ///<summary>
     /// Place holder in support of pipe-line latency scheduler
     ///</summary>
      public override void ReturnResources()
      {
      }

      // Ignores the parameter data and repeat count, so nothing is written to the chip for this
      // block.
      public override void ReceiveData( ArrayList rarr, int repcount )
      {
      }
      public override ArrayList Code
      {
	 get
	 {
	    ArrayList retarr = new ArrayList();
	    Boolean first = true;
	    // Both branches emit the same lines, so the output depends only on each pin's direction
	    // and data type, not on RepCount.
	    if(RepCount == 1)
	    {
	       for(int index = 0; index < PinCount; index++)
	       {
		  if(((Pins[index] as BasePin).Direction == BasePin.PinDirection.Input)&&((Pins[index] as BasePin).Data == BasePin.PinData.Fix))
		  {
		     // The first fixed-point input gives 'TO name;' and every later one gets a leading
		     // comma. For example, fixed-point pins named A then B give 'TO A;' followed by ',TO
		     // B;'.
		     if(first){retarr.Add(@"TO "+(Pins[index] as BasePin).Name+@";");first = false;}
		     else{retarr.Add(@",TO "+(Pins[index] as BasePin).Name+@";");}
		  }
		  if(((Pins[index] as BasePin).Direction == BasePin.PinDirection.Input)&&((Pins[index] as BasePin).Data == BasePin.PinData.Float))
		  {
		     // A floating-point input emits its own four-line group and leaves first unchanged, so
		     // the comma prefix depends only on earlier fixed-point pins. Output pins emit
		     // nothing.
		     retarr.Add(@"float TO "+(Pins[index] as BasePin).Name+@";");
		     retarr.Add(@"fix _const_1_man_exporter# = dm(I7, m6);");
		     retarr.Add(@"fix _const_1_exp_exporter# = pm(I6, m5);");
		     retarr.Add(@"float _const_1# = mrf;");
		  }
	       }
	    }
	    else
	    {
	       for(int index = 0; index < PinCount; index++)
	       {
		  if(((Pins[index] as BasePin).Direction == BasePin.PinDirection.Input)&&((Pins[index] as BasePin).Data == BasePin.PinData.Fix))
		  {
		     if(first){retarr.Add(@"TO "+(Pins[index] as BasePin).Name+@";");first = false;}
		     else{retarr.Add(@",TO "+(Pins[index] as BasePin).Name+@";");}
		  }
		  if(((Pins[index] as BasePin).Direction == BasePin.PinDirection.Input)&&((Pins[index] as BasePin).Data == BasePin.PinData.Float))
		  {
		     retarr.Add(@"float TO "+(Pins[index] as BasePin).Name+@";");
		     retarr.Add(@"fix _const_1_man_exporter# = dm(I7, m6);");
		     retarr.Add(@"fix _const_1_exp_exporter# = pm(I6, m5);");
		     retarr.Add(@"float _const_1# = mrf;");
		  }
	       }
	    }
	    return retarr;
	 }
      }
   }
}
