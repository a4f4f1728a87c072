// Stand-in for the host's licence checker Analog.Licensing.SVBChecker: always expired.
namespace Analog.Licensing
{
    public static class SVBChecker
    {
        public static bool HasExpired => true;
    }
}
