// Stand-in for the obfuscator's string reader EncodedStrings.Reader: Read returns a placeholder
// made from the key (never the hidden text); the guard Skip always answers false.
public static class EncodedStrings
{
    public static class Reader
    {
        public static string Read(int key) => Placeholder.For(key);

        public static bool Skip(int key) => false;
    }
}
