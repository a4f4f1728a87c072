// Stand-in for the trial runtime's initialiser PublicTrial: does nothing.
public static class PublicTrial
{
    public static void Initialize() { }
}
