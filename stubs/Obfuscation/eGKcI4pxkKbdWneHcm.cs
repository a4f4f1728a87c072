// Stand-in for the obfuscator's initialiser eAbGoIsqK6cNixmxob.eGKcI4pxkKbdWneHcm: does nothing.
namespace eAbGoIsqK6cNixmxob
{
    public static class eGKcI4pxkKbdWneHcm
    {
        public static void f1tu9b1zQsHHs() { }
    }
}
