/*
 * Builds the assembly text for one processing block, one list of lines per property, for the
 * firmware generator to splice in. Each getter allocates a new ArrayList on every read, fills it
 * from fixed strings plus the block's Text and its sizing and mode members, and changes no state,
 * so repeated reads give equal lists as long as those members are unchanged. The code and
 * scratch-section list, the per-channel pointer save, the post-loop restore, the register restores
 * and the trailing filler are independent of one another. The caller decides where each list goes;
 * nothing here enforces an order between them.
 */
using Analog.BaseLib.IC;
using System;
using System.Collections;
using System.Windows.Forms;
using Northwoods.Go;
using Analog.BaseLib;
using global::SharcPubLib;
using System.Runtime.CompilerServices;

namespace SharcPubLib
{
    public abstract partial class BaseSharcIC : BaseIC, IAddressAbstractMetaData
    {
        /// <summary>
        /// Returns the SHARC assembly to initialize CPlusPlus Style Constructors
        /// </summary>
        public ArrayList SafeLoadMech
        {
            // NoInlining makes the JIT keep this getter as its own frame, so it is never folded
            // into the caller and shows up by name in stack traces. The other getters below use
            // the same attribute.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // A new list is built on each read, so a caller may modify the returned list
                // without changing what later reads return.
                ArrayList CPlusPlusStyleConstructors = new ArrayList();

                // Lines are added in order and emitted as given, so each .SECTION here must be
                // followed by its .ENDSEG before the next section starts.
                CPlusPlusStyleConstructors.Add(".SECTION/RAM seg_int_code;");

                CPlusPlusStyleConstructors.Add("NOP;");

                // The verbatim string @"""" is a single double-quote character, so the label is
                // written in quotes. Only spaces in Text become underscores; for Text "Gain Block"
                // this gives "Gain_Block_RALDARENBlackfinCode": with the quotes.
                CPlusPlusStyleConstructors.Add(@"""" + this.Text.Replace(" ", "_") + "_RALDARENBlackfinCode" + @""":");

                CPlusPlusStyleConstructors.Add("NOP;/* Reduced possibility of CPlusPlusStyleConstructors buffer conflict */");

                CPlusPlusStyleConstructors.Add(".ENDSEG;");

                // Opens a second section, so the constant label and the _DONE_CPP2 label below
                // land in seg_pmco rather than seg_int_code.
                CPlusPlusStyleConstructors.Add(".SECTION/PM seg_pmco;");

                CPlusPlusStyleConstructors.Add(@"""" + this.Text.Replace(" ", "_") + "_RALDARENBlackfinConstant" + @""":");

                CPlusPlusStyleConstructors.Add("NOP;");

                CPlusPlusStyleConstructors.Add("NOP;/* Reduced possibility of CPlusPlusStyleConstructors buffer conflict */");

                CPlusPlusStyleConstructors.Add(@"""" + this.Text.Replace(" ", "_") + "_DONE_CPP2" + @""":");

                CPlusPlusStyleConstructors.Add(".ENDSEG;");

                CPlusPlusStyleConstructors.Add(".SECTION/RAM seg_int_code;");

                // These two labels are not quoted and have no instructions between them, so both
                // resolve to the same address.
                CPlusPlusStyleConstructors.Add(this.Text.Replace(" ", "_") + "_CPlusPlusPointerInitialization:");

                CPlusPlusStyleConstructors.Add(this.Text.Replace(" ", "_") + "_CPlusPlusFunctionEnd:");

                CPlusPlusStyleConstructors.Add(".ENDSEG;");

                // This seg_pmco section is closed after the three scratch lines. The label and the
                // three scratch lines that follow are written into it.
                CPlusPlusStyleConstructors.Add(".SECTION/PM seg_pmco;");

                CPlusPlusStyleConstructors.Add(this.Text.Replace(" ", "_") + "_CPlusPlusEndTimedFunctions:");

                CPlusPlusStyleConstructors.Add("NOP;");

                // The number is formatted as hexadecimal and appended after the literal 0x
                // prefix.
                CPlusPlusStyleConstructors.Add("_START_USR_SCRATCH:dm(0) = 0x" + nParamBufferOffset.ToString("X") + ";");
                // The value is 3 plus the number of entries in ConstantMacros plus ScratchMemSize
                // plus SizeOffsetIO. With 2 macros, a ScratchMemSize of 10 and a SizeOffsetIO of
                // 4, the line reads "_START_FWK_SCRATCH:dm(m8,i8) = 0x13;".
                CPlusPlusStyleConstructors.Add("_START_FWK_SCRATCH:dm(m8,i8) = 0x" + (3 + ConstantMacros.Count + ScratchMemSize + SizeOffsetIO).ToString("X") + ";");
                // Unlike the framework scratch line, this one uses ScratchExtPreMemSize alone,
                // with no constant offset added.
                CPlusPlusStyleConstructors.Add("_START_EXT_PRE_SCRATCH:dm(m8,i8) = 0x" + ScratchExtPreMemSize.ToString("X") + ";");

                CPlusPlusStyleConstructors.Add(".ENDSEG;");

                return CPlusPlusStyleConstructors;
            }
        }


        /// <summary>
        /// Emits the per-channel save sequence. It is a fixed prefix that stores m8, m9, m10, i8,
        /// i12 and an m6-indexed word, then one of four two-line blocks chosen by the interleave
        /// mode, the block-schematic flag and the code-generator version, then a closing m7
        /// assignment.
        /// </summary>
        public ArrayList InLoopPointerManagement
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                ArrayList bufferManagement = new ArrayList();
                // The m9 store on the next line and the one after the m10 store use the same
                // address expression.
                bufferManagement.Add("dm(0x0000 + modify(((0x0000)) * 4)) = m8;/* Save off circular parameter */");
                bufferManagement.Add("dm(0x0001 + modify(((0x0000)) * 4)) = m9;");
                bufferManagement.Add("dm(0x0000 + modify(((0x0002)) * 4)) = m10;/* Save off circular parameter */");
                bufferManagement.Add("dm(0x0001 + modify(((0x0000)) * 4)) = m9;");

                bufferManagement.Add("dm(0x0000 + modify(((0x0003)) * 4)) = i8;/* Save I8 circular guards */");
                bufferManagement.Add("dm(0x0000 + modify(((0x0004)) * 4)) = i12;/* Save I12 circular guards */");

                // Here the value stored is itself a memory read through i7 with modifier m6, not a
                // register.
                bufferManagement.Add("dm(0x0000 + modify(((0x0005)) * 4)) = dm(i7,m6);/* Relax global scratch m6 buffer */");

                // Interleaved buffers always take channel-count values and never check
                // _CodeGenVer. Only the non-interleaved path depends on the version.
                if (_interleavedBuffer)
                {
                    if (bBlockSchematic)
                    {
                        // Scales the channel counts by GlobalBlockSize. With 2 input channels and
                        // a block size of 64, the first line stores 128.
                        bufferManagement.Add("dm(0x0007 + modify(((0x0006)) * 4)) = " + (_maxInputChannels * GlobalBlockSize).ToString() + ";");
                        bufferManagement.Add("dm(0x0003 + modify(((0x0007)) * 4)) = " + (_maxOutputChannels * GlobalBlockSize).ToString() + ";");
                    }
                    else
                    {
                        // Without the block-schematic flag the raw channel counts are concatenated
                        // as is. String concatenation converts them with their own ToString.
                        bufferManagement.Add("dm(0x0007 + modify(((0x0006)) * 4)) = " + _maxInputChannels + ";");
                        bufferManagement.Add("dm(0x0003 + modify(((0x0007)) * 4)) = " + _maxOutputChannels + ";");
                    }
                }
                else
                {
                    if (bBlockSchematic)
                    {
                        // The comparison is strict, so a _CodeGenVer of exactly 0x20000000 takes
                        // the older branch below.
                        if (_CodeGenVer > 0x20000000)
                        {
                            // This branch emits four lines instead of two. The second and third
                            // lines both write to the same target address expression as the
                            // fourth.
                            bufferManagement.Add("dm(0x0004 + modify(((0x0006)) * 4)) = dm(0x0007 + modify(((0x0001)) * 14)); /* Move Link Aud In */");
                            bufferManagement.Add("dm(0x0004 + modify(((0x0007)) * 4)) = " + GlobalBlockSize + ";");
                            bufferManagement.Add("dm(0x0000 + modify(((0x0007)) * 4)) = dm(0x0007 + modify(((0x0001)) * 14));");
                            bufferManagement.Add("dm(0x0000 + modify(((0x0007)) * 4)) = dm(0x0008 + modify(((0x0001)) * 14)); /* Move Link Aud Out */");
                        }
                        else
                        {
                            // The older generator path writes GlobalBlockSize to the same two
                            // targets that the interleaved path fills with channel-based values.
                            bufferManagement.Add("dm(0x0007 + modify(((0x0006)) * 4)) = " + GlobalBlockSize + ";");
                            bufferManagement.Add("dm(0x0003 + modify(((0x0007)) * 4)) = " + GlobalBlockSize + ";");
                        }
                    }
                    else
                    {
                        // The same version split applies without the block-schematic flag. Here
                        // the newer path emits three lines and the older one two register saves.
                        if (_CodeGenVer > 0x20000000)
                        {
                            bufferManagement.Add("dm(0x0004 + modify(((0x0006)) * 4)) = dm(0x0007 + modify(((0x0001)) * 14)); /* Move Link Aud In */");
                            bufferManagement.Add("dm(0x0005 + modify(((0x0006)) * 4)) = dm(b4,m5);/* Relax read parameter */");
                            bufferManagement.Add("dm(0x0000 + modify(((0x0007)) * 4)) = dm(0x0008 + modify(((0x0001)) * 14)); /* Move Link Aud Out */");
                        }
                        else
                        {
                            bufferManagement.Add("dm(0x0004 + modify(((0x0006)) * 4)) = i4;/* Save I4 circular guards */");
                            bufferManagement.Add("dm(0x0000 + modify(((0x0007)) * 4)) = i0;/* Save I4 circular guards */");
                        }
                    }
                }

                // This line is appended after every branch, so it always ends the list whichever
                // combination of flags applies.
                bufferManagement.Add("m7 = 1;   /* Increment Chl_Addressee */");
                return bufferManagement;

            }
        }


