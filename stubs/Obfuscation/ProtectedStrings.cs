// Stand-in for the hidden-string reader ProtectedStrings (called both as ProtectedStrings.Get and
// ProtectedStrings.Table.Get): a placeholder made from the key.
public static class ProtectedStrings
{
    public static string Get(int key) => Placeholder.For(key);

    public static class Table
    {
        public static string Get(int key) => Placeholder.For(key);
    }
}
