/*
 * Builds a block-processing square-wave generator for a SHARC-family target as assembly source. It
 * follows the same structure as the triangle block: ReserveResources copies the processor's global
 * block size into blockSize, and the Code getter emits startup clearing loops, four
 * BlockSize-derived buffers, a runtime loop, an entry stub and two constant tables, all with Text
 * as a label suffix. Buffer and table labels carry an sq_ prefix. The initial M9 and M10 values
 * come from Order. The per-sample update adds the values without the direction checks used by the
 * triangle block.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Collections;
using Analog.BaseLib;
using Analog.BaseLib.Algorithm;
using Analog.BaseLib.IC;

namespace SharcPubLib
{
	#region Code Generation
	/// <summary>
	/// Serializable, with a deserialization constructor, so the block can be saved and restored
	/// with the rest of the design.
	/// </summary>
	[Serializable]
    [AlgFriendlyName("Square Wave Generator (Block)")]
	public class SquareWaveGenBlk : SquareWaveGen, IBlockAlg
	{
		[MethodImpl(MethodImplOptions.NoInlining)] 
        public SquareWaveGenBlk() : base()
		{
		}
		
		/// <summary>
		/// All restored state comes from the base deserialization constructor, since this class
		/// adds no fields of its own.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] 
        public SquareWaveGenBlk(SerializationInfo info, StreamingContext context) : base(info, context) 
		{

		}
		
		[MethodImpl(MethodImplOptions.NoInlining)] 
        public override bool ReserveResources(int a)
		{
			// Throws InvalidCastException if Dsp is not a BaseSharcIC. The base result is returned
			// unchanged.
			blockSize = ((BaseSharcIC)Dsp).GlobalBlockSize;
			return base.ReserveResources (a);
		}

		/// <summary>
		/// Builds a new line list on every read, so BlockSize, Order, Text and the target type are
		/// taken at the moment of the call.
		/// </summary>
		public override  ArrayList Code {
			[MethodImpl(MethodImplOptions.NoInlining)] 
            get
			{
				ArrayList alCode = new ArrayList();
				alCode.Add(".section/pm seg_pmsco;");
				alCode.Add("    nop;");
				alCode.Add("    nop;"); 
				// Adds a third nop only when the target implements ISharc46xDSP.
				if (Dsp is ISharc46xDSP)
					alCode.Add("    nop;");

				alCode.Add(".GLOBAL		STARTUP_CODE_"+Text+";");
				alCode.Add(".GLOBAL		GetPtr_SqrWavGenBlk"+Text+";");
				alCode.Add(".section/pmda "+".seg_pmco_"+Text+";");
				alCode.Add("	align	32;");
				alCode.Add("STARTUP_CODE_"+Text+":");
				alCode.Add("	R2 = 0;");
				// Integer division sets the first clearing count to (BlockSize-1)/2 passes of four
				// words; for example, BlockSize 32 gives 15 and BlockSize 1 gives 0.
				alCode.Add("	R3 = "+((BlockSize-1)/2) + ";");
				alCode.Add("	I8 = PM (\"sq_tri_dly_"+Text+"\");");
				alCode.Add("    UPDATA_FRST:");
				alCode.Add("	PM (I8,M13) = R2;");
				alCode.Add("	PM (I8,M13) = R2;");
				alCode.Add("	PM (I8,M13) = R2;");
				alCode.Add("	PM (I8,M13) = R2;");
				alCode.Add("	lcntr = R3, DO UPDATA_FRST until lce;");

				// Seeds the current-value buffer with two zeros, then two copies of the peak value
				// in R4. The step-size buffer gets the same value.
				alCode.Add("	I8 = PM(\"sq_tri_cur_val_"+Text+"\");");
				alCode.Add("	PM(I8,M13) = R2;");
				alCode.Add("	PM(I8,M13) = R2;");
				alCode.Add("	R4 = PM(\"sq_tri_peak_val_"+Text+"\");");
				alCode.Add("	PM(I8,M13) = R4;");
				alCode.Add("	PM(I8,M13) = R4;");

				if (Dsp is ISharc46xDSP)
					alCode.Add("	nop;");

				alCode.Add("	I8 = PM(\"sq_tri_stp_size_"+Text+"\");");
				alCode.Add("	PM(I8,M13) = R4;");
				alCode.Add("	PM(I8,M13) = R4;");
				// Sets the second clearing pass over sq_tri_dly to (BlockSize-1)/2 passes of four
				// words, within its 2*(BlockSize-1) words; for example, 32 gives 15.
				alCode.Add("	R3 = "+((BlockSize-1)/2)+ ";");
				alCode.Add("	I8 = PM (\"sq_tri_dly_"+Text+"\");");
	    		alCode.Add("    UPDATA_LAST:");
				alCode.Add("	PM (I8,M13) = R2;");
				alCode.Add("	PM (I8,M13) = R2;");
				alCode.Add("	PM (I8,M13) = R2;");
				alCode.Add("	PM (I8,M13) = R2; ");
				alCode.Add("	lcntr = R3, DO UPDATA_LAST until lce;");
				alCode.Add("	rts;");

				alCode.Add(".endseg;");

				// Declares the four buffers with sizes derived from BlockSize; for example,
				// BlockSize 32 gives sq_tri_dly 2*31 words and sq_tri_cur_val 2*32 words.
				alCode.Add(".section/dm "+".seg_dmda_"+Text+";");
				alCode.Add("SQR_WAV_GEN_STRUC_BLK_"+Text+":");
	    		alCode.Add("PTR_DLYLN_BASE_"+Text+":	.VAR  sq_tri_dly_"+Text+"[2*"+(BlockSize-1)+"];/* Delay Line base address.*/");
	    		alCode.Add("    .align 128;"); 
				alCode.Add("	.ALIGN 32;");
	    		alCode.Add("    ");
	    		alCode.Add("PTR_CUR_BASE_"+Text+":		.VAR  sq_tri_cur_val_"+Text+"[2*"+BlockSize+"];/* Current value base address.*/");
	    		alCode.Add("    .align 128;"); 
	    		alCode.Add("    ");
	    		alCode.Add("PTR_PEAK_BASE_"+Text+":		.VAR  sq_tri_peak_val_"+Text+"[2*"+(BlockSize-1)+"];/* peak value.*/");
	    		alCode.Add("    .align 128;"); 
	    		alCode.Add("    ");
	    		alCode.Add("STP_SIZE_"+Text+":			.VAR  sq_tri_stp_size_"+Text+"[2*"+BlockSize+"];/* Step Size.*/");
	    		alCode.Add("	 ");
	    		alCode.Add("	 ");
				alCode.Add(".endseg;");

				// Runtime routine. I8 and M8 are zeroed so the following DM(M8, I6) loads read at
				// offset zero.
				alCode.Add(".section/pm seg_pmda;");
				alCode.Add("GetPtr_SqrWavGenBlk"+Text+":");
				alCode.Add("I8=M8=0;");
				alCode.Add("start_SqrWavGenBlk"+Text+":");

				alCode.Add("	I6 = PM(\""+label_param+"\");");
				alCode.Add("	I2 = PM(\""+label_delay+"\");");
				// Derives the modifiers from Order. For example, Order 3 gives M9 = -6 and M10 =
				// -4, and Order 1 gives -2 and 0.
				alCode.Add("	M9 = "+((-1)*2*Order)+";");
				alCode.Add("	M10 = "+((-1)*2*(Order-1))+";");
				alCode.Add("	R8 = DM(M8, I6);"); 
	      		alCode.Add("	I8 = DM(M8, I6); ");
	      		alCode.Add("	R0 = DM(M9, I8); ");
				alCode.Add("			");
				alCode.Add("// User Program  ");
				alCode.Add("");
				alCode.Add("	I9 = PM(\"sq_DynArray_"+Text+"\");");
				alCode.Add("	I3 = PM(\"sq_DynBlockSize_"+Text+"\");  /* Init. block pointer */");
				alCode.Add("	I5 = PM(\"sq_POINTER_SELECT_"+Text+"\");  /* Init. block pointer */");
				alCode.Add("");
				alCode.Add("	M2 = 1;");
				alCode.Add("	M3 = 1;");
				alCode.Add("");
				// Overwrites both modifiers with -3 before the table walks, so the Order-based
				// values apply only to the R0 fetch above.
				alCode.Add("	M9 = -3;");
				alCode.Add("	M10 = -3;");
				alCode.Add("	I10 = PM(\"sq_tri_dly_"+Text+"\");                   /*  Base Address - Delay Sample Buffer */");
				alCode.Add("	I11 = PM(\"sq_tri_cur_val_"+Text+"\");");
				alCode.Add("	I12 = PM(\"sq_tri_peak_val_"+Text+"\");");
				alCode.Add("	I13 = PM(\"sq_tri_stp_size_"+Text+"\");");
				alCode.Add("");
				alCode.Add("	M21 = -1;");
				alCode.Add("	r0 = 1;");

				// Each pass reads the pointer-select value, the sample count and the delay value,
				// then repeats the inner block r1 times.
				alCode.Add("    loop_"+Text+":");
				alCode.Add("	{");
				alCode.Add("		r5  = PM(I5,m9);");
				alCode.Add("		r1 = PM(I3,m9);");
				alCode.Add("/* r4 = block size */");
				alCode.Add("		r2  = PM(I2,M10);/*  Delay where value changes */");
				alCode.Add("		lcntr = r1;");
				alCode.Add("		do openloop_check until ce; ");
				alCode.Add("/*  Repeat block*/");
				alCode.Add("		{ ");

				alCode.Add("			xr0 = DM (i9, m9);      /* r8 <= current sample */");
				alCode.Add("			dm (i11, m3) = xr0;");
				alCode.Add("			xr0 = dm(i9, m2);");
				alCode.Add("			dm (i11, m3) = xr0;");
				///////////////////////////////Main Simulation Code start
				alCode.Add("			r14=PM(I13,M10);");
				alCode.Add("			r14=abs r14;");
				// Makes the step size positive and negates it when the delay value r6 is not
				// greater than zero.
				alCode.Add("			r6=PM(I10,M10);");
				alCode.Add("			");
				alCode.Add("			/*  check if reaches peak value */");
				alCode.Add("			COMP (r6, 0);");
				alCode.Add("			IF GT USE_PEAK;");
				alCode.Add("			r14 = -r14;");
				alCode.Add("			USE_PEAK:");
				// Adds the step to r5+r2 without the zero and peak direction checks of the
				// triangle block, then writes the sum twice to the current-value buffer.
				alCode.Add("			r13 = r5 + r2;");
				alCode.Add("			r13 = r13 + r14;");
				alCode.Add("			//Update the current value register and buffer");
				alCode.Add("			pm(I11,M10)=r13;");
				alCode.Add("			pm(I11,M10)=r13;");
				//////////////////////////// Main simulation code end
				alCode.Add("			xr0 = dm(i10,m21);      ");
				alCode.Add("			dm (i11, m3) = xr0;");
				alCode.Add("		}");
				alCode.Add("		openloop_check:xr0 = dm(i10,m9);      ");
				alCode.Add("		dm (i11, m3) = xr0;");
				alCode.Add("	}");
				// Restores R8 and R0 through I6 and I8. On the 46x family the nop follows both
				// stores.
				alCode.Add("	PM(I6,M9) = R8;");
				alCode.Add("	PM (I8,M13) = R0;");
				if (Dsp is ISharc46xDSP)
					alCode.Add("	nop;");
				alCode.Add("	rts;");

				alCode.Add("");
				// Emits the inherited start label after the routine body.
				alCode.Add(label_start + ":");


				// Declares as external every sq_ buffer and table label used by the routine.
				alCode.Add(".extern "+label_param+";");
				alCode.Add(".extern "+label_delay+";");
				alCode.Add(".extern sq_tri_dly_"+Text+";");
				alCode.Add(".extern sq_tri_cur_val_"+Text+";");
				alCode.Add(".extern sq_tri_peak_val_"+Text+";");
				alCode.Add(".extern sq_tri_stp_size_"+Text+";");
				alCode.Add("SQR_STATE_STRUC_ADDR_"+Text+": .var 5;");
				alCode.Add(".extern "+label_state+";");
				alCode.Add(".extern "+label_state+";");
				alCode.Add(".extern sq_DynArray_"+Text+";");
				alCode.Add(".extern sq_DynBlockSize_"+Text+";");
				alCode.Add(".extern sq_POINTER_SELECT_"+Text+";");
				alCode.Add(".endseg;");

				// Entry stub: loads the parameter pointer, stores R2 through it with a step of -2,
				// then jumps to start_SqrWavGenBlk.
				alCode.Add(".section/pm seg_pmco;");
				alCode.Add("");
				alCode.Add("    I6  = PM("+label_param+");");
				alCode.Add("    M9 = -2;");
				alCode.Add("    R1 = DM(M8, I6);");
				alCode.Add("    PM(I6,M9) = R2;");
				alCode.Add("");
				alCode.Add("	JUMP start_SqrWavGenBlk" + Text + ";");
				if (Dsp is ISharc46xDSP)
					alCode.Add("	nop;");
				alCode.Add(".endseg;");

				// The four buffer base labels, read in this order through I9.
				alCode.Add(".section/dm seg_dmda;");
				alCode.Add("sq_DynArray_"+Text+":");
				alCode.Add("	.Var PTR_DLYLN_BASE_"+Text+";");
				alCode.Add("	.Var PTR_CUR_BASE_"+Text+";");
				alCode.Add("	.Var PTR_PEAK_BASE_"+Text+";");
				alCode.Add("	.Var STP_SIZE_"+Text+";");
				alCode.Add(".endseg;");

				// For BlockSize 32 the block-size pair is 31 and 32. The pointer-select pair is
				// always 2 and -1.
				alCode.Add(".section/pm seg_pmco;");
				alCode.Add("sq_DynBlockSize_"+Text+":");
				alCode.Add("	.var "+(BlockSize-1)+";	/* Size of the block to be used*/");
				alCode.Add("	.var "+BlockSize+";	");
				alCode.Add("sq_POINTER_SELECT_"+Text+":");
				alCode.Add("	.var "+(2)+";");
				alCode.Add("	.var "+(-1)+";");
				alCode.Add(".endseg;");

				// Returns the complete list of lines, in emission order.
				return alCode;

			}
		}
	}
	#endregion
}
