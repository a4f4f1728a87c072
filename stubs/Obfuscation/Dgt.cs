// Stand-in for the hidden-string reader called as an extension, key.Dgt(): a placeholder made
// from the key.
public static class DgtStrings
{
    public static string Dgt(this int key) => Placeholder.For(key);
}
