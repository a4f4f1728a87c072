/*
 * Defines a summing block. Code keeps a running total in register y4 and copies it to F0.
 * CalculateTF walks the input pins from index 1, combines their transfer-function arrays into one
 * result, and stores it on output pin 0, which pushes it on to the connected block. No memory is
 * requested, so every size property is 0.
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

   [Serializable, TreeToolBoxAtt("Arithmetic Operations"), Pins(1,1), AlgFriendlyName("Signal Add"), PinNameAtt(new string[] {"Add In","Add In"},new string[] {"Sum Result"})]
   public class SigMixAlg : BaseSharcAlgorithm, RALDARENCtrls.Basic_DSP.IAdderAlg, ISharcDSP, ISharc46xDSP
   {
      // Scratch arrays for CalculateTF. No value carries over between calls, because result is
      // reset to null at the start and data and state are rebuilt for each input.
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

      public SigMixAlg()
      {
      }
      public SigMixAlg( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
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
      // Assumes pin 0 is the output and pins 1 to RepCount are inputs. Any input whose TFarr is
      // null is skipped. If every input is skipped, pin 0 keeps its previous TFarr and nothing is
      // sent.
      public override void CalculateTF()
      {
         result = null;
         for (int i = 0; i < RepCount; i++)
         {
            if (((BasePin)Pins[i + 1]).TFarr != null)
            {
               data = new Analog.ComplexN.ComplexArr(((BasePin)Pins[i + 1]).TFarr.WArr);
               data += ((BasePin)Pins[i + 1]).TFarr;

               // result takes the frequency grid (WArr) of the first input that has data, so later
               // inputs are combined onto that grid.
               if (result == null)
                  result = new ComplexArr(data.WArr);

               state = new ComplexArr(data.WArr, 0.0);
               result += state * data;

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
                  // The first input loads the accumulator and later ones are added to it. For
                  // inputs A and B the lines are ;y4 = A;, ;y0 = B;, y4 = y4 + y0; and then F0 =
                  // y4;.
                  if (first)
                  {
                     codeArr.Add(";y4 = " + ((BasePin)Pins[i]).Name + ";");
                     first = false;
                  }
                  else
                  {
                     codeArr.Add(";y0 = " + ((BasePin)Pins[i]).Name + ";");
                     codeArr.Add("y4 = y4 + y0;"); 
                  }
               }
            }
            // This line is appended after the loop, so even a block with no inputs produces this
            // one line.
            codeArr.Add("F0 = y4;");
            return codeArr;
         }
      }
   }
}
