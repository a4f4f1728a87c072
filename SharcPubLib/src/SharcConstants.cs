/*
 * Names the IC settings that UpdateICControlProperties takes (each command is its own name), the
 * marker for a value not yet read, and the extension-module markers the code generator tests for.
 */
using System;

namespace SharcPubLib
{
    /// <summary>Marks algorithm classes whose growth for external modules is their repeat count.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class ExtAlgRepeatable : Attribute
    {
    }

    /// <summary>Algorithms built as stage-2 external modules.</summary>
    public interface ISharcExt
    {
    }

    /// <summary>External modules that run as pre-processing (state kept in 48-bit memory).</summary>
    public interface ISharcExtPre
    {
    }

    public static class MacroKeys
    {
        public const string NOTREAD = "NOTREAD";
    }

    public static class SharcConstants
    {
        public const string EMAPISelect = "EMAPISelect";
        public const string EMBypass = "EMBypass";
        public const string EMBypassVersioncheck = "EMBypassVersioncheck";
        public const string EMInitInOutBut = "EMInitInOutBut";
        public const string EMInterleavedBuffer = "EMInterleavedBuffer";
        public const string EMMaxInputChannel = "EMMaxInputChannel";
        public const string EMMaxOutputChannel = "EMMaxOutputChannel";
        public const string EMPTR5 = "EMPTR5";
        public const string EMRegAddr_CC5 = "EMRegAddr_CC5";
        public const string EM_Data32BMemSize = "EM_Data32BMemSize";
        public const string EM_Data32CMemSize = "EM_Data32CMemSize";
        public const string EM_Data48MemSize = "EM_Data48MemSize";
        public const string EM_DataMemSize = "EM_DataMemSize";
        public const string EM_ParMemSize = "EM_ParMemSize";
        public const string EM_ProgBMemSize = "EM_ProgBMemSize";
        public const string EM_ProgMemSize = "EM_ProgMemSize";
        public const string EM_VisaEnable = "EM_VisaEnable";
        public const string EMptrBuf6 = "EMptrBuf6";
    }
}
