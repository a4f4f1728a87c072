// Stand-in for the host's hidden-string reader Analog.BaseLib.StringTable: GetString returns a
// placeholder made from the key.
namespace Analog.BaseLib
{
    public sealed class StringTable
    {
        public static readonly StringTable Instance = new StringTable();

        public string GetString(int key) => Placeholder.For(key);
    }
}