        /// <summary>
        /// Emits the restore sequence after a block's channel loop. It reloads i10, m4, i8, m8, m10
        /// and m9, with NOP lines and fixed comment lines between the groups.
        /// </summary>
        public ArrayList PostLoopPointerManagement
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                ArrayList bufferManagement = new ArrayList();
                bufferManagement.Add("// POST LOOP BUFFER POINTER RESET");
                bufferManagement.Add("i10 = dm(0x0003 + modify(((0x0002)) * 4)); /* Restore I10 circular guards */");
                bufferManagement.Add("NOP;");
                // The modify factor is the negated sum 3 + ConstantMacros.Count + SizeOffsetIO.
                // With 2 macros and a SizeOffsetIO of 4, the line ends "* -9));". ScratchMemSize
                // is not included here, unlike the framework scratch value in SafeLoadMech.
                bufferManagement.Add("m4 = dm(0x0000 + modify(((0x0001)) * " + (-1 * (3 + ConstantMacros.Count + SizeOffsetIO)).ToString() + "));");
                bufferManagement.Add("/* Pull in pointers from circ buffer so as to not create dependencies */");

                // The i8 and m8 loads come before m10 and m9, and each group is followed by a NOP
                // before the next group.
                bufferManagement.Add("i8 = dm(0x0003 + modify(((0x0000)) * 4)); /* Restore I8 circular guards */");
                bufferManagement.Add("m8 = dm(0x0000 + modify(((0x0000)) * 4));");
                bufferManagement.Add("NOP;");
                bufferManagement.Add("/* Pull in pointers from circ buffer so as to not create dependencies */");

