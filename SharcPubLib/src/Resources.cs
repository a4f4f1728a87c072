/*
 * The library's own resource strings, in their plainest form: serialization keys and property
 * names are the names themselves, the three DLM address-table keys are the section names that
 * DLMManager relocates (Code_A, Code_B, Param), and the two API selections are the adapter
 * versions the register forms offer.
 */
namespace SharcPubLib
{
    internal static class Resources
    {
        public const string uCheckSum = "CheckSum";
        public const string uDLMTables = "DLMTables";
        public const string uGraph = "Graph";
        public const string uHiddenProperty = "HiddenProperty";
        public const string uIsFrozen = "IsFrozen";
        public const string uLDRNotfoundMsg = " was not found.";
        public const string uLDRNotfoundTitle = "Loader file";
        public const string uLibNotFound = "The dynamic module library (libdynsharc) was not found.";
        public const string uNDMA = "NDMA";
        public const string uProgramdataB = "ProgramdataB";
        public const string uProject = "Project number ";
        public const string uSSnID = "SSnID";
        public const string uSSnIDErrorMsg = "The project number must be 0 to 3.";
        public const string uSSnIDPrompt = "Project number (0 to 3):";
        public const string uSharc14001 = "USB-EZ110 Rev 1.08";
        public const string uSharc14003 = "USB-EZ100 Rev 2.08";
        public const string uSharcDSPIC = "SHARC DSP IC";
        public const string ualgoHasMIPS = "algoHasMIPS";
        public const string ualgoMIPS = "algoMIPS";
        public const string ubBypassVersion = "bBypassVersion";
        public const string ubMasterBypass = "bMasterBypass";
        public const string uimmInstr = "Code_A";
        public const string uimmStateAddr = "Code_B";
        public const string upaddr = "Param";
    }
}
