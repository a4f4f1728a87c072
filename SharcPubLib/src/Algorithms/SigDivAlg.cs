/*
 * Defines a two-input block whose pins are labelled Divident and Divisor and whose result goes to
 * F0. Code loads the first input into y4. For each later input it loads that input into y0 and
 * then emits a fixed run of DIVS, DIVQ, a multiply and mode-bit lines that work on y4 and y0. Like
 * SigMulAlg, it forces the pin made at PinCount 2 to PM_static and reserves no memory.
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

   [Serializable, TreeToolBoxAtt("Arithmetic Operations"), Pins(2,1), AlgFriendlyName("Signal Divide"), PinNameAtt(new string[] {"Divident", "Divisor"}, new string[] {"Quotient"})]
   public class SigDivAlg : BaseSharcAlgorithm, RALDARENCtrls.IDiv, ISharcDSP, ISharc46xDSP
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
      
      public SigDivAlg()
      {
      }
      public SigDivAlg( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
         : base(info, context)
      {
      }
      // This is the same rule as in SigMulAlg: the pin created while PinCount is 2 gets PM_static
      // data, and all other pins keep the requested kind.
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
      public override System.Collections.ArrayList Code
      {
         get
         {

            ArrayList codeArr = new ArrayList();
            Boolean first = true;
            for (int i = 0; i < PinCount; i++)
            {
               if (((BasePin)Pins[i]).Direction == BasePin.PinDirection.Input)
               {
                  // The first input found in pin order is kept in y4. Every later input becomes a
                  // y0 load followed by the same step against y4.
                  if (first)
                  {
                     codeArr.Add(";y4 = " + ((BasePin)Pins[i]).Name + ";");
                     first = false;
                  }
                  else
                  {
                     codeArr.Add(";y0 = " + ((BasePin)Pins[i]).Name + ";");
                     // These five lines are fixed text, and only the pin name on the load before
                     // them varies. A third input would repeat them unchanged against the current
                     // y4.
                     codeArr.Add(";if (Bits(TSTAT, SRND)) b0 = 73744;");
                     codeArr.Add("DIVS 0, y0;");
                     codeArr.Add("DIVQ y4;");
                     codeArr.Add("y4 = y4 * y0;");
                     codeArr.Add(";Bits(MODE1, SRRFH | SRRFL) = 0;");
                           
                  }
               }
            } 
            // This line is appended even when there is no input pin, so the returned list is never
            // empty.
            codeArr.Add("F0 = y4;");
            return codeArr;
         }
      }
   }
}
