// Stand-in for the obfuscator's guard HelperFunctionsClass.AlgorithmOldBuild: always false.
public static class HelperFunctionsClass
{
    public static bool AlgorithmOldBuild() => false;
}
