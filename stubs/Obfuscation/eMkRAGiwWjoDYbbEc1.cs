// Stand-in for the obfuscator's string reader eDyvLNuENDt5Xi1U2C.eMkRAGiwWjoDYbbEc1:
// exnYuFjoV returns a placeholder made from the key (never the hidden text) and the guard
// eU2BCsX08 always answers false.
namespace eDyvLNuENDt5Xi1U2C
{
    public static class eMkRAGiwWjoDYbbEc1
    {
        public static string exnYuFjoV(int key) => Placeholder.For(key);

        public static bool eU2BCsX08(int key) => false;
    }
}
