/*
 * Builds a block-processing triangle-wave generator for a SHARC-family target as assembly source.
 * ReserveResources stores the target processor's global block size in the inherited blockSize
 * field and then defers to the base reservation. The Code getter emits one string per assembly
 * line and derives buffer sizes and loop counts from BlockSize. Every label gets the instance's
 * Text as a suffix, so several instances can share one program. When the target implements
 * ISharc46xDSP, extra nop lines are added at fixed points.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Collections;
using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;
using System.Windows.Forms;

namespace SharcPubLib
{
	#region Code Generation
	/// <summary>
	/// Serializable, with a matching deserialization constructor, so the block can be saved and
	/// restored with the rest of the design.
	/// </summary>
	[Serializable]
    [AlgFriendlyName("Triangle - Wave(Block)")]
	public class TriWavGenBlk : TriWavGen, IBlockAlg
	{
		/// <summary>
		/// Reports five 32-bit words of state memory, the same count reserved by the
		/// STATE_STRUC_ADDR .var emitted in Code.
		/// </summary>
		public override  long SizeState32Mem {[MethodImpl(MethodImplOptions.NoInlining)] get {return 5;}}
		/// <summary>
		/// Reports four words of parameter memory.
		/// </summary>
		public override  long SizeParamMem {[MethodImpl(MethodImplOptions.NoInlining)] get {return 4;} }	
		
		[MethodImpl(MethodImplOptions.NoInlining)] 
        public TriWavGenBlk() : base()
		{
		}

		/// <summary>
		/// Restores everything through the base deserialization constructor, since this class adds
		/// no fields of its own.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] 
        public TriWavGenBlk(SerializationInfo info, StreamingContext context) : base(info, context) 
		{		
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)] 
        public override bool ReserveResources(int a)
		{
			// The cast throws InvalidCastException if Dsp is not a BaseSharcIC, so this block can
			// only be reserved on such a processor.
			blockSize = ((BaseSharcIC) Dsp).GlobalBlockSize;
			// Returns the base reservation result unchanged.
			return base.ReserveResources (a);
		}

		/// <summary>
		/// Builds a new ArrayList on every read, so the emitted text always reflects the current
		/// BlockSize, Text and target type.
		/// </summary>
		public override  ArrayList Code {
			[MethodImpl(MethodImplOptions.NoInlining)] 
            get
			{

				ArrayList alCode = new ArrayList();

				alCode.Add(".section/pm seg_pmsco;");
				alCode.Add("    nop;");
				alCode.Add("    nop;"); 
				// Adds a third nop only for the ISharc46xDSP family.
				if (Dsp is ISharc46xDSP)
					alCode.Add("    nop;");

				// Uses Text as a suffix on every global and section name, which keeps labels apart
				// when the design holds more than one instance.
				alCode.Add(".GLOBAL		STARTUP_CODE_"+Text+";");
				alCode.Add(".GLOBAL		GetPtr_TriWavGenBlk"+Text+";");
				alCode.Add(".section/pmda "+".seg_pmco_"+Text+";");
				alCode.Add("	align	32;");
				alCode.Add("STARTUP_CODE_"+Text+":");
				alCode.Add("	R2 = 0;");
				// Integer division sets the first clearing loop to (BlockSize-1)/2 passes of four
				// words; for example, BlockSize 64 gives "R3 = 31;" and BlockSize 1 gives "R3 = 0;".
				alCode.Add("	R3 = "+((BlockSize-1)/2) + ";");
				alCode.Add("	I8 = PM (\"tri_dly_"+Text+"\");");
	    		alCode.Add("    UPDATA_FRST:");
				alCode.Add("	PM (I8,M13) = R2;");
				alCode.Add("	PM (I8,M13) = R2;");
				alCode.Add("	PM (I8,M13) = R2;");
				alCode.Add("	PM (I8,M13) = R2; ");
				alCode.Add("	lcntr = R3, DO UPDATA_FRST until lce;");


				// Seeds the current-value buffer with two zeros, then two copies of the peak value
				// loaded into R4.
				alCode.Add("	I8 = PM(\"tri_cur_val_"+Text+"\");");
				alCode.Add("	PM(I8,M13) = R2;");
				alCode.Add("	PM(I8,M13) = R2;");
				alCode.Add("	R4 = PM(\"tri_peak_val_"+Text+"\");");
				alCode.Add("	PM(I8,M13) = R4;");
				alCode.Add("	PM(I8,M13) = R4;");

				if (Dsp is ISharc46xDSP)
					alCode.Add("	nop;");

				// Seeds the step-size buffer with the same peak value held in R4.
				alCode.Add("	I8 = PM(\"tri_stp_size_"+Text+"\");");
				alCode.Add("	PM(I8,M13) = R4;");
				alCode.Add("	PM(I8,M13) = R4;");
				// Sets the second clearing pass over tri_dly to (BlockSize-1)/2 passes of four
				// words, within its 2*(BlockSize-1) words; for example, 64 gives 31.
				alCode.Add("	R3 = "+((BlockSize-1)/2)+ ";");
				alCode.Add("	I8 = PM (\"tri_dly_"+Text+"\");");
	    		alCode.Add("    UPDATA_LAST:");
				alCode.Add("	PM (I8,M13) = R2;");
				alCode.Add("	PM (I8,M13) = R2;");
				alCode.Add("	PM (I8,M13) = R2;");
				alCode.Add("	PM (I8,M13) = R2; ");
				alCode.Add("	lcntr = R3, DO UPDATA_LAST until lce;");


				alCode.Add("	rts;");
				alCode.Add(".endseg;");

				// Sizes each buffer from BlockSize; for example, BlockSize 64 declares tri_dly
				// with 2*63 words and tri_cur_val and tri_stp_size with 2*64 words.
				alCode.Add(".section/dm "+".seg_dmda_"+Text+";");
				alCode.Add("TRI_WAV_GEN_STRUC_BLK_"+Text+":");
	    		alCode.Add("PTR_DLYLN_BASE_"+Text+":	.VAR  tri_dly_"+Text+"[2*"+(BlockSize-1)+"];/* Delay Line base address.*/");
	    		alCode.Add("    .align 128;"); 
				alCode.Add("	.ALIGN 32;");
	    		alCode.Add("    ");
	    		alCode.Add("PTR_CUR_BASE_"+Text+":		.VAR  tri_cur_val_"+Text+"[2*"+BlockSize+"];/* Current value base address.*/");
	    		alCode.Add("    .align 128;"); 
	    		alCode.Add("    ");
	    		alCode.Add("PTR_PEAK_BASE_"+Text+":		.VAR  tri_peak_val_"+Text+"[2*"+(BlockSize-1)+"];/* peak value.*/");
	    		alCode.Add("    .align 128;"); 
	    		alCode.Add("    ");
	    		alCode.Add("STP_SIZE_"+Text+":			.VAR  tri_stp_size_"+Text+"[2*"+BlockSize+"];/* Step Size.*/");
	    		alCode.Add("	 ");
	    		alCode.Add("	 ");
				alCode.Add(".endseg;");

				// Runtime routine. I8 and M8 are zeroed first, because the following DM(M8, I6)
				// loads depend on M8 being zero.
				alCode.Add(".section/pm "+".seg_pmda_"+Text+";");
				alCode.Add("GetPtr_TriWavGenBlk"+Text+":");
				alCode.Add("I8=M8=0;");
				alCode.Add("start_TriWavGenBlk"+Text+":");

				// label_param and label_delay are inherited names that point at this block's
				// parameter and delay storage.
				alCode.Add("I6 = PM(\""+label_param+"\");");
				alCode.Add("I2 = PM(\""+label_delay+"\");");
				alCode.Add("M9 = -2;");
				alCode.Add("M10 = -2;");
				alCode.Add("R8 = DM(M8, I6);"); 
	      		alCode.Add("I8 = DM(M8, I6); ");
	      		alCode.Add("R0 = DM(M9, I8); ");
				alCode.Add("		    ");
				alCode.Add("// User Program  ");
				alCode.Add("");
				alCode.Add("I9 = PM(\"DynArray_"+Text+"\");");
				alCode.Add("I3 = PM(\"DynBlockSize_"+Text+"\");  /* Init. block pointer */");
				alCode.Add("I5 = PM(\"POINTER_SELECT_"+Text+"\");  /* Init. block pointer */");
				alCode.Add("");
				alCode.Add("M2 = 1;");
				alCode.Add("M3 = 1;");
				alCode.Add("");
				// Resets M9 and M10 to -3 after the -2 used for the R0 fetch above, so the table
				// walks below step by three.
				alCode.Add("M9 = -3;");
				alCode.Add("M10 = -3;");
				alCode.Add("I10 = PM(\"tri_dly_"+Text+"\");                    /*  Base Address - Delay Sample Buffer */");
				alCode.Add("I11 = PM(\"tri_cur_val_"+Text+"\");");
				alCode.Add("I12 = PM(\"tri_peak_val_"+Text+"\");");
				alCode.Add("I13 = PM(\"tri_stp_size_"+Text+"\");");
				alCode.Add("");
				alCode.Add("M21 = -1;");
				alCode.Add("r0 = 1;");

				// Each pass loads the pointer-select value through I5, the sample count through I3
				// and the delay value through I2, then runs the inner loop r1 times.
				alCode.Add("    loop_"+Text+":");
				alCode.Add("        {");
				alCode.Add("			r5 = PM(I5,m9);");
				alCode.Add("			r1 = PM(I3,m9);");
				alCode.Add("/* r4 = block size */");
				alCode.Add("			r2 = PM(I2,M10);/*  Delay where value changes */");
				alCode.Add("			lcntr = r1;");
				alCode.Add("			do openloop_check until ce; ");
				alCode.Add("/*  Repeat block*/");
				alCode.Add("			{ ");
				alCode.Add("				xr0 = DM (i9, m9);      /* r8 <= current sample */");
				alCode.Add("				dm (i11, m3) = xr0;");
				alCode.Add("				xr0 = dm(i9, m2);");
				alCode.Add("				dm (i11, m3) = xr0;");
				alCode.Add("				///////////////////////////////simulate code");

				// The step size is made positive and then negated when the delay value r6 is not
				// greater than zero. R2 changes sign when r5+r2 is not above zero, and again when
				// it is not below r6. The step is added to r13, which is written twice into the
				// current-value buffer.
				alCode.Add("							r14=PM(I13,M10);");
				alCode.Add("							r14=abs r14;");
				alCode.Add("							r6=PM(I10,M10);");
				alCode.Add("                    ");
				alCode.Add("							/*  check if reaches peak value */");
				alCode.Add("							COMP (r6, 0);");
				alCode.Add("							IF GT USE_PEAK;");
				alCode.Add("							r14 = -r14;");
				alCode.Add("							USE_PEAK:");
				alCode.Add("							 /* Add step size to old value */");
				alCode.Add("								r13 = r5 + r2;");
				alCode.Add("							COMP (r13, 0);");
				alCode.Add("							IF GT CHECK_PEAK;");
				alCode.Add("								");
				alCode.Add("							R2 = -R2;");
				alCode.Add("							CHECK_PEAK:");
				alCode.Add("								COMP (r13, r6);");
				alCode.Add("							IF LT NOT_CROSSED;");
				alCode.Add("							R2 = -R2;");
				alCode.Add("							NOT_CROSSED:");
				alCode.Add("							r13 = r13 + r14;");
				alCode.Add("							//Update the current value register and buffer");
				alCode.Add("							pm(I11,M10)=r13;");
				alCode.Add("							pm(I11,M10)=r13;");

				alCode.Add("				////////////////////////////end simulate code");
				alCode.Add("				xr0 = dm(i10,m21);      ");
				alCode.Add("				dm (i11, m3) = xr0;");
				alCode.Add("			}");
				alCode.Add("			openloop_check:xr0 = dm(i10,m9);      ");
				alCode.Add("			dm (i11, m3) = xr0;");
				alCode.Add("        }");


				// Stores R8 and R0, which were saved before the loop, back through I6 and I8, then
				// returns. On the 46x family a nop separates the two stores.
				alCode.Add("        PM(I6,M9) = R8;");
				if (Dsp is ISharc46xDSP)
					alCode.Add("	nop;");
				alCode.Add("        PM (I8,M13) = R0;");
				alCode.Add("        rts;");
				alCode.Add("    ");
				// Emits the inherited start label after the routine body.
				alCode.Add(label_start + ":");


				// Declares as external every buffer and table label the routine references,
				// including the label_state name.
				alCode.Add(".extern "+label_param+";");
				alCode.Add(".extern "+label_delay+";");
				alCode.Add(".extern tri_dly_"+Text+";");
				alCode.Add(".extern tri_cur_val_"+Text+";");
				alCode.Add(".extern tri_peak_val_"+Text+";");
				alCode.Add(".extern tri_stp_size_"+Text+";");
				alCode.Add("STATE_STRUC_ADDR_"+Text+": .var 5;");
				alCode.Add(".extern "+label_state+";");
				alCode.Add(".extern "+label_state+";");
				alCode.Add(".extern DynArray_"+Text+";");
				alCode.Add(".extern DynBlockSize_"+Text+";");
				alCode.Add(".extern POINTER_SELECT_"+Text+";");
				alCode.Add(".endseg;");

				// Entry stub: loads the parameter pointer, stores R2 through it with a step of -2,
				// then jumps into the runtime routine. On the 46x family a nop follows the jump.
				alCode.Add(".section/pm seg_pmco;");
				alCode.Add("");
				alCode.Add("    I6  = PM("+label_param+");");
				alCode.Add("    M9 = -2;");
				alCode.Add("    R1 = DM(M8, I6);");
				alCode.Add("    PM(I6,M9) = R2;");
				alCode.Add("");
				alCode.Add("    JUMP start_TriWavGenBlk" + Text + ";");
				if (Dsp is ISharc46xDSP)
					alCode.Add("	nop;");
				alCode.Add(".endseg;");

				// Table of the four buffer base labels, in the order the runtime reads them
				// through I9.
				alCode.Add(".section/dm seg_dmda;");
				alCode.Add("DynArray_"+Text+":");
				alCode.Add("	.Var PTR_DLYLN_BASE_"+Text+";");
				alCode.Add("	.Var PTR_CUR_BASE_"+Text+";");
				alCode.Add("	.Var PTR_PEAK_BASE_"+Text+";");
				alCode.Add("	.Var STP_SIZE_"+Text+";");
				alCode.Add(".endseg;");

				// Constants read through I3 and I5. For BlockSize 64 the block-size pair is 63 and
				// 64, and the pointer-select pair is always 2 and -1.
				alCode.Add(".section/pm seg_pmco;");
				alCode.Add("DynBlockSize_"+Text+":");
				alCode.Add("	.var "+(BlockSize-1)+";	/* Size of the block to be used*/");
				alCode.Add("	.var "+BlockSize+";	");
				alCode.Add("POINTER_SELECT_"+Text+":");
				alCode.Add("	.var "+(2)+";");
				alCode.Add("	.var "+(-1)+";");
				alCode.Add(".endseg;");

				// The caller receives the complete line list, in emission order.
				return alCode;

			}
		}
	}
	#endregion
}
