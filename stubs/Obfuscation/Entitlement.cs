// Stand-in for the entitlement check Entitlement.Accepted: a licence check that always refuses.
public static class Entitlement
{
    public static bool Accepted(int key) => false;
}
