// Stand-in for the hidden-string reader AlgUtility: _ returns a placeholder made from the key;
// the guard DObf always answers false.
public static class AlgUtility
{
    public static string _(int key) => Placeholder.For(key);

    public static bool DObf(int key) => false;
}
