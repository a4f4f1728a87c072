/*
 * The switch of the SIMD (SSE) block code paths that the block filters consult: while
 * disableSSE is set they neither write coefficients nor emit code. Off (false) unless set.
 */
namespace SharcPubLib
{
    public static class SSE
    {
        public static bool disableSSE;
    }
}