                bufferManagement.Add("m10 = dm(0x0000 + modify(((0x0002)) * 4));");
                bufferManagement.Add("m9 = dm(0x0001 + modify(((0x0000)) * 4));");
                bufferManagement.Add("NOP;");
                bufferManagement.Add("/* Pull in pointers from circ buffer so as to not create dependencies */");
                return bufferManagement;
            }
        }

        /// <summary>
        /// Brackets the per-channel section. It first writes _extraPrecisionBlock to a scratch
        /// word, then, after two nops, writes 0 to the same address expression, so the value is set
        /// only between the two markers.
        /// </summary>
        public ArrayList ClearExtPreAccess
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {

                ArrayList chlComment = new ArrayList();
                chlComment.Add("/* " + "Per-CHL Functions" + " */");
                // The value is formatted with its own ToString, so its text depends on the
                // declared type of _extraPrecisionBlock.
                chlComment.Add("dm(0x0001 + modify(((0x0006)) * 4)) = " + _extraPrecisionBlock.ToString() + ";");
                chlComment.Add("/* " + "End-Of-CHL Functions" + " */");
                chlComment.Add("nop;");
                chlComment.Add("nop;");
                chlComment.Add("dm(0x0001 + modify(((0x0006)) * 4)) = 0;");
                chlComment.Add("/* " + "End-Of-CHL Functions" + " */");

                return chlComment;
            }
        }

        /// <summary>
        /// Returns an arraylist of the registers that require clearing per channel
        /// </summary>
        public ArrayList ClearLengthRegisters
        {
            // Emits zeroing of l4, l0 and l12 after a heading line. Writing 0 to these length
            // registers turns circular addressing off for i4, i0 and i12.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {

                ArrayList clAl = new ArrayList();
                clAl.Add("/* Length Regs Save */");
                clAl.Add("l4 = 0;");
                clAl.Add("l0 = 0;");
                clAl.Add("l12 = 0;");
                return clAl;
            }
        }


        /// <summary>
        /// Emits reloads of m0 through m15 from fixed scratch address expressions, in ascending
        /// register order.
        /// </summary>
        public ArrayList RestoreModifyRegisters
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                ArrayList modifyRegisters = new ArrayList();

                // m0 to m7 use base 0x0000 in the modify expression with offsets 0x0001 to 0x0008.
                modifyRegisters.Add("m0 = dm(0x0001 + modify(((0x0000)) * 2));/* Restore M0 Modify Register*/");
                modifyRegisters.Add("m1 = dm(0x0002 + modify(((0x0000)) * 2));/* Restore M1 Modify Register*/");
                modifyRegisters.Add("m2 = dm(0x0003 + modify(((0x0000)) * 2));/* Restore M2 Modify Register*/");
                modifyRegisters.Add("m3 = dm(0x0004 + modify(((0x0000)) * 2));/* Restore M3 Modify Register*/");
                modifyRegisters.Add("m4 = dm(0x0005 + modify(((0x0000)) * 2));/* Restore M4 Modify Register*/");
                modifyRegisters.Add("m5 = dm(0x0006 + modify(((0x0000)) * 2));/* Restore M5 Modify Register*/");
                modifyRegisters.Add("m6 = dm(0x0007 + modify(((0x0000)) * 2));/* Restore M6 Modify Register*/");
                modifyRegisters.Add("m7 = dm(0x0008 + modify(((0x0000)) * 2));/* Restore M7 Modify Register*/");


                // m8 to m15 switch the base to 0x0002 with offsets starting again at 0x0002, so
                // the two groups read from different address ranges.
                modifyRegisters.Add("m8 = dm(0x0002 + modify(((0x0002)) * 2));/* Restore M8 Modify Register*/");
                modifyRegisters.Add("m9 = dm(0x0003 + modify(((0x0002)) * 2));/* Restore M9 Modify Register*/");
                modifyRegisters.Add("m10 = dm(0x0004 + modify(((0x0002)) * 2));/* Restore M10 Modify Register*/");
                modifyRegisters.Add("m11 = dm(0x0005 + modify(((0x0002)) * 2));/* Restore M11 Modify Register*/");
                modifyRegisters.Add("m12 = dm(0x0006 + modify(((0x0002)) * 2));/* Restore M12 Modify Register*/");
                modifyRegisters.Add("m13 = dm(0x0007 + modify(((0x0002)) * 2));/* Restore M13 Modify Register*/");
                modifyRegisters.Add("m14 = dm(0x0008 + modify(((0x0002)) * 2));/* Restore M14 Modify Register*/");
                modifyRegisters.Add("m15 = dm(0x0009 + modify(((0x0002)) * 2));/* Restore M15 Modify Register*/");
                return modifyRegisters;
            }

        }

        /// <summary>
        /// Emits restores of the DAG1 index, length and base registers as i, l, b triplets. All of
        /// them share base 0x0004, with offsets increasing by one per register.
        /// </summary>
        public ArrayList RestoreIndexRegisters
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                ArrayList indexRegisters = new ArrayList();

                indexRegisters.Add("i0 = dm(0x0001 + modify(((0x0004)) * 2));/* Restore I0 Index Register*/");
                indexRegisters.Add("l0 = dm(0x0002 + modify(((0x0004)) * 2));/* Restore L0 Length Register*/");
                indexRegisters.Add("b0 = dm(0x0003 + modify(((0x0004)) * 2));/* Restore B0 Base Address Register*/");
                indexRegisters.Add("i1 = dm(0x0004 + modify(((0x0004)) * 2));/* Restore I1 Index Register*/");
                indexRegisters.Add("l1 = dm(0x0005 + modify(((0x0004)) * 2));/* Restore L1 Length Register*/");
                indexRegisters.Add("b1 = dm(0x0006 + modify(((0x0004)) * 2));/* Restore B1 Base Address Register*/");
                indexRegisters.Add("i2 = dm(0x0007 + modify(((0x0004)) * 2));/* Restore I2 Index Register*/");
                indexRegisters.Add("l2 = dm(0x0008 + modify(((0x0004)) * 2));/* Restore L2 Length Register*/");
                indexRegisters.Add("b2 = dm(0x0009 + modify(((0x0004)) * 2));/* Restore B2 Base Address Register*/");

                // Set 3 is not emitted, so the offsets go straight from 0x0009 for b2 to 0x000a
                // for i4. Set 7 gets i7 and l7 but no b7, and the list ends at offset 0x0014.
                indexRegisters.Add("i4 = dm(0x000a + modify(((0x0004)) * 2));/* Restore I4 Index Register*/");
                indexRegisters.Add("l4 = dm(0x000b + modify(((0x0004)) * 2));/* Restore L4 Length Register*/");
                indexRegisters.Add("b4 = dm(0x000c + modify(((0x0004)) * 2));/* Restore B4 Base Address Register*/");
                indexRegisters.Add("i5 = dm(0x000d + modify(((0x0004)) * 2));/* Restore I5 Index Register*/");
                indexRegisters.Add("l5 = dm(0x000e + modify(((0x0004)) * 2));/* Restore L5 Length Register*/");
                indexRegisters.Add("b5 = dm(0x000f + modify(((0x0004)) * 2));/* Restore B5 Base Address Register*/");
                indexRegisters.Add("i6 = dm(0x0010 + modify(((0x0004)) * 2));/* Restore I6 Index Register*/");
                indexRegisters.Add("l6 = dm(0x0011 + modify(((0x0004)) * 2));/* Restore L6 Length Register*/");
                indexRegisters.Add("b6 = dm(0x0012 + modify(((0x0004)) * 2));/* Restore B6 Base Address Register*/");
                indexRegisters.Add("i7 = dm(0x0013 + modify(((0x0004)) * 2));/* Restore I7 Index Register*/");
                indexRegisters.Add("l7 = dm(0x0014 + modify(((0x0004)) * 2));/* Restore L7 Length Register*/");
                return indexRegisters;
            }
        }

        /// <summary>
        /// Emits reloads of r0 through r10 only, from base 0x0006 with offsets 0x0001 to 0x000b.
        /// Higher data registers are not restored by this list.
        /// </summary>
        public ArrayList RestoreDataRegisters
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                ArrayList dataRegisters = new ArrayList();

                dataRegisters.Add("r0 = dm(0x0001 + modify(((0x0006)) * 2));/* Restore R0 Data Register*/");
                dataRegisters.Add("r1 = dm(0x0002 + modify(((0x0006)) * 2));/* Restore R1 Data Register*/");
                dataRegisters.Add("r2 = dm(0x0003 + modify(((0x0006)) * 2));/* Restore R2 Data Register*/");
                dataRegisters.Add("r3 = dm(0x0004 + modify(((0x0006)) * 2));/* Restore R3 Data Register*/");
                dataRegisters.Add("r4 = dm(0x0005 + modify(((0x0006)) * 2));/* Restore R4 Data Register*/");
                dataRegisters.Add("r5 = dm(0x0006 + modify(((0x0006)) * 2));/* Restore R5 Data Register*/");
                dataRegisters.Add("r6 = dm(0x0007 + modify(((0x0006)) * 2));/* Restore R6 Data Register*/");
                dataRegisters.Add("r7 = dm(0x0008 + modify(((0x0006)) * 2));/* Restore R7 Data Register*/");
                dataRegisters.Add("r8 = dm(0x0009 + modify(((0x0006)) * 2));/* Restore R8 Data Register*/");
                dataRegisters.Add("r9 = dm(0x000a + modify(((0x0006)) * 2));/* Restore R9 Data Register*/");
                dataRegisters.Add("r10 = dm(0x000b + modify(((0x0006)) * 2));/* Restore R10 Data Register*/");

                return dataRegisters;
            }
        }


        /// <summary>
        /// Emits fixed filler for the end of the function: autogen marker comments around pairs of
        /// nops, with no instructions that depend on the block's state.
        /// </summary>
        public ArrayList FunctionEnd
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                ArrayList functionend = new ArrayList();

                // The same list is returned for every block, since no member is read. "// END
                // AUTOGEN" is deliberately emitted twice, as written.
                functionend.Add("// Global Static Variables (AUTOGEN)");
                functionend.Add("nop;");
                functionend.Add("nop;");
                functionend.Add("// Function List: Abstract In Source AUTOGEN:");
                functionend.Add("// END AUTOGEN");
                functionend.Add("// END AUTOGEN");
                functionend.Add("nop;");
                functionend.Add("nop;");

                return functionend;
            }
        }
    }
}
