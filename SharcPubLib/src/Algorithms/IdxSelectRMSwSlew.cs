/*
 * Turns per-index compressor settings into parameter-memory packages for the DSP and generates the
 * block's SHARC assembly. ReceiveData takes a flat list of 37-value records, one per index, and
 * builds every index at once. ReceiveSingleBiQuad rebuilds one index at the same addresses. Both
 * derive a 34-point curve plus normalisation, time-constant and slew values from each record.
 * Parameter memory holds n normalisation factors, then the five log factors, then n time
 * constants, n slew values and n curve tables of 34 words. SetParamFlags must run before
 * ReceiveData for the log factor table to be written, and Code builds its address offsets and
 * register numbers from RepCount and the log table length.
 */
using System;
using System.Collections;
using System.Runtime;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;
using Northwoods.Go;
using RALDARENCtrls;
using Analog.BaseLib;
using Analog.BaseLib.Pin;
using Analog.BaseLib.IC;
using Analog.BaseLib.Algorithm;

namespace SharcPubLib
{
	/// <summary>
	/// Declares five inputs and two outputs; the pin order here is the order MakePin sees through
	/// PinCount.
	/// </summary>
	[Serializable]
	[PinNameAtt(new string[] {"Index Input", "Left Input", "Right Input", "Ext Detect Left", "Ext Detect Right"}, new string[] {"Compressed Left Output", "Compressed Right Output"}), Pins(5, 2), TreeToolBoxAtt ("RMS.Index Selectable"), AlgFriendlyName("Index Selectable RMS Compressor")]
	public class IdxSelectRMSwSlew : BaseSharcAlgorithm, IIndexSRMSDynamicsP, ISharcDSP, ISharc46xDSP, IBlockAlg
	{
		// Set by SetParamFlags and cleared once ReceiveData has written the log table, so that
		// table is written once per SetParamFlags call.
		protected bool PackAllParams;
		// Five constant factors written as one table; their count also sets the parameter size,
		// the memory offsets and several register numbers emitted by Code.
		protected double[] logcoeffs;
		private FloatArrayPackage logpack;
		// Recorded by ReceiveData as arr.Count / 37; ReceiveSingleBiQuad and Code compute their
		// offsets from RepCount instead.
		private int number_of_indices;

		public IdxSelectRMSwSlew ()
		{
			InitializeComponent ();
            logcoeffs = new double[] { 0.86858896, 1.0857362, 1.4476482666666666, 2.1714724, 4.3429448 };
		}

		// The deserialising path assigns the same five factors, so SizeParamMem and Code have them
		// after loading.
		public IdxSelectRMSwSlew (System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
			logcoeffs = new double[] { 0.86858896, 1.0857362, 1.4476482666666666, 2.1714724, 4.3429448 };
		}

		// Casts RepCount to int for callers that need an index count.
		public int  GetRepCount()
		{
			return (int)this.RepCount;
		}
		// Words per index curve; this matches the 34 values taken from each 37-value record.
		protected uint TableSize {
			get{
                return 34;

			}
			
		}
		// Eleven words of 32-bit state; the block reserves no 48-bit or circular memory.
		public override long SizeState32Mem {
			get {return 11;}
		}
		public override long SizeState48Mem {
			get {return 0;}
		}
		public override long SizeParamMem {
            // One log table, one curve per repetition, and three scalars per repetition; for
            // example, RepCount 4 gives 5 + 34*4 + 3*4 = 153 words.
            get { return logcoeffs.Length + TableSize * RepCount + 3 * RepCount; }
		}
		public override  long SizeCirc32Mem {
			get{ return 0;}
		}
		public override  long SizeCirc48Mem {
			get{ return 0;}
		}
		public override BasePin MakePin (BasePin.PinDirection dir, BasePin.PinSignal signal, BasePin.PinData data)
		{
			// Pins created while PinCount is 0, 3 or 4 get Circular data whatever the caller asked
			// for; all other pins keep the requested data kind.
			if (PinCount == 0 | PinCount == 3 | PinCount == 4) {

				data = BasePin.PinData.Circular;
			}
			
			return base.MakePin (dir, signal, data);
		}
		// Arms ReceiveData to write the log factor table on its next call.
		public override void SetParamFlags ()
		{
			PackAllParams = true;
		}
		
