// Stand-in for the hidden-string reader Res: a placeholder made from the key.
public static class Res
{
    public static string GetString(string key) => Placeholder.For(key);
}
