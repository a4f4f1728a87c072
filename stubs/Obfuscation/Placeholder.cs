// Stand-in helper shared by the hidden-string readers in this folder. The real readers decode
// text that the obfuscator hid; these never decode anything. Each returns a placeholder made
// from the key alone, so the same key always gives the same text, and the text is a plain
// identifier (usable as a package name, a symbol or an XML element name).
using System.Text;

internal static class Placeholder
{
    public static string For(int key) => "S" + key;

    public static string For(string key)
    {
        var sb = new StringBuilder("S_");
        foreach (char c in key ?? "")
            sb.Append(char.IsLetterOrDigit(c) ? c : '_');
        return sb.ToString();
    }
}