		// Rebuilds one index from a single 37-value record and writes it at once, using RepCount
		// as the index count for addresses.
		public  void  ReceiveSingleBiQuad(ArrayList arr, int index)
		{
			FloatArrayPackage pkggraph = new FloatArrayPackage(this, Dsp, Text + index.ToString() + "_xfer", (int)TableSize);
			// Takes record entries 1 to 34; entry 0 is never read.
			pkggraph.DoubleValues = (double[])arr.GetRange(1, 34).ToArray(typeof(double));
			// Slot 33 would hold record entry 34, which is also the normalisation input read
			// below; it is zeroed in the curve.
			pkggraph.DoubleValues[33] = 0;
			pkggraph.mode = 1;
			// The curve goes after the log table and three RepCount-long scalar sections; for
			// example, RepCount 4 and index 1 give 5 + 12 + 34 = 51.
			pkggraph.address = (uint)(logcoeffs.Length + 3 * RepCount  + (int)(TableSize * index));
			pkggraph.protocol = 0;
			FloatPackage[] pkgn = new FloatPackage[2];
			FixInt32Package[] pkgtc = new FixInt32Package[1];
			// Example: entry 34 = -3 at FS 48000 gives an exponent of about -6.25e-6, so 10^x is
			// about 1 - 1.44e-5 and norm_dB is about 1.44e-5. The 1E-06 keeps FS 0 from dividing
			// by zero.
			double norm_dB = 1 - Math.Pow(10, (double)arr[34] / (10 * (FS + 1E-06)));//norm factor - inverse
			norm_dB = Math.Abs(norm_dB);//needs to be abs because the slew limit must be positive
			pkgn[0] = new FloatPackage(this, Dsp, Text + index.ToString() + "UN", -1, "arBuildDate");
			pkgn[0].mode = 1;
			// Normalisation factors occupy the first RepCount words, one per index.
			pkgn[0].address = (uint)index;
			pkgn[0].protocol = 0;
			pkgn[0].DoubleValue = norm_dB;

			// Converts milliseconds to samples and truncates toward zero; for example, 10 ms at
			// 48000 Hz gives 480.
			double tc = (int)(FS * (double)arr[35] / 1000.0);//milliseconds
			pkgtc[0] = new FixInt32Package(this, Dsp, Text + index.ToString() + "C", 32, 0, -1, "culvstring");//standard time constnt
			pkgtc[0].mode = 1;
			// Time constants start just past the normalisation factors and the log table.
			pkgtc[0].address = (uint)(RepCount + logcoeffs.Length + index);
			pkgtc[0].protocol = 0;
			pkgtc[0].DoubleValue = tc;


			// Per-sample slew value; for example, 24 at FS 48000 gives 0.0005.
			double slew = (double)arr[36] / (FS + 1E-06);//divide by 0 protection.

            pkgn[1] = new FloatPackage(this, Dsp, Text + index.ToString() + "F", -1, "factor");// norm factor slew upper limit (decay.)
			pkgn[1].mode = 1;
			pkgn[1].address = (uint)(2 * RepCount + logcoeffs.Length + index);
			pkgn[1].protocol = 0;
			pkgn[1].DoubleValue = slew;

			// Writes the scalars first, then the time constant, then the curve.
			Dsp.Write(pkgn);
			Dsp.Write(pkgtc);
            Dsp.Write(pkggraph);
        }

