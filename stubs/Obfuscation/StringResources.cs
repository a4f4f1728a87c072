// Stand-in for the hidden-string reader StringResources: a placeholder made from the key.
public static class StringResources
{
    public static string Get(int key) => Placeholder.For(key);
}
