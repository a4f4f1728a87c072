/*
 * Defines a one-input block that outputs the absolute value of its signal. It asks for no memory
 * of any kind and always reports its resources as reserved. Its only real work is the assembly
 * text from Code, which loads each input into y0, applies abs to it, and leaves the result in F0.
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

   [Serializable(), TreeToolBoxAtt("Arithmetic Operations"), Pins(1,1), AlgFriendlyName("Abs Value"), PinNameAtt(new string[] {"Input"},new string[] {"Absolute Value"})]
   public class AbsValAlg : BaseSharcAlgorithm, RALDARENCtrls.IAbs, ISharcDSP, ISharc46xDSP
   {
      // All five memory-size properties return 0 because the emitted code uses only registers, so
      // the allocator gives this block no state, parameter or circular space.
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

      public AbsValAlg()
      {
      }
      public AbsValAlg( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
         : base(info, context)
      {
      }
      public override bool ReserveResources(int resources)
      {
         return true;
      }
      public override void ReturnResources()
      {
      }
      // When PinCount is 1 at the moment of the call, the requested data kind is replaced by
      // PM_static. At any other count the caller's choice goes straight to the base.
      public override BasePin MakePin(BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
      {
         if (this.PinCount == 1)
            data = BasePin.PinData.PM_static;

         return base.MakePin(dir, signal, data);
      }
      public override void ReceiveData(ArrayList dataarr, int repcount)
      {
      }

      public override System.Collections.ArrayList Code
      {
         get
         {
            ArrayList codeArr = new ArrayList();
            // Output pins are skipped, so only inputs emit lines. With no input the list is empty;
            // a second input would repeat the three lines and overwrite F0.
            for (int i = 0; i < PinCount; i++)
            {
               if (((BasePin)Pins[i]).Direction == BasePin.PinDirection.Input)
               {
                  codeArr.Add("y0 = " + ((BasePin)Pins[i]).Name + ";");
                  codeArr.Add("y0 = abs y0;");
                  codeArr.Add("F0 = y0;");
               }
            }
            return codeArr;
         }
      }
   }
}