		// Splits arr into 37-value records, one per index, builds every package, and writes them
		// only when repcount is 0.
		public override void ReceiveData (ArrayList arr, int repcount)
		{
            const int tablelength = 34;
			// Integer division ignores a trailing partial record; for example, 80 entries give 2
			// indices, and fewer than 37 give none.
			int number_of_indices = (int)(arr.Count / 37);
			this.number_of_indices = number_of_indices;

            ArrayList currentarray = new ArrayList();
			ArrayList currentgraphdata = new ArrayList();
            // Holds two values per index, filled through k in turn: the normalisation factor at 2i
            // and the slew value at 2i+1.
            FloatPackage[] pkgn = new FloatPackage[2*number_of_indices];
			FixInt32Package[] pkgtc = new FixInt32Package[number_of_indices];
			FloatArrayPackage[] pkggraph = new FloatArrayPackage[number_of_indices];
			if (PackAllParams) {
				// Placed at address n, directly after the n normalisation factors.
				logpack = new FloatArrayPackage(this, Dsp, Text +  "__Logftable", logcoeffs.Length);
				logpack.FriendlyName = "Log Factor Table Values";
				logpack.mode = 1;
				logpack.address = (uint)(number_of_indices);
				logpack.DoubleValues = logcoeffs;
                Dsp.Write(logpack);

                PackAllParams = false;
			}

		    int k = 0;
			
			for (int i = 0; i < number_of_indices; i++)
			{
                currentarray = arr.GetRange(i * 37, 37);

                pkggraph[i] = new FloatArrayPackage(this, Dsp, Text + i.ToString() + "_xfer", tablelength);
                pkggraph[i].DoubleValues = (double[])currentarray.GetRange(1, 34).ToArray(typeof(double));
                pkggraph[i].DoubleValues[33] = 0;
                pkggraph[i].mode = 1;
                // For example, with 2 indices the curves start at 5 + 6 = 11, so index 1 sits at
                // 45.
                pkggraph[i].address = (uint)((int)logcoeffs.Length + 3 * number_of_indices) + (uint)i * TableSize;
                pkggraph[i].protocol = 0;


				// Same derivation as in ReceiveSingleBiQuad, using this record's entry 34.
				double norm_dB = 1 - Math.Pow(10, (double)currentarray[34] / (10 * (FS + 1E-06)));//norm factor - inverse
				norm_dB = Math.Abs(norm_dB);//needs to be abs because the slew limit must be positive
				pkgn[k] = new FloatPackage (this, Dsp, Text + i.ToString() + "UN", -1, "arBuildDate");
				pkgn[k].mode = 1;
				pkgn[k].address = (uint)i;
				pkgn[k].protocol = 0;
				pkgn[k].DoubleValue = norm_dB;
			    k++;
				
				
				double tc = (int)(FS * (double)currentarray[35] / 1000.0);//milliseconds
				// Unlike the single-index path, this package gets null in place of Dsp and 28
				// instead of 32, and no protocol is set on it.
				pkgtc[i] = new FixInt32Package(this, null, Text + i.ToString() + "C", 28, 0);//standard time constnt
                pkgtc[i].mode = 1;
                pkgtc[i].address = (uint)(number_of_indices + logcoeffs.Length + i);
				pkgtc[i].DoubleValue = tc;
				

				// Same derivation as in ReceiveSingleBiQuad, using this record's entry 36.
				double slew = (double)currentarray[36] / (FS + 1E-06);//divide by 0 protection.
				pkgn[k] = new FloatPackage(this, Dsp, Text + i.ToString() + "F", -1, "factor");// norm factor slew upper limit (decay.)
				pkgn[k].mode = 1;
				pkgn[k].address = (uint)(2 * number_of_indices + logcoeffs.Length + i);
				pkgn[k].protocol = 0;
				pkgn[k].DoubleValue = slew;
			    k++;
			}
            // For any other repcount the packages are built but nothing is written, although the
            // log table may already have gone out above.
            if (repcount == 0)
            {
                Dsp.Write(pkggraph);
                Dsp.Write(pkgtc);
                Dsp.Write(pkgn);
            }
		
			
		}

