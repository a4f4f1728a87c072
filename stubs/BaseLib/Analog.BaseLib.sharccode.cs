// Stand-in for the host's Analog.BaseLib.sharccode: the comment lines the host's SHARC code
// generator puts into generated code, by section.
namespace Analog.BaseLib.sharccode
{
    /// <summary>Comment lines that head the sections of generated SHARC code.</summary>
    public static class Comments
    {
        public const string CODEFASTLOOP = "/* fast loop over the block */";
        public const string CODEFIXEDPOINT = "/* fixed-point arithmetic */";
        public const string CODEFUNCTIONHEADER = "/* function header */";
        public const string CODEFUNCTIONHEADER_CIRCBBUFER = "/* function header: circular buffer */";
        public const string CODEFUNCTION_BEGIN = "/* function begin */";
        public const string CODEFUNCTION_END = "/* function end */";
        public const string CODEHEADER_2ND_ORDER_FILTER = "/* second-order filter */";
        public const string CODEHEADER_MCH = "/* multichannel */";
        public const string CODEINPUTPOINTER = "/* input pointer */";
        public const string CODEMAD0_INPUT = "/* multiply-accumulate from the input */";
        public const string CODEOUTPUTPOINTER = "/* output pointer */";
    }
}
