/*
 * Picks values at random with probability proportional to integer weights. AddChoice keeps a
 * running weight total, and Select compares a roll below that total against cumulative weights in
 * insertion order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BeastBreaker
{
    public class WeightedRandomChoice<T>
    {
        public readonly T value;
        public readonly int weight;

        public WeightedRandomChoice(T value, int weight)
        {
            this.value = value;
            this.weight = weight;
        }
    }

    public class WeightedRandom<T>
    {
        private readonly List<WeightedRandomChoice<T>> choices = new List<WeightedRandomChoice<T>>();
        /// <summary>
        /// Kept up to date by AddChoice, so Select doesn't have to add up the weights each time.
        /// </summary>
        private int totalWeight;

        public void AddChoice(T value, int weight)
        {
            AddChoice(new WeightedRandomChoice<T>(value, weight));
        }

        public void AddChoice(WeightedRandomChoice<T> choice)
        {
            totalWeight += choice.weight;
            choices.Add(choice);
        }

        public void AddChoices(params WeightedRandomChoice<T>[] choices)
        {
            foreach (var choice in choices)
            {
                AddChoice(choice);
            }
        }

        public T Select()
        {
            // The integer Range excludes its max. With weights 1 and 3 the total is 4, a roll of 0
            // picks the first value, and rolls 1 to 3 pick the second.
            int randWeight = Random.Range(0, totalWeight);
            int currWeight = 0;
            for (int i = 0; i < choices.Count; i++)
            {
                currWeight += choices[i].weight;
                if (currWeight > randWeight)
                {
                    return choices[i].value;
                }
            }
            // Reached when there are no choices or all weights are zero, since no cumulative sum
            // can then exceed the roll.
            return default;
        }

        public T[] SelectMultiple(int amount)
        {
            // Each pick is independent, so the same value can appear more than once.
            T[] selections = new T[amount];
            for (int i = 0; i < amount; i++)
            {
                selections[i] = Select();
            }
            return selections;
        }
    }
}