        // Builds the block's assembly text line by line; labels and memory symbols are prefixed
        // with Text so several instances can share one program.
        public override ArrayList Code
        {
            get
            {
                ArrayList codetext = new ArrayList();
                
                // The macro includes are only pulled in when assembling for SHARC.
                codetext.Add("#ifdef __ADSPSHARC__");
                codetext.Add("#include <macros/include_all.h>");
                codetext.Add("#include <macros/core/abs_rnd.h>");

                codetext.Add("#include <example_macros/table_utilities.h>");
                codetext.Add("#include <example_macros/delay_setup.h>");
                codetext.Add("#include <example_macros/ff1.h>");
                codetext.Add("#include <example_macros/ff1p.h>");
                codetext.Add("#include <example_macros/fdep_nocirc_fsub.h>");
                codetext.Add("#include <example_macros/fdep_nocirc_fadd.h>");
                codetext.Add("#include <example_macros/fmatinv_xfb.h>");
                codetext.Add("#include <example_macros/fmpy_xfx.h>");
                codetext.Add("#include <example_macros/tc_states_Nt_to_fN.h>");
                codetext.Add("#include <example_macros/fdep_nocirc_fmac_imm.h>");
                codetext.Add("#include <example_macros/fdep_nocirc_fmpy_imm.h>");
                codetext.Add("#endif");
                // Integer division; for example, BlockSize 64 gives 64 / 2 - 1 = 31.
                codetext.Add("MY_TABLE_LENGTH = " + ((this.BlockSize) / 2 - 1).ToString() + ";");
                codetext.Add("");
                codetext.Add("__" + Text + "_IdxDynSelector_compCode:");
                // Stores R7 and M9 into the two per-instance constant slots, which are read back
                // and tested after the exit label.
                codetext.Add("DM(__" + this.Text + "_Size16Instance_lGRconst_Const) = R7;");
                codetext.Add("DM(__" + this.Text + "_Size16Instance_rGRconst_Const)=M9;");

                codetext.Add("SetFlag2(RESET);");

                codetext.Add("	I1 = __" + Text + "_Size16Instance_GR_Table_currentindex;");
                codetext.Add("   	I2 = __" + Text + "_Size16Instance_Gain_Dynamics_Table_currenttable;");
                codetext.Add("   	I3 = __" + Text + "_Size16Instance_Gain_Dynamics_stateandparams_currenttable;");
                codetext.Add("	L1=0;");
                codetext.Add("	L2=0;");
                codetext.Add("	L3=0;");


                codetext.Add("	SETUP_2XFB(__" + Text + "_Size16Instance_gr , __" + Text + "_Size16Instance_compressiondB, __" + Text + "_Size16Instance_gr);");


                codetext.Add("   R9 = DM(__" + this.Text + "_Size16Instance_logtable);");
                codetext.Add("   R10 =  -1*MY_TABLE_LENGTH;");

                // Offsets I1 by the log table length, then masks the result with R4 to choose
                // between the two load paths below.
                codetext.Add("   R7 = I1 + " + logcoeffs.Length.ToString() + ";");
                codetext.Add("   R7 = PASS R7;");
                codetext.Add("   R1 = R7 AND R4;");
                codetext.Add("   R1 = PASS R1;");

                codetext.Add("   if ne jump __" + Text + "_IdxDynSelector_lowslewload;");

                // With a zero mask, loads R5 and R6 through I4 from I1 + D1, with L4 set to the
                // curve length.
                codetext.Add("   R7 = I1 + D1;");
                codetext.Add("   I4 = R7;");
                codetext.Add("   L4 = " + TableSize.ToString() + ";");
                codetext.Add("   R5 = DM(I4, M9);");
                codetext.Add("   R6 = DM(I4, M9);");
                codetext.Add("   jump __" + Text + "_IdxDynSelector_lowslewskip;");


                // With a nonzero mask, points I4, M13, I6, M12, I7, I10 and I9 at offsets from I1
                // before running the inverse-lookup macro.
                codetext.Add("__" + Text + "_IdxDynSelector_lowslewload:");
                codetext.Add("   R7 = I1 + D0;");
                codetext.Add("   I4 = R7;");
                codetext.Add("   R7 = I1 + D2;");
                codetext.Add("   M13 = R7;");


                // The offsets follow RepCount, so the emitted text changes with it; for example,
                // RepCount 4 gives I1 + 4, I1 + 2*4 and I1 + 3*4.
                codetext.Add("   R7 = I1 + " + RepCount.ToString() + ";");
                codetext.Add("   I6 = R7;");





                codetext.Add("   L4 = " + TableSize.ToString() + ";");
                codetext.Add("   R5 = DM(I4,M9);");
                codetext.Add("   R6 = DM(I4,M9);");
                codetext.Add("   R7 = I1 + 2*" + RepCount.ToString() + ";");
                codetext.Add("   M12 = R7;");
                codetext.Add("   I7 = I1 + 3*" + RepCount.ToString() + ";");

                codetext.Add("   R7  = I7 + D0;");

                codetext.Add("   I10= R7;");

                codetext.Add("   R7 = I7 + D1;");
                codetext.Add("   I9 = R7;");
                codetext.Add("   GENERATE_INVERSE_LOOKUP_DOUBLETABLE_WITHEXCITER_B;");

                codetext.Add("__" + Text + "_IdxDynSelector_lowslewskip:");


                codetext.Add("GENERATE_DEPENDENT_INVERSELOOKUP_DOUBLETABLE;");


                codetext.Add("DM(__" + Text + "_Size16Instance_gr + 1) = R0;");

                codetext.Add("GENERATE_BILINEAR_INTERP_N_NONUNIFORM(__" + Text + "_Size16Instance_lGRconst_Const, __" + Text + "_Size16Instance_rGRconst_Const);");

                codetext.Add("R15 =  DM(__" + Text + "_Size16Instance_gr+1); //few remain? replace this if lots of regs required");

                codetext.Add("   GENERATE_INVERSE_LOOKUP_DOUBLETABLE;");

                // When R8 is zero, it is reloaded from the gr pair with a temporary length of 2,
                // and L13 is then cleared again.
                codetext.Add("   R8 = PASS R8;");
                codetext.Add("   if ne jump __" + Text + "_IdxDynSelector_endbranch_02;");
                codetext.Add("   I13 = __" + Text + "_Size16Instance_gr;");
                codetext.Add("   L13 = 2;");
                codetext.Add("   R8 = DM(I13,M9);");
                codetext.Add("   L13 = 0;");

                codetext.Add("__" + Text + "_IdxDynSelector_endbranch_02:");

                codetext.Add("   FADD(R8, R6, R1);");
                codetext.Add("   FMUL(R0, R1, R10);");
                codetext.Add("   FMUL(M13,R15, R11);");
                codetext.Add("   FMUL(M13, R11, R12);");
                codetext.Add("   FSUB(R12, R0, R13);");
                // R8 is replaced by R13 only when the comparison is not less-or-equal; otherwise
                // R8 is kept.
                codetext.Add("   FCOMP(R8, R13);");
                codetext.Add("   if le jump __" + Text + "_IdxDynSelector_endbranch_01;");
                codetext.Add("   FMOV(R13,R8);");

                codetext.Add("__" + Text + "_IdxDynSelector_endbranch_01:");
                codetext.Add("   FSUBR(R12, R0, R1);");
                codetext.Add("   FMUL(M13, R8, R10);");
                codetext.Add("   FADD(R8, R2, R11);");
                codetext.Add("   FADD(R11, R10, R4);");
                codetext.Add("   LR7_FMOV = DM(__" + Text + "_Size16Instance_gr);");
                codetext.Add("   M5 = R7;");
                codetext.Add("   R7 = R7 or M6;");
                codetext.Add("   FOUT R7;");
                codetext.Add("   DM(__" + Text + "_Size16Instance_gr) = R4;");
                // Masks R5 with R3 to choose R4: zero when the mask is empty, otherwise the second
                // gr word.
                codetext.Add("   R7 = R5 and R3;");

                codetext.Add("   R7 = pass R7;");
                codetext.Add("   if ne jump __" + Text + "_IdxDynSelector_lrmerge;");
                codetext.Add("   R4 =0;");
                codetext.Add("   jump __" + Text + "_IdxDynSelector_Exitenv;");
                codetext.Add("__" + Text + "_IdxDynSelector_lrmerge:");
                codetext.Add("   R4 = DM(__" + Text + "_Size16Instance_gr+1);");


                codetext.Add("__" + Text + "_IdxDynSelector_Exitenv:");

                // Resets the working index, modify and length registers so they start from zero
                // after this block.
                codetext.Add("   R9 = 0;");

                codetext.Add("   R10 = 1;");
                codetext.Add("   I1=0;");
                codetext.Add("   M12 =0;");
                codetext.Add("   M13=0;");
                codetext.Add("   I9=0;");
                codetext.Add("   I10=0;");
                codetext.Add("   I6=0;");
                codetext.Add("   I4=0;");
                codetext.Add("   I7=0;");
                codetext.Add("   I2=0;");
                codetext.Add("   I3=0;");
                codetext.Add("   I5=0;");
                codetext.Add("   M10=0;");
                codetext.Add("   M11=0;");
                codetext.Add("   M12=0;");







                codetext.Add("   I1=0;");
                codetext.Add("   I2=0;");
                codetext.Add("   I3=0;");
                codetext.Add("   I4=0;");
                codetext.Add("   L1=0;");
                codetext.Add("   L2=0;");
                codetext.Add("   L3=0;");
                codetext.Add("   L4=0;");


                // Each of these guarded reads runs only when the stored value is nonzero; a zero
                // jumps straight to its label.
                codetext.Add("   R7 = DM(__" + Text + "_Size16Instance_lGRconst_Const);");
                codetext.Add("   R7 = PASS R7;");
                codetext.Add("   if eq jump __" + Text + "_gr_const_done;");
                // Register numbers are computed from the table length; five factors give L6 and
                // I6.
                codetext.Add("   L" + ((int)(logcoeffs.Length + 1)).ToString() + " = 0;");
                codetext.Add("   I" + ((int)(logcoeffs.Length + 1)).ToString() + " = R7;");
                codetext.Add("   R7 = PM(I" + ((int)(logcoeffs.Length + 1)).ToString() + ",M9);");


                codetext.Add("__" + Text + "_gr_const_done:");

                codetext.Add("   R7 = DM(__" + this.Text + "_Size16Instance_logtable);");
                codetext.Add("   R7 = PASS R7;");
                codetext.Add("   if eq jump __" + Text + "_logtablenotdone;");
                // Five factors give L5 and I5 here.
                codetext.Add("   L" + logcoeffs.Length.ToString() + "= 0;");
                codetext.Add("   I" + logcoeffs.Length.ToString() + "=R7;");
                codetext.Add("   R7 = PM(I" + logcoeffs.Length.ToString() + ",M9);");
                codetext.Add("__" + Text + "_logtablenotdone:");

                codetext.Add("   R7 = DM(__" + Text + "_Size16Instance_rGRconst_Const);");
                codetext.Add("   R7 = PASS R7;");
                codetext.Add("   if eq jump __" + Text + "_gr_const_done_01;");
                // The register number grows with RepCount; for example, RepCount 4 gives 5 + 8 =
                // 13, so L13 and I13.
                codetext.Add("   L" + (logcoeffs.Length + 2 * RepCount).ToString() + "= 0;");
                codetext.Add("   I" + (logcoeffs.Length + 2 * RepCount).ToString() + " =R7;");
                codetext.Add("   R7 = PM(I" + (logcoeffs.Length + 2 * RepCount).ToString() + ",M9);");
                codetext.Add("__" + Text + "_gr_const_done_01:");

                codetext.Add("   R7 = DM(__" + this.Text + "_Size16Instance_logtable);");
                codetext.Add("   R7 = PASS R7;");
                codetext.Add("   if eq jump __" + Text + "_logtablenotdone_01;");
                codetext.Add("   L" + ((int)(logcoeffs.Length + 2 * RepCount)).ToString() + "= 0;");
                codetext.Add("   I" + ((int)(logcoeffs.Length + 2 * RepCount)).ToString() + "=R7;");
                codetext.Add("   R7 = PM(I" + ((int)(logcoeffs.Length + 2 * RepCount)).ToString() + ",M9);");
                codetext.Add("__" + Text + "_logtablenotdone_01:");
                codetext.Add("   I1=0;");
                codetext.Add("   I2=0;");
                codetext.Add("   I3=0;");
                codetext.Add("   I4=0;");
                codetext.Add("   L1=0;");
                codetext.Add("   L2=0;");
                codetext.Add("   L3=0;");
                codetext.Add("   L4=0;");

                codetext.Add("   L" + logcoeffs.Length.ToString() + "  = 0;");
                codetext.Add("   L" + (logcoeffs.Length + 2 *RepCount).ToString()+ " = 0;");

                // Initialises the right and left TempY states, clearing L13 after each macro.
                codetext.Add("   FINIT_MATINV_AFF(__" + Text + "_Size16Instance_rGRconst_TempY, __" + Text + "_Size16Instance_rGRconst_TempY, __" + Text + "_Size16Instance_rGRconst_TempY, __" + Text + "_Size16Instance_rGRconst_TempY);");
                codetext.Add("   L13 = 0;");

                codetext.Add("   FINIT_MATINV_AFF(__" + Text + "_Size16Instance_lGRconst_TempY, __" + Text + "_Size16Instance_lGRconst_TempY, __" + Text + "_Size16Instance_lGRconst_TempY, __" + Text + "_Size16Instance_lGRconst_TempY);");
                codetext.Add("   L13 = 0;");

                codetext.Add("   L4 = 0;");

                // Sets up both delay lines starting at their last sample; for example, BlockSize
                // 64 gives an offset and repeat count of 63.
                codetext.Add("	SETUP_2XIFB_REPEAT((__" + Text + "_Size16Instance_rms_delayline + "  + (BlockSize -1) + "), (__" + Text + "_Size16Instance_rms_states+0),  (" + (this.BlockSize - 1).ToString() + "));");
                codetext.Add("	SETUP_2XIFB_REPEAT((__" + Text + "_Size16Instance_lms_delayline + "  + (BlockSize - 1) + "), (__" + Text + "_Size16Instance_lms_states+0),  (" + (this.BlockSize - 1).ToString() + "));");



                return codetext;
            }
        }


    }
}
