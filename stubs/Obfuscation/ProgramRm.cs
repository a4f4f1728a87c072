// Stand-in for the hidden-string reader Program.rm.GetString: a placeholder made from the key.
public static class Program
{
    public static readonly HiddenResources rm = new HiddenResources();

    public sealed class HiddenResources
    {
        public string GetString(string key) => Placeholder.For(key);
    }
}
