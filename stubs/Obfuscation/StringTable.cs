// Stand-in for the hidden-string reader StringTable: Get returns a placeholder made from the key;
// the guard Check always answers false.
public static class StringTable
{
    public static string Get(int key) => Placeholder.For(key);

    public static bool Check(int key) => false;
}
