namespace BeastBreaker.Resources
{
    /// <summary>
    /// Which objects a ResourceCollection spends first.
    /// </summary>
    public enum SpendMethod
    {
        FIRST,
        LAST,
        RANDOM
    }
}
