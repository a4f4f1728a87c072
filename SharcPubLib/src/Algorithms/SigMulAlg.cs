/*
 * Defines a two-input multiply block. Code loads the first input into y4, multiplies it by each
 * later input loaded into y0, and leaves the product in F0. The block requests no memory and
 * always reports its resources as reserved.
 */
namespace SharcPubLib
{
   using System;
   using System.Collections;
   using System.Windows;
   using Analog.BaseLib.Pin;
   using Analog.BaseLib.Algorithm;
   using Analog.BaseLib.IC;
   using Analog.ComplexN;

   using Northwoods.Go;

   [Serializable(), TreeToolBoxAtt("Arithmetic Operations"), Pins(2,1), AlgFriendlyName("Signal Multiply"), PinNameAtt(new string[] {"Input","Input"},new string[] {"Multiplication Result"})]
   public class SigMulAlg : BaseSharcAlgorithm, RALDARENCtrls.IMult, ISharcDSP, ISharc46xDSP
   {
      public override long SizeState32Mem
      {
         get
         {
            return 0;
         }
      }
      public override long SizeState48Mem
      {
         get
         {
            return 0;
         }
      }
      public override long SizeParamMem
      {
         get
         {
            return 0;
         }
      }
      public override long SizeCirc32Mem
      {
         get
         {
            return 0;
         }
      }
      public override long SizeCirc48Mem
      {
         get
         {
            return 0;
         }
      }

      public SigMulAlg()
      {
      }
      public SigMulAlg( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
         : base(info, context)
      {
      }
      // The pin created while PinCount equals 2 is forced to PM_static data. Every other pin keeps
      // the kind the caller passed.
      public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
      {
         if (this.PinCount == 2)
            data = BasePin.PinData.PM_static;

         return base.MakePin(dir, signal, data);
      }
      public override bool ReserveResources(int resources)
      {
         return true;
      }
      public override void ReturnResources()
      {
      }
      public override void ReceiveData(ArrayList dataarr, int repcount)
      {
      }
      // Only input pins add lines. With no inputs the list holds just F0 = y4;.
      public override System.Collections.ArrayList Code
      {
         get
         {
            ArrayList codeArr = new ArrayList();
            // first marks the accumulator load. Inputs A and B produce ;y4 = A;, ;y0 = B;, y4 = y4
            // * y0; and finally F0 = y4;.
            Boolean first = true;
            for (int i = 0; i < PinCount; i++)
            {
               if (((BasePin)Pins[i]).Direction == BasePin.PinDirection.Input)
               {
                  if (first)
                  {
                     codeArr.Add(";y4 = " + ((BasePin)Pins[i]).Name + ";");
                     first = false;
                  }
                  else
                  {
                     codeArr.Add(";y0 = " + ((BasePin)Pins[i]).Name + ";");
                     codeArr.Add("y4 = y4 * y0;");
                  }
               }
            }
            codeArr.Add("F0 = y4;");
            return codeArr;
         }
      }
   }
}
