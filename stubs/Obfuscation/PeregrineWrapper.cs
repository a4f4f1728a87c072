// Stand-in for the hidden-string reader PeregrineWrapper.Instance.GetResString: a placeholder
// made from the key.
public sealed class PeregrineWrapper
{
    public static readonly PeregrineWrapper Instance = new PeregrineWrapper();

    public string GetResString(string key) => Placeholder.For(key);
}
