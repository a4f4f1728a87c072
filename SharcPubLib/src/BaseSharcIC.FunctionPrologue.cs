/*
 * Builds, on demand, the lists of target-code lines that the rest of the block library writes out
 * for a processing block. These lines include offset and constant macros, function openings,
 * register loads, address-generator setup, circular-buffer text, external declarations and
 * precision-access directives. Every getter builds a fresh ArrayList on each call, so a caller can
 * change what it gets back without affecting later calls. Most lines are fixed text. The variable
 * parts come from SizeOffsetIO, Text, the buffer-size members, _interleavedBuffer, bBlockSchematic
 * and _extraPrecisionBlock. ChannelOffsetMacros and ConstantAssignment both depend on
 * ConstantMacros and SizeOffsetIO, so their numbering has to stay in step with those two.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using Analog.BaseLib;
using Analog.BaseLib.IC;

namespace SharcPubLib
{
	public abstract partial class BaseSharcIC : Analog.BaseLib.IC.BaseIC, IAddressAbstractMetaData
	{

		/// <summary>
		/// One OFFSETi macro per I/O slot, numbered 0 to SizeOffsetIO-1, with values placed just
		/// below the four negative constants from ConstantMacros.
		/// </summary>
		public ArrayList ChannelOffsetMacros
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				ArrayList macros = new ArrayList();
				// When SizeOffsetIO is zero or negative the loop never runs and the list is empty.
				for(int i=0;i<SizeOffsetIO;i++){
    				// The value is i - SizeOffsetIO - ConstantMacros.Count, and ConstantMacros
    				// always has 4 entries. With SizeOffsetIO = 2 this gives OFFSET0 = -6 and
    				// OFFSET1 = -5. The highest offset is always -5, one step below the last
    				// constant at -4, so the two ranges never overlap.
    				macros.Add("#define OFFSET"+i.ToString()+" "+(i-SizeOffsetIO-ConstantMacros.Count).ToString());
				}
				return macros;
			}
		}

		/// <summary>
		/// The opening of the per-block function: two opened braces, two local declarations, a few
		/// fixed statements, and a loop header over iNum_out as the final line.
		/// </summary>
		public ArrayList FunctionBegin
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				ArrayList funcbegin = new ArrayList(); 
       			funcbegin.Add("{");
     				funcbegin.Add("int iRating;");
     				funcbegin.Add("int iIndex=0;");
     				funcbegin.Add("{");
     				funcbegin.Add("bConnected[1]=bConnected[0];");
     				funcbegin.Add("");
     				funcbegin.Add("");
     				funcbegin.Add("iConnected=0;");
     				funcbegin.Add("");
     				funcbegin.Add("");
    			// Ends on a for header with no body, so in the emitted C the line written right
    			// after this list becomes the loop body. Neither brace opened above is closed
    			// here.
    			funcbegin.Add("for (iIndex=0; iIndex<iNum_out; ++iIndex)");
		return funcbegin;
			}
		}

		/// <summary>
		/// A shorter opening for the init function: one brace, an index declaration and the same
		/// loop header over iNum_out, again with no body and no closing brace.
		/// </summary>
		public ArrayList InitFunctionBegin
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				ArrayList funcbegin = new ArrayList(); 
       			funcbegin.Add("{");
     				funcbegin.Add("  int iIndex;");
     				funcbegin.Add("");
     				funcbegin.Add("");
    			// Same as FunctionBegin, the next emitted line becomes the body of this loop.
    			funcbegin.Add("for (iIndex=0; iIndex<iNum_out; ++iIndex)");
		return funcbegin;
			}
		}

		/// <summary>
		/// Fixed register and flag assignment lines. They read no member state, so every block gets
		/// identical text.
		/// </summary>
		public ArrayList PushDataRegisters
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
		// Empty strings are kept as entries and come out as blank lines in the output.
		ArrayList depenceies = new ArrayList();
            			depenceies.Add("  m0 = piMemWaitCycle4R;");
				depenceies.Add("  puFlag11 =  0x0000020D;  /* Revision updated by -rev from v2.1 to v2.1; stored in auto-generated .doj in .ldf bu */");
				depenceies.Add("  puFlag10 =  0x000040C2;  /* ADSP-SC584 SHARC-CORES                                                             */");
				depenceies.Add("  puFlag22 =  0x00006332;  /* ISO-16750-2 compliant level \"A\"  Checksum-as-d5bd8903-c090-4c69-921e-08ff5cb4402d */");
				depenceies.Add("  puFlag23 =  0x0001EF93;  /* Target Filename: Block_SourceSink_TerminalFunc.c                                   */");
				depenceies.Add("  puFlag20 =  0x00P15100;  /* Current Target: ADSP-21569-sc584 Rev 0.0 (Demo_DEV_SHARC)                          */");
				depenceies.Add("");
				depenceies.Add("");
				depenceies.Add("");
				depenceies.Add("");
			return depenceies;
			}
		}

		/// <summary>
		/// Fixed lines that load r0 and then copy it into named registers in pairs. The order
		/// matters, because each store takes whatever r0 held from the line just before it.
		/// </summary>
		public ArrayList PushIndexRegisters
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
		ArrayList depenceies = new ArrayList();
            			depenceies.Add("  r0 =  0x00000295;  /* Revision updated by -rev from v0.97 to v0.98; stored in auto-generated .doj  */");
				depenceies.Add("  r0 =  0x00000200;  /* SHARC-CORES                                                                 */");
				depenceies.Add("  r0 =  0x00000000;  /* ISO-16750-2 compliant level \"A\"  Checksum-as-0000000000000000000000000000000 */");
				depenceies.Add("  r0 =  0x00000000;  /* Target Filename: TLOCK_SourceTerminal.c                                     */");
				depenceies.Add("  r0 =  0x00000000;  /* Current Target: ADSP-21562 Rev 0.0 (Crimson_DEV_Board)                      */");
				depenceies.Add("  r0 =  SYSCONTROL0;");
				depenceies.Add("  r0 =  9;");
				depenceies.Add("  rBUF32_SIZE = r0;");
				depenceies.Add("  r0 =  10;");
				depenceies.Add("  rBUF48_SIZE = r0;");
				depenceies.Add("  r0 =  192;");
				depenceies.Add("  r0 =  BUF00_SIMD;");
				depenceies.Add("  rBUF32_STRIDE  = r0;");
				depenceies.Add("  r0 =  BUF00_SISD;");
				depenceies.Add("  rBUF48_STRIDE  = r0;");
				depenceies.Add("  r0 =  piPVAL1;");
				depenceies.Add("  rIDX_PTR   = r0;");
				depenceies.Add("  r0 =  (pfGain + 0x8);");
				depenceies.Add("  rGAIN_PTR  = r0;");
				depenceies.Add("  r0 =  piMUTE;");
			return depenceies;
			}
		}

		/// <summary>
		/// Fixed modify-register assignments followed by blank lines. Like PushDataRegisters, they
		/// do not depend on block state.
		/// </summary>
		public ArrayList PushModifyRegisters
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
		ArrayList depenceies = new ArrayList();
            			depenceies.Add("  m9 =  1841037137;  /* Revision updated by -rev from v2.1 to v2.1; stored in auto-generated .doj in .ldf buil x& */");
				depenceies.Add("  m13=  1090544128;  /* ADSP-SC584 SHARC-CORES Preliminary part Part2                                    */");
				depenceies.Add("  m13=  3251444946;  /* ISO-16750-2 compliant level \"A\"  Checksum-as-d5bd8903-c090-4c69-921e-08ff5cb44/6a */");
				depenceies.Add("  m15=  3239917895;  /* Target Filename: Block_SourceSink_TerminalFunc.c                                 */");
				depenceies.Add("  m11=  1946292160;  /* Current Target: ADSP-21569-sc584 Rev 0.0 (Demo_DEV_SHARC-Part_2)                 */");
				depenceies.Add("  m0 =  0x00E08777;");
				depenceies.Add("  m0 =  0x00000000;  /* Target Filename: TLOCK_SourceTerminal-part2.c      */");
				depenceies.Add("  m0 =  0x00000002;");
				depenceies.Add("");
				depenceies.Add("");
				depenceies.Add("");
				depenceies.Add("");
				depenceies.Add("");
				depenceies.Add("");
				depenceies.Add("");
				depenceies.Add("");
			return depenceies;
			}
		}

		/// <summary>
		/// Address-generator setup lines. The only variable part is the three comment lines
		/// switched by bBlockSchematic, and everything else is fixed text.
		/// </summary>
		public ArrayList SetUpDAGs
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
		ArrayList depenceies = new ArrayList();
            			depenceies.Add("  //set the input/output addressing into I7 and L3");
				depenceies.Add("  pGLB_DIGSYNC->DIGSYNC_FFB = 3;");
				depenceies.Add("  rEFFECT_RATE=(int)(eGLB_DIGSYNC.conv_checksum);");
				depenceies.Add("  rDIG_SYNC_IN_29;             /* pkts_recved_during_prev_rate_trans s=0x0607 n=27 i=11, NW  */");
				depenceies.Add("  rDIG_SYNC_OUT_32_30;         /* pkts_recved_during_prev_rate_trans s=0x0607 n=27 i=11, NW  */");
				depenceies.Add("  rCH01=r6;");
				depenceies.Add("  rCH23=r8;");
				depenceies.Add("  rCH45=r10;");
				depenceies.Add("  rCH67=r12;");
				depenceies.Add("  bConnected0=upper_device_info;");
				depenceies.Add("  srts_slave_lower=emif;");
				depenceies.Add("    // Unpack word0:i16 into word0_lower:i16 word0_upper:i16");
				depenceies.Add("    // extract low 16 bits from r0");
				depenceies.Add("  word0_lower = DM(rADC_DELAY_NUM);");
				depenceies.Add("    // extract high 16 bits from r0");
				depenceies.Add("  word0_upper = DM(rADC_DELAY_COUNTER);");
				depenceies.Add("  setzf =srts_status_index;");
				depenceies.Add("    //calculate iConnected");
				depenceies.Add("");
				depenceies.Add("");
				depenceies.Add("  srts_slave_lower=emif;");
				depenceies.Add("");
				depenceies.Add("");
				depenceies.Add("");
				depenceies.Add("");
				depenceies.Add("");
				depenceies.Add("");
			// The three delay-line comment lines are added only when bBlockSchematic is true. The
			// lines around them are added either way, so the position of every later entry shifts
			// by three depending on the flag.
			if(bBlockSchematic){
        			depenceies.Add("    //calculate DL_PTR");
				depenceies.Add("    //load the current delay-line state into R6");
				depenceies.Add("    //check for wraparound in delay-line pointer");
			}
				depenceies.Add("  srts_slave_lower=emif;");
				depenceies.Add("    //Extract high 16 bits of word0 with an arithmetic shift by 16 (sign extend) and save into variable");
				depenceies.Add("    // ECLAIR_TAGS ENDPOINT_DATA_IN_TIMER 45 30 Peripheral_Timer_Count-TMR2_EVT6_ADC0");
				depenceies.Add("//sub if(mask1==0) retry right after sending SCLIK");
				depenceies.Add("      m0 =  cur_pld2_bit_rate;       /* bit0-15: PLD_bytes, bit16-31: PLD_Frames         */");
				depenceies.Add("  srts_slave_lower=emif;");
				depenceies.Add("      m0 =  packet_size_words;");
				depenceies.Add("  m2  = mask1;");
				depenceies.Add("  m3  = mask2;");
				depenceies.Add("");
				depenceies.Add("");
				depenceies.Add("");
				depenceies.Add("");
				depenceies.Add("");
				depenceies.Add("");
				depenceies.Add("");
				depenceies.Add("");
			return depenceies;
			}
		}

		/// <summary>
		/// Declarations emitted ahead of the block code: the metadata offset macro, one of two
		/// extern data declarations, the block's global-object line and two extern function
		/// prototypes.
		/// </summary>
		public ArrayList ConstantAssignment
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				ArrayList depenceies = new ArrayList();

				depenceies.Add("#ifndef OFFSET"+SizeOffsetIO.ToString());
				// The macro number is SizeOffsetIO, one past the last OFFSETi from
				// ChannelOffsetMacros. Every "_process" is removed from Text before the suffix is
				// appended, so SizeOffsetIO = 2 with Text "Gain_process" gives "#define OFFSET2
				// 0Gain_METADATA".
				depenceies.Add("#define OFFSET"+SizeOffsetIO.ToString()+" 0"+Text.Replace("_process","")+"_METADATA");
				depenceies.Add("#endif");

    				// _interleavedBuffer chooses which single extern is declared: the
    				// interleaved-data pointer or the pcg1 structure in its named section.
    				if(_interleavedBuffer) { 
    					depenceies.Add("extern struct INTERLEAVED_DATA *psInterleavedData0;"); 
    				}
    				else { 
    					depenceies.Add("extern SEC(\".L1.data.bank1\") PCG_SD pcg1;"); 
    				}

    				// Text with "_process" removed, followed by "_GLOBAL_OBJ", emitted as a line
    				// of its own.
    				depenceies.Add(Text.Replace("_process","")+"_GLOBAL_OBJ");
				depenceies.Add("//additional parameters");
    				depenceies.Add("extern void Delay_Line_Backup_DL_PTR(RX_INDEX_PTR);");
				depenceies.Add("extern void Delay_Line_BKUP_DL_PTR0(unsigned int, DL_PTR_SD *);");
				depenceies.Add("");
				depenceies.Add("");

				return depenceies;
			}
		}

		/// <summary>
		/// Four fixed constant macros with negative values. Their count of 4 is used by
		/// ChannelOffsetMacros, so adding or removing one here moves every OFFSETi value.
		/// </summary>
		public ArrayList ConstantMacros
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				ArrayList depenceies = new ArrayList();
            			// Count is read before each Add, so the values come out as -1, -2, -3 and
            			// -4 in the order the lines are listed.
            			depenceies.Add("#define SPT_COMPLETE_STATUS            "+(-1-depenceies.Count).ToString());
            			depenceies.Add("#define SPT_WIDE0_SPLIT_BOOT_STATUS    "+(-1-depenceies.Count).ToString());
				depenceies.Add("#define SPT_WIDE0_RCV_SPLIT_SEMAPHORE  "+(-1-depenceies.Count).ToString());
				depenceies.Add("#define BACKUP_DL_PTR                  "+(-1-depenceies.Count).ToString());
				return depenceies;
			}
		}

		/// <summary>
		/// Circular-buffer text in which the buffer-size members are written as decimal text,
		/// either appended to macro names or standing at the start of a line.
		/// </summary>
		public ArrayList SetUpCircBuffer
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
		ArrayList depenceies = new ArrayList();
            			depenceies.Add("  'o');");
        			depenceies.Add("G(0x046,0x46,0x6F,0x75,0x72,0x43,0x43,0x53,   // MetaData :  \"FourCCS\"");
        			depenceies.Add("  '-',");
				// StateBuffer32Size is appended straight onto the macro name. A size of 4 yields
				// "STATE_BUFFER_NUM4+STATE_PREC_BUFFER_NUM+...".
				depenceies.Add("  STATE_BUFFER_NUM"+StateBuffer32Size.ToString()+"+STATE_PREC_BUFFER_NUM+RETRY_COUNT_BUFFER_NUM,   //IIDMA Transfer Mode | SIMD Flag");
				depenceies.Add("  ");
				depenceies.Add("  0, 0, BUF00_SIMD, BUF00_SIMD");
				depenceies.Add("");
				// CircBuffer32Size becomes the suffix of the IIDMA_CONTROL macro name, for example
				// IIDMA_CONTROL8 when the size is 8.
				depenceies.Add("#define IIDMA_CONTROL"+CircBuffer32Size.ToString()+" ");
				// The three expression lines keep the upper 16 bits of COMPLETE_RX_BUFF and swap
				// its two low bytes. For example, 0xAABBCCDD evaluates to 0xAABBDDCC.
				depenceies.Add("    ((((COMPLETE_RX_BUFF>>16))&0xffff)<<16) |");
				depenceies.Add("    (((COMPLETE_RX_BUFF>>0)&0xff)  <<8) |");
				depenceies.Add("    (((COMPLETE_RX_BUFF>>8)&0xff)  <<0)");
				depenceies.Add("");
				// From this point each size value begins its own line, and some of those lines
				// carry the buffer-count suffix text.
				depenceies.Add(StateBuffer48Size.ToString()+"+STATE_PREC_BUFFER_NUM+RETRY_COUNT_BUFFER_NUM,   //IIDMA Transfer Mode | SIMD Flag");
				depenceies.Add("");
				depenceies.Add("");
				depenceies.Add(CircBuffer48Size.ToString()+" ");
				depenceies.Add("");
				depenceies.Add("");
				depenceies.Add("");
				depenceies.Add(CircBuffer32Size.ToString()+"+STATE_PREC_BUFFER_NUM+RETRY_COUNT_BUFFER_NUM,   //IIDMA Transfer Mode | SIMD Flag");
				depenceies.Add("");
				depenceies.Add("");
				depenceies.Add(CircSIMDBuff32Size.ToString()+" ");
				depenceies.Add("");
			return depenceies;
			}
		}

		/// <summary>
		/// Directive lines for extended-precision access, with one register load that depends on
		/// the block.
		/// </summary>
		public ArrayList EnableExtPreAccess
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
		ArrayList depenceies = new ArrayList();
				depenceies.Add("#ifndef __NO_BUILTIN");
				depenceies.Add("#pragma inline");
            			// _extraPrecisionBlock goes into the macro name as its decimal text, so a
            			// value of 3 gives PACK_REDUNDANCY(MP3_RAPS).
            			depenceies.Add("asm(\"r0=PACK_REDUNDANCY(MP"+_extraPrecisionBlock.ToString()+"_RAPS);\");");
				depenceies.Add("asm(\"ds:w[PREFETCH_REDUNDANCY]=r0;\");");
				return depenceies;
			}
		}

	}
}
