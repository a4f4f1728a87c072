// Stand-in for the obfuscator's initialiser ModuleBootstrap: does nothing.
public static class ModuleBootstrap
{
    public static void Initialize() { }
}
