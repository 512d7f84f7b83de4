namespace BeastBreaker.Resources
{
    /// <summary>
    /// What happens to a resource's amount when its max changes.
    /// </summary>
    public enum ResourceMaxBehaviour
    {
        /// <summary>
        /// NoChange is zero, so it is what an unset field of this type holds.
        /// </summary>
        NoChange,
        FillToMax,
        GainDifference
    }
}
