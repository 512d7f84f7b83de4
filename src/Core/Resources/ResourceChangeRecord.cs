/*
 * Records one change to a resource's amount: the start, the requested change and the result after
 * clamping to the resource's max and zero rules. Flags report whether the request overshot those
 * limits.
 */
namespace BeastBreaker.Resources
{
    public class ResourceChangeRecord
    {
        public Resource resource;
        public int startAmount;
        public int resultAmount;
        public int changeAmount;

        /// <summary>
        /// Uses the unclamped sum, so it stays true after clamping: max 10, start 8, change 5 gives
        /// 13 &gt; 10, though the result is 10.
        /// </summary>
        public bool didPushMax => resource.hasMax && startAmount + changeAmount > resource.max;
        public bool didPushZero => !resource.canGoNegative && startAmount + changeAmount < 0;
        public bool didBecomeZero => resultAmount == 0;
        public bool didBecomeMax => resource.hasMax && resultAmount == resource.max;

        public ResourceChangeRecord(Resource resource, int startAmount)
        {
            this.resource = resource;
            this.startAmount = startAmount;
            this.resultAmount = startAmount;
        }

        public ResourceChangeRecord(Resource resource, int startAmount, int changeAmount)
        {
            this.resource = resource;
            this.startAmount = startAmount;
            this.changeAmount = changeAmount;
            this.resultAmount = startAmount + changeAmount;
            ClampResultAmount();
        }

        /// <summary>
        /// For the two-argument constructor, the caller sets resultAmount and then calls this to
        /// clamp it and derive changeAmount from it.
        /// </summary>
        public void CalculateChangeAmount()
        {
            ClampResultAmount();
            changeAmount = resultAmount - startAmount;
        }

        private void ClampResultAmount()
        {
            // Caps at max only when the amount rose: start 15, max 10, result 12 is left at 12
            // because 12 is not above 15.
            if (resource.hasMax && !resource.canGoPastMax && resultAmount > resource.max && resultAmount > startAmount)
            {
                resultAmount = resource.max;
            }
            if (!resource.canGoNegative && resultAmount < 0)
            {
                resultAmount = 0;
            }
        }
    }
}
