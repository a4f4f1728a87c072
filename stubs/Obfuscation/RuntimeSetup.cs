// Stand-in for the obfuscator's initialiser RuntimeSetup.Loader: does nothing.
public static class RuntimeSetup
{
    public static class Loader
    {
        public static void Initialize() { }
    }
}
