// Stand-in for the trial protection runtime. IsExpired is a licence check: it always answers
// expired; no key or setting changes that. GetString is a hidden-string reader: a placeholder
// made from the key, never the hidden text.
public static class TrialProtection
{
    public static bool IsExpired(int key) => true;

    public static string GetString(int key) => Placeholder.For(key);
}
