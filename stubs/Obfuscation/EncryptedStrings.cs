// Stand-in for the hidden-string reader EncryptedStrings: a placeholder made from the key.
public static class EncryptedStrings
{
    public static string Get(int key) => Placeholder.For(key);
}
