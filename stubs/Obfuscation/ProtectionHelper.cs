// Stand-in for the protection runtime's ProtectionHelper. IsActive is a licence check: it always
// answers not active; no key or setting changes that. GetString is a hidden-string reader: a
// placeholder made from the key, never the hidden text.
public static class ProtectionHelper
{
    public static bool IsActive(int key) => false;

    public static string GetString(int key) => Placeholder.For(key);
}
