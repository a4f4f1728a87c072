// Stand-in for the hidden-string reader Right.GetString(ByteView.ldecfJj(...)). ldecfJj does not
// decode its argument: it turns the encoded text into a numeric key (a fixed hash of its
// characters), and GetString returns the placeholder for that key.
public static class ByteView
{
    public static int ldecfJj(string encoded)
    {
        int key = 17;
        foreach (char c in encoded ?? "")
            key = unchecked(key * 31 + c);
        return key & 0x7fffffff;
    }
}

public static class Right
{
    public static string GetString(int key) => Placeholder.For(key);
}
