/*
 * Defines a block that subtracts each later input from the first. Code keeps the running
 * difference in y0, loads each further input into y4, subtracts it, and copies y0 to F0.
 * CalculateTF walks input pins 1 to RepCount and folds each non-null transfer-function array into
 * one result on the first input's grid. It then stores that result on pin 0 and sends it on. No
 * memory is requested.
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

   [Serializable, TreeToolBoxAtt("Arithmetic Operations"), Pins(1,1), AlgFriendlyName("Signal Subtract"), PinNameAtt(new string[] {"Input","Input"},new string[] {"Subtraction Result"})]
   public class SigSubAlg : BaseSharcAlgorithm, RALDARENCtrls.Basic_DSP.ISubAlg, ISharcDSP, ISharc46xDSP
   {
      // Scratch arrays for CalculateTF. result is cleared at the start of each call, and data and
      // state are rebuilt for every input.
      ComplexArr data, result, state;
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

      public SigSubAlg()
      {
      }
      public SigSubAlg( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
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
      public override void ReceiveData(ArrayList dataarr, int repcount)
      {
      }

      // Inputs with a null TFarr are skipped. When none has data, pin 0 keeps its old TFarr and
      // SendToOpposedPin is not called.
      public override void CalculateTF()
      {
         result = null;
         for (int i = 0; i < RepCount; i++)
         { 
            if (((BasePin)Pins[i + 1]).TFarr != null)
            {

               data = new Analog.ComplexN.ComplexArr(((BasePin)Pins[i + 1]).TFarr.WArr);
               data += ((BasePin)Pins[i + 1]).TFarr;

               if (result == null)
                  result = new ComplexArr(data.WArr);

               // state is built from data's grid and the value 0.0 (z^0, one at every point). Its
               // product with data is added into result for the first input and subtracted for
               // later ones.
               state = new ComplexArr(data.WArr, 0.0);
               result += (i == 0 ? 1.0 : -1.0) * state * data;
            }
         }
         if (result != null)
         {
            ((BasePin)Pins[0]).TFarr = result;
            ((BasePin)Pins[0]).SendToOpposedPin();
         }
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
                  // The registers are the reverse of the adder's: y0 holds the first input and y4
                  // each later one. Inputs A, B and C in pin order therefore give y0 = A - B - C
                  // before F0 = y0;.
                  if (first)
                  {
                     codeArr.Add(";y0 = " + ((BasePin)Pins[i]).Name + ";");
                     first = false;
                  }
                  else
                  {
                     codeArr.Add(";y4 = " + ((BasePin)Pins[i]).Name + ";");
                     codeArr.Add("y0 = y0 - y4;");
                  }
               }
            }
            codeArr.Add("F0 = y0;");
            return codeArr;
         }
      }
   }
}
