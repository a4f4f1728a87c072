// Stand-in for the host's Analog.BaseLib.Parse: the package write modes of parsed values.
namespace Analog.BaseLib.Parse
{
    public class ParseValue
    {
        /// <summary>Package modes: an integer value is written as one data/address pair.</summary>
        public static class numModes
        {
            public const int INT_MODE = 1;
        }
    }
}
