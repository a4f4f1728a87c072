/*
 * Holds one external module's code bytes together with lists of relocation and data-buffer records
 * collected while the module is processed.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;

namespace SharcPubLib
{
    public class ExtModuleInfo
    {
        public Byte[] moduleCode;
        public Byte[] moduleCodeB;      // Backup for clean from ModuleEmbbed

        public int[] moduleTable;       // Only for ###.h to search function sections

        public ArrayList gblCodeRelInfo;
        public ArrayList gblTblRelInfo;
        public ArrayList gblDataRelInfo;    
        public ArrayList gblConstRelInfo;
        public ArrayList gblDataBuffList;   // 4, 6, 8
        public ArrayList gblDataBuffOfst;   // 4, 6, 8
        public ArrayList gblDataSecCodeRel; // item1: symbols, item2: source addr, item3: destination
        public ArrayList gblDataSecDataRel; // item1: symbols, item2: source addr, item3: destination

        public Boolean isSWC;

        /// <summary>
        /// Constructor
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ExtModuleInfo()
        {
            // -1 marks the init code offset and the init and process code blocks as not yet found.
            nInitCodeOffset = -1;
            nInitCodeBlock = -1;
            nProcessCodeBlock = -1;

            // gblConstRelInfo, gblDataSecCodeRel and gblDataSecDataRel are not created here, so
            // they stay null until a caller assigns them. The same holds for moduleCode,
            // moduleCodeB and moduleTable.
            gblCodeRelInfo = new ArrayList();
            gblDataRelInfo = new ArrayList();
            gblTblRelInfo = new ArrayList();
            gblDataBuffList = new ArrayList();
            gblDataBuffOfst = new ArrayList();

            isSWC = false;
        }

        public long nInitCodeOffset;
        public long nInitCodeBlock;
        public long nProcessCodeBlock;     
    }
}
