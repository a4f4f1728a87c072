/*
 * Produces the block-rate logic module's assembly listing and sends its current state value to the
 * processor. The Code getter builds a new list of listing lines on every call, and adds extra
 * `.VAR` lines when Dsp is an ISharc46xDSP. ReceiveData puts statevalue into a single float
 * package at address 0, which fits the one word that SizeParamMem reports.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Analog.BaseLib.Pin;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using Microsoft.VisualBasic;
using System.Runtime.CompilerServices;


namespace SharcPubLib
{
   [Serializable]
   [AlgFriendlyName("Logic Operations (Block)")]
   public class LogicAlgBlk : LogicAlg, IBlockAlg
   {
      /// <summary>
      /// One parameter word, the only slot that ReceiveData writes to.
      /// </summary>
      public override long SizeParamMem { [MethodImpl(MethodImplOptions.NoInlining)] get { return 1; } }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public LogicAlgBlk()
      {
      }

      /// <summary>
      /// Rebuilds the module from serialized design data by passing info and context straight to
      /// the base class.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public LogicAlgBlk(SerializationInfo info, StreamingContext context)
         : base(info, context)
      {
      }

      /// <summary>
      /// rarr and repcount are never read, so every call sends the same current statevalue whatever
      /// the caller passes.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public override void ReceiveData(ArrayList rarr, int repcount)
      {
         try
         {
            Analog.BaseLib.IC.FloatPackage pack = new Analog.BaseLib.IC.FloatPackage(this, Dsp, Text + "p0", 0, "Logic: Receive Data for ");
            pack.DoubleValue = statevalue;
            // Address 0 is the only offset inside the one-word size that SizeParamMem reports.
            pack.mode = 1;
            pack.address = 0;
            Dsp.Write(pack);
         }
         catch
         {
            // Every failure from building or writing the package becomes this
            // ArgumentOutOfRangeException, so callers never see the first exception or its type.
            throw (new System.ArgumentOutOfRangeException("", "Exception raised In Logic block; not able to receive sample count"));
         }
      }

      /// <summary>
      /// Lines that hold `{0}` or `{1}` are added as unformatted templates, while String.Format
      /// calls with no arguments give back their literal text unchanged.
      /// </summary>
      public override ArrayList Code
      {
         [MethodImpl(MethodImplOptions.NoInlining)]
         get
         {
            ArrayList arr;

            arr = new ArrayList();
            arr.Add(".VAR {0};");
            arr.Add(".VAR {0};");
            // On ISharc46xDSP targets the listing gains one more `.VAR` line here and one more at
            // the end, so the line count and positions differ between processor families.
            if (Dsp is ISharc46xDSP)
            {
                arr.Add(".VAR {0};");
            }
            arr.Add(String.Format(".DM_SEG SEG_DM;"));
            arr.Add(String.Format(".PM_SEG SEG_PMCODE;"));
            arr.Add(String.Format(".SEGMENT/DM SEG_DM;"));
            arr.Add(String.Format(".SEGMENT/PM SEG_PMCODE;"));
            arr.Add(String.Format(".ENDSEG;"));
            arr.Add(".GLOBAL {0};");
            arr.Add("{0} = DM(C{1}LgcAccA);");
            arr.Add(String.Format(".ENDMOD;"));
            arr.Add("");
            arr.Add("");
            arr.Add("");
            arr.Add("");
            arr.Add("");
            arr.Add("");
            arr.Add("");
            arr.Add("");
            arr.Add("");
            arr.Add("");
            arr.Add("" + Text + "");
            arr.Add("");
            arr.Add("" + Text + "");
            arr.Add("");
            arr.Add("" + Text + "");
            arr.Add("");
            arr.Add("" + Text + "");
            arr.Add("");
            arr.Add("" + Text + "");
            // Text, BlockSize and the jump text are joined with no separator, so Text "Logic1"
            // with BlockSize 64 gives "Logic164if stop_m <= start_m then jump Logic1".
            arr.Add("" + Text + "" + this.BlockSize.ToString() + "if stop_m <= start_m then jump " + Text + "");
            arr.Add("");
            arr.Add("");
            arr.Add("");
            arr.Add("");
            arr.Add("");
            arr.Add(Text + "");

            // This header and the three groups that follow are identical, so the same entry module
            // text appears four times in a row.
            arr.Add(".MODULE " + Text + "_entry;");
            arr.Add("" + Text + "" + this.BlockSize.ToString() + "if stop_m <= start_m then jump " + Text + "");
            arr.Add("");
            arr.Add("");
            arr.Add("");
            arr.Add("");
            arr.Add("");
            arr.Add(Text + "");

            arr.Add(".MODULE " + Text + "_entry;");
            arr.Add("" + Text + "" + this.BlockSize.ToString() + "if stop_m <= start_m then jump " + Text + "");
            arr.Add("");
            arr.Add("");
            arr.Add("");
            arr.Add("");
            arr.Add("");
            arr.Add(Text + "");

            arr.Add(".MODULE " + Text + "_entry;");
            arr.Add("" + Text + "" + this.BlockSize.ToString() + "if stop_m <= start_m then jump " + Text + "");
            arr.Add("");
            arr.Add("");
            arr.Add("");
            arr.Add("");
            arr.Add("");
            arr.Add(Text + "");

            arr.Add(".MODULE " + Text + "_entry;");
            arr.Add("" + Text + "" + this.BlockSize.ToString() + "if stop_m <= start_m then jump " + Text + "");
            arr.Add("");
            arr.Add("");
            arr.Add("");
            arr.Add("");
            arr.Add("");
            arr.Add("");
            arr.Add("");
            arr.Add(Text + "");
            arr.Add(Text + "");
            // Ends the listing with the same processor-dependent `.VAR` count as the start: two
            // lines, or three on ISharc46xDSP.
            arr.Add(".VAR {0};");
            if (Dsp is ISharc46xDSP)
            {
                arr.Add(".VAR {0};");
            }
            return arr;
         }
      }
   }
}
