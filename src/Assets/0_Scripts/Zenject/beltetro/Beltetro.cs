namespace beltetro
{
    // Only here so the namespace exists: it is imported but none of its types are used.
    internal static class Beltetro
    {
    }
}
