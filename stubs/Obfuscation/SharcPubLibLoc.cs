// Stand-in for the hidden-string reader SharcPubLibLoc: a placeholder made from the key.
public static class SharcPubLibLoc
{
    public static string GetString(int key) => Placeholder.For(key);
}
