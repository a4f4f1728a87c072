// Stand-in for the obfuscator's marker attribute [obfu(obfuscation.Feature...)]: carries nothing.
using System;

[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
public sealed class obfu : Attribute
{
    public obfu(params obfuscation.Feature[] features) { }
}

public static class obfuscation
{
    public enum Feature { obfid, noInlining, rename, erdw }
}
