// Stand-in for the obfuscator's guard AssemblyRef.StreamingRT: always false.
public static class AssemblyRef
{
    public static bool StreamingRT => false;
}
