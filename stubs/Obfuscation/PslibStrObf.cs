// Stand-in for the hidden-string reader pslib_StrObf(key) that ExtModCell calls: a placeholder
// made from the key.
public static class PslibStrObf
{
    public static string pslib_StrObf(int key) => Placeholder.For(key);
}
