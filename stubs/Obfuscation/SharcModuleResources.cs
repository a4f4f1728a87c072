// Stand-in for the hidden-string reader SharcModuleResources: a placeholder made from the key.
public static class SharcModuleResources
{
    public static string GetString(string key) => Placeholder.For(key);
}
