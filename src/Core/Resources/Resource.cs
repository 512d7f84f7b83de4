/*
 * Tracks an integer amount with an optional cap and raises awaitable events as the amount changes.
 * Gain and Lose build a ResourceChangeRecord from the current amount and a delta, take its result
 * as the new amount and use its flags to pick which events fire. SetAmount does the same for an
 * absolute value. SetMax changes the cap first, then adjusts the amount according to the chosen
 * ResourceMaxBehaviour. A max below zero means there is no cap.
 */
using RSG;
using System.Threading.Tasks;
using UnityEngine;

namespace BeastBreaker.Resources
{
    public class Resource
    {
        public int startAmount { get; private set; }
        public int amount { get; private set; }
        /// <summary>
        /// The constructor default of -1 means uncapped, since hasMax tests max &gt;= 0.
        /// </summary>
        public int max { get; private set; }

        public bool canGoPastMax { get; set; }
        public bool canGoNegative { get; set; }

        public AsyncCallback<ResourceChangeRecord> onFirstGain = new AsyncCallback<ResourceChangeRecord>();
        public AsyncCallback<ResourceChangeRecord> onGain = new AsyncCallback<ResourceChangeRecord>();
        public AsyncCallback<ResourceChangeRecord> onLose = new AsyncCallback<ResourceChangeRecord>();
        public AsyncCallback<ResourceChangeRecord> onChangeAmount = new AsyncCallback<ResourceChangeRecord>();
        public AsyncCallback<ResourceChangeRecord> onBecomeMax = new AsyncCallback<ResourceChangeRecord>();
        public AsyncCallback<ResourceChangeRecord> onBecomeZero = new AsyncCallback<ResourceChangeRecord>();
        public AsyncCallback<ResourceChangeRecord> onPushedMax = new AsyncCallback<ResourceChangeRecord>();
        public AsyncCallback<ResourceChangeRecord> onPushedZero = new AsyncCallback<ResourceChangeRecord>();
        public AsyncCallback<int, int> onChangeMax = new AsyncCallback<int, int>();

        public Resource(int startAmount = 0, int max = -1, bool canGoPastMax = false)
        {
            this.startAmount = startAmount;
            this.amount = startAmount;
            this.max = max;
            this.canGoPastMax = canGoPastMax;
        }

        /// <summary>
        /// If the value is unchanged, this returns before any event fires. The amount is read back
        /// from the record after CalculateChangeAmount, and the record's flags pick the events.
        /// onChangeAmount is started without being awaited and before onGain or onLose, unlike in
        /// Gain and Lose. onFirstGain is never raised here.
        /// </summary>
        public async Task SetAmount(int newAmount)
        {
            if (amount == newAmount)
            {
                return;
            }

            ResourceChangeRecord record = new ResourceChangeRecord(this, amount);
            record.resultAmount = newAmount;
            record.CalculateChangeAmount();

            amount = record.resultAmount;

            onChangeAmount?.Invoke(record);

            if (record.changeAmount > 0)
            {
                await onGain?.Invoke(record);
            }

            if (record.changeAmount < 0)
            {
                await onLose?.Invoke(record);
            }

            if (record.didBecomeMax)
            {
                await onBecomeMax?.Invoke(record);
            }

            if (record.didPushMax)
            {
                await onPushedMax?.Invoke(record);
            }

            if (record.didBecomeZero)
            {
                await onBecomeZero?.Invoke(record);
            }

            if (record.didPushZero)
            {
                await onPushedZero?.Invoke(record);
            }

        }

        public async Task<bool> Gain(int addAmount = 1)
        {
            // The record works out the result from the current amount and the delta, so any
            // limiting is already reflected in resultAmount.
            var record = new ResourceChangeRecord(this, amount, addAmount);

            // If the result equals the start, nothing changed: no gain events fire, and false
            // tells the caller the gain did not happen.
            if (record.startAmount == record.resultAmount)
            {
                //We attempted to gain something, but we can't because it would result in the same amount.
                //This is probably due to maxing out or being capped at zero (if we're trying to spend in the negative)

                if (record.didPushMax)
                {
                    //It should never be used this way, but at least this handles it more intuitively
                    //Adding zero should result in ChangeRecord having a change amount of 0
                    await onPushedMax?.Invoke(record);
                }

                return false;
            }

            // Read before amount is updated, because afterwards it is no longer zero. Only an
            // amount of exactly 0 counts, so gaining from a negative amount skips onFirstGain.
            // Example: amount 0, then Gain(3) raises onFirstGain, onGain and onChangeAmount.
            bool wasEmpty = amount == 0;

            amount = record.resultAmount;

            if (wasEmpty)
            {
                await onFirstGain?.Invoke(record);
            }
            await onGain?.Invoke(record);
            await onChangeAmount?.Invoke(record);

            if (record.didBecomeMax)
            {
                await onBecomeMax?.Invoke(record);
            }
            if (record.didPushMax)
            {
                await onPushedMax?.Invoke(record);
            }
            return true;
        }

