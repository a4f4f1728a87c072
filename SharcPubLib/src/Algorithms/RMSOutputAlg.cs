/*
 * Defines a single-input RMS output block. It sends two things to the DSP's parameter memory: a
 * target coefficient derived from the incoming time-constant value, and a fixed table of log
 * coefficients. It also emits assembly that stores working registers and those coefficients into
 * memory through i3. ReceiveData builds both packages on every call but writes them only when
 * repcount is 0. ReceiveData_tcval recomputes only the target and always writes it. SizeParamMem
 * reserves one word for the target plus one word per log coefficient, which matches the package
 * addresses 0 and 1.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;

using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;


namespace SharcPubLib
{
   /// <summary>
   /// Reports the RMS level in dBFS
   /// </summary>
   [Serializable()]
   [Analog.BaseLib.Algorithm.AlgFriendlyName("RMS Output")]
   [Analog.BaseLib.Algorithm.TreeToolBoxAtt("Arithmetic Operations.RMS")]
   [Analog.BaseLib.Algorithm.PinsAttribute(1, 1)]
   [Analog.BaseLib.Algorithm.PinNameAtt(new string[] { "Signal" }, new string[] { "RMS Out" })]
   public class RMSOutputAlg : BaseSharcAlgorithm, RALDARENCtrls.IRMSWithTC, ISharcDSP, ISharc46xDSP
   {
      /// <summary>
      /// The coefficients used for the inner log function loop calculations.
      /// </summary>
      protected double[] logcoeffs;
      /// <summary>
      /// The package to hold the incoming RMS coefficient target value.
      /// </summary>
      private FloatPackage packarr;

      /// <summary>
      /// Gets the size that the state memory requires.
      /// </summary>
      /// <value>The size of the state memory.</value>
      public override long SizeState32Mem { get { return 1; } }
      /// <summary>
      /// Gets the size that the state memory requires.
      /// </summary>
      /// <value>The size of the state memory.</value>
      public override long SizeState48Mem { get { return 0; } }
      /// <summary>
      /// Gets the size that the param memory requires.
      /// </summary>
      /// <value>The size of the param memory.</value>
      public override long SizeParamMem { get { return logcoeffs.Length + 1; } }
      /// <summary>
      /// Gets the size that the circ32 storage requires.
      /// </summary>
      /// <value>The size of the circ32 memory.</value>
      public override long SizeCirc32Mem { get { return 0; } }
      /// <summary>
      /// Gets the size that the circ48 storage requires.
      /// </summary>
      /// <value>The size of the circ48 memory.</value>
      public override long SizeCirc48Mem { get { return 0; } }

      /// <summary>
      /// Initializes a new instance of the <see cref="RMSOutputAlg"/> class.
      /// </summary>
      public RMSOutputAlg()
         : base()
      {
         // The field has no initializer, so each constructor must fill it. SizeParamMem and Code
         // read its Length, and the five entries give a parameter size of 5 + 1 = 6 words.
         this.logcoeffs = new double[] { 0.86858896, 1.0857362, 1.4476482666666666, 2.1714724, 4.3429448 };
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="RMSOutputAlg"/> class.
      /// </summary>
      /// <param name="info">A class containing all the information required to serialize or deserialize an instance of the class.</param>
      /// <param name="context">A structure that contains the source and destination of the serialized stream specified by info.</param>
      public RMSOutputAlg(SerializationInfo info, StreamingContext context)
         : base(info, context)
      {
         // Assigned again here because deserialization runs this constructor instead of the
         // default one. Without it, logcoeffs would not be set by this class, and SizeParamMem and
         // Code would have no table to read.
         this.logcoeffs = new double[] { 0.86858896, 1.0857362, 1.4476482666666666, 2.1714724, 4.3429448 };
      }

      /// <summary>
      /// Reserves the resources.
      /// </summary>
      /// <param name="b">The bit width of the full SHARC DSP assembly.</param>
      /// <returns>True if the DSP has enough resources to use the algorithm and false otherwise.</returns>
      public override bool ReserveResources(int b)
      {
         // Always reports success without reserving anything, so ReturnResources has nothing to
         // release.
         return true;
      }
      /// <summary>
      /// Returns the resources.
      /// </summary>
      public override void ReturnResources()
      {
      }

      /// <summary>
      /// Receives the data values that will be required to generate the runtime file.
      /// </summary>
      /// <param name="dataarr">The array list containing the effective data for all effective pins.</param>
      /// <param name="repcount">
      /// As a code generation algorithms repcount is zero.
      /// As a data generation algorithm repcount goes from 0 to repcount - 1.
      /// </param>
      public override void ReceiveData(ArrayList dataarr, int repcount)
      {
         // Unboxes the first pin value as a double. This cast throws if the boxed value is another
         // type, such as an int.
         double RMSVal = (double)dataarr[0];
         // Maps the value through 1 - 10^(RMSVal / (10 * FS)). For example, RMSVal = -480 and FS =
         // 48000 give an exponent of -0.001, 10^-0.001 ≈ 0.99770, and Ret ≈ 0.00230. An RMSVal of
         // 0 gives 0.
         double Ret = 1.0 - Math.Pow(10.0, RMSVal / (10.0 * FS));
         // A positive RMSVal makes 10^x exceed 1 and Ret negative, so the sign is dropped and the
         // stored value is never negative.
         Ret = Math.Abs(Ret);
         // Named from the block's Text so each instance gets its own package. The field is
         // replaced on every call.
         packarr = new FloatPackage(this, Dsp, Text + "_RMSTarVal", -1, "Used by the RMS Output algorithm for the Target RMS Value (normally above 0 volume).");
         packarr.mode = 1;
         packarr.DoubleValue = Ret;
         // The target sits at address 0, ahead of the coefficient table, which starts at address
         // 1.
         packarr.address = 0;
         // For repcount values other than 0 the package is built but never sent.
         if (repcount == 0)
            Dsp.Write(packarr);
         FloatArrayPackage ldpackarr = new FloatArrayPackage(this, Dsp, Text + "_RMSLogCoeffs", logcoeffs.Length);
         ldpackarr.FriendlyName = "Log Coefficients";
         ldpackarr.mode = 1;
         ldpackarr.address = 1;
         ldpackarr.DoubleValues = logcoeffs;
         if (repcount == 0)
            Dsp.Write(ldpackarr);
      }

      /// <summary>
      /// Receives the runtime data value.
      /// </summary>
      /// <param name="dataarr">The array list containing the runtime data.</param>
      /// <param name="repcount">The repcount.</param>
      public void ReceiveData_tcval(ArrayList dataarr, int repcount)
      {
         // Uses the same formula as ReceiveData but writes unconditionally and does not resend the
         // log coefficients. The repcount argument is unused.
         double RMSVal = (double)dataarr[0];
         double Ret = 1.0 - Math.Pow(10.0, RMSVal / (10.0 * FS));
         Ret = Math.Abs(Ret);
         packarr = new FloatPackage(this, Dsp, Text + "_RMSTarVal", -1, "Used by the RMS Output algorithm for the Target RMS Value (normally above 0 volume).");
         packarr.mode = 1;
         packarr.DoubleValue = Ret;
         packarr.address = 0;
         Dsp.Write(packarr);
      }

      /// <summary>
      /// Gets the algorithms code to be inserted into the SHARC.
      /// </summary>
      /// <value>The code.</value>
      public override ArrayList Code
      {
         get
         {
            ArrayList retarr;

            retarr = new ArrayList();
            // Output pins are skipped, so the sequence is emitted once per input pin. With one
            // input that is exactly one copy, and with no inputs the list stays empty.
            for (int i = 0; i < PinCount; i++)
            {
               if ((Pins[i] as BasePin).Direction == BasePin.PinDirection.Output) continue;
               // Makes the pin name usable in the assembly as an alias for i7.
               retarr.Add("#define _" + (Pins[i] as BasePin).Name + "_ (i7)");
               retarr.Add("");
               // Copies I7 into i3 and sets m2 to 1, so each dm(i3,m2) store writes one word and
               // then advances i3 by one.
               retarr.Add("i3 = I7;");
               retarr.Add("m2 = 1;");
               retarr.Add("dm(i3,m2) = f0;");
               retarr.Add("dm(i3,m2) = f1;");
               retarr.Add("dm(i3,m2) = f2;");
               retarr.Add("dm(i3,m2) = f4;");
               retarr.Add("dm(i3,m2) = f5;");
               // The hardware loop runs logcoeffs.Length times, 5 with the default table, copying
               // one pm word per pass through r3. The label includes Text so several RMS blocks in
               // one program do not clash.
               retarr.Add("lcntr = " + logcoeffs.Length + ", do " + Text + "_rmslogparammemdmcoeffloop until lce;");
               retarr.Add("r3 = pm(m0,i2);");
               retarr.Add("dm(i3,m2) = r3;");
               retarr.Add(Text + "_rmslogparammemdmcoeffloop: nop;");
               retarr.Add("dm(i3,m2) = f6;");
               retarr.Add("dm(i3,m2) = f14;");
               retarr.Add("dm(i3,m2) = m6;");
               retarr.Add("dm(i3,m2) = m7;");
               retarr.Add("dm(i3,m2) = m13;");
            }
            return retarr;
         }
      }
   }
}