        public async Task<bool> Lose(int spendAmount = 1)
        {
            // The spend is negated, so Lose(2) on an amount of 5 passes a delta of -2 to the
            // record.
            var record = new ResourceChangeRecord(this, amount, -spendAmount);

            if (record.startAmount == record.resultAmount)
            {
                //We attempted to lose something, but we can't because it would result in the same amount.
                //This is probably due to being capped at zero
                if (record.didPushZero)
                {
                    //It should never be used this way, but at least this handles it more intuitively
                    //Trying to remove zero should result in ChangeRecord having a change amount of 0
                    await onPushedZero?.Invoke(record);
                }

                return false;
            }

            amount = record.resultAmount;

            await onLose?.Invoke(record);
            await onChangeAmount?.Invoke(record);

            if (record.didBecomeZero)
            {
                await onBecomeZero?.Invoke(record);
            }
            if (record.didPushZero)
            {
                await onPushedZero?.Invoke(record);
            }
            return true;
        }

        public async Task<bool> LoseAll()
        {
            // Spends the whole current amount; with an amount of 0, this asks to lose 0.
            return await Lose(amount);
        }

        public bool CanAfford(int checkAmount)
        {
            // Compares only against the current amount; canGoNegative is not consulted.
            return amount >= checkAmount;
        }

        /// <summary>
        /// On an uncapped resource max is -1, so GainMax(5) sets max to 4 and the resource becomes
        /// capped.
        /// </summary>
        public async Task GainMax(int addAmount, ResourceMaxBehaviour changeBehaviour = ResourceMaxBehaviour.NoChange)
        {
            await SetMax(max + addAmount, changeBehaviour);
        }

        public async Task LoseMax(int loseAmount, ResourceMaxBehaviour changeBehaviour = ResourceMaxBehaviour.NoChange)
        {
            // Floored at 0 so lowering a cap never makes max negative, which hasMax would read as
            // uncapped. Example: max 3 with LoseMax(5) gives 0.
            int newMax = Mathf.Max(max - loseAmount, 0);
            await SetMax(newMax, changeBehaviour);
        }

        public async Task SetMax(int newMax, ResourceMaxBehaviour changeBehaviour = ResourceMaxBehaviour.NoChange)
        {
            int oldMax = max;
            // Assigned before the switch so that SetAmount and Gain inside it already see the new
            // cap.
            max = newMax;

            switch (changeBehaviour)
            {
                case ResourceMaxBehaviour.NoChange:
                    if (amount > max && !canGoPastMax)
                    {
                        await SetAmount(max);
                    }
                    break;

                case ResourceMaxBehaviour.FillToMax:
                    await SetAmount(max);
                    break;

                // Raises the amount by however much the cap grew. Example: max 10 to 15 with
                // amount 7 calls Gain(5). If the cap shrinks or stays the same, it clamps the same
                // way as NoChange.
                case ResourceMaxBehaviour.GainDifference:
                    int diff = newMax - oldMax;
                    if (diff > 0)
                    {
                        await Gain(diff);
                    }
                    else if (amount > max && !canGoPastMax)
                    {
                        await SetAmount(max);
                    }
                    break;
            }

            // Fires after the amount has been adjusted, and only when the cap actually changed.
            if (newMax != oldMax)
            {
                await onChangeMax?.Invoke(oldMax, newMax);
            }
        }

        public async Task FillToMax()
        {
            // A resource allowed past its cap that is already over it keeps the higher amount
            // instead of being pulled down.
            if (canGoPastMax && amount > max)
            {
                return; //We're already past max
            }
            await SetAmount(max);
        }

        public override string ToString()
        {
            if (!hasMax)
            {
                // An uncapped resource shows as "(7)"; a capped one shows as "(7/10)".
                return $"({amount})";
            }
            return $"({amount}/{max})";
        }

        public static implicit operator int(Resource r)
        {
            return r.amount;
        }

        #region Properties
        public bool isAtMax => hasMax && amount == max;
        public bool isEmpty => amount == 0;
        public bool hasMax => max >= 0;
        /// <summary>
        /// Amount as a fraction of max; 3 of 4 gives 0.75, and the value can exceed 1 when the
        /// amount is past max.
        /// </summary>
        public float percent => (float)amount / max;
        #endregion
    }
}
