/*
 * Tests Resource amount and max rules and the events they raise, the AsyncCallback handler list,
 * and how ResourceCollection adds and spends items. Most calls return a Task that is waited on
 * directly, because no frames need to play. The async-handler test plays frames because its
 * handler awaits game time. A Task<bool> result reports whether the amount actually changed.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BeastBreaker.Resources;
using UnityAsync;
using Xunit;

namespace BeastBreaker.Tests
{
    public class ResourceTests
    {
        [Fact]
        public void GainUpToMaxRaisesGainAndBecomeMax()
        {
            var resource = new Resource(5, 8);
            var heard = new List<string>();
            resource.onGain += r => heard.Add("gain to " + r.resultAmount);
            resource.onBecomeMax += r => heard.Add("max");

            // 5 + 5 clamps to the max of 8. onGain sees the result of 8, onBecomeMax follows, and
            // the result is true.
            Assert.True(resource.Gain(5).Result);

            Assert.Equal(8, resource.amount);
            Assert.Equal(new[] { "gain to 8", "max" }, heard);
        }

        [Fact]
        public void ClampsAtMaxAndZeroUnlessAllowedAndRaisesPushes()
        {
            var resource = new Resource(2, 5);
            var heard = new List<string>();
            resource.onPushedMax += r => heard.Add("pushed max");
            resource.onBecomeZero += r => heard.Add("zero");
            resource.onPushedZero += r => heard.Add("pushed zero");

            // 2 + 10 clamps to 5. Gain(1) at the max changes nothing and returns false. After
            // canGoPastMax is set, +2 reaches 7. Each of the three gains adds a "pushed max".
            Assert.True(resource.Gain(10).Result);
            Assert.Equal(5, resource.amount);
            Assert.False(resource.Gain(1).Result);
            resource.canGoPastMax = true;
            resource.Gain(2).Wait();
            Assert.Equal(7, resource.amount);
            // 7 − 10 stops at 0 and raises "zero". Lose(1) at zero returns false and raises
            // "pushed zero". After canGoNegative is set, −2 reaches −2 and raises "pushed zero"
            // again.
            Assert.True(resource.Lose(10).Result);
            Assert.Equal(0, resource.amount);
            Assert.False(resource.Lose(1).Result);
            Assert.False(resource.CanAfford(1));
            resource.canGoNegative = true;
            resource.Lose(2).Wait();

            Assert.Equal(new[] { "pushed max", "pushed max", "pushed max", "zero", "pushed zero", "pushed zero" }, heard);
            // A resource with a max prints as (amount/max). One without a max prints only the
            // amount.
            Assert.Equal("(-2/5)", resource.ToString());
            Assert.Equal("(3)", new Resource(3).ToString());
        }

        [Fact]
        public void MaxChangesFollowTheirBehaviour()
        {
            var resource = new Resource(6, 10);
            var maxes = new List<string>();
            resource.onChangeMax += (oldMax, newMax) => maxes.Add(oldMax + ">" + newMax);

            // By default, lowering the max from 10 to 4 pulls the amount of 6 down to 4. Gaining 4
            // max with FillToMax makes the max 8 and fills the amount to 8.
            resource.SetMax(4).Wait();
            Assert.Equal(4, resource.amount);
            resource.GainMax(4, ResourceMaxBehaviour.FillToMax).Wait();
            Assert.Equal(8, resource.amount);
            resource.SetAmount(5).Wait();
            // GainDifference raises the amount by the max's rise of 8 → 10, so 5 becomes 7, and
            // percent is 7/10 = 0.7.
            resource.SetMax(10, ResourceMaxBehaviour.GainDifference).Wait();
            Assert.Equal(7, resource.amount);
            Assert.Equal(0.7f, resource.percent);
            resource.FillToMax().Wait();
            Assert.True(resource.isAtMax);
            // Losing 20 max from 10 stops at 0 and pulls the amount to 0. onChangeMax reports each
            // change as old>new.
            resource.LoseMax(20).Wait();

            Assert.Equal(0, resource.max);
            Assert.Equal(0, resource.amount);
            Assert.Equal(new[] { "10>4", "4>8", "8>10", "10>0" }, maxes);
        }

        [Fact]
        public void AsyncHandlersAreAwaitedInOrderAndMinusRemovesThem()
        {
            Frames.Play();
            var resource = new Resource(0, 10);
            var order = new List<string>();
            Func<ResourceChangeRecord, Task> slow = async r =>
            {
                await Await.Seconds(0.5f);
                order.Add("slow gain");
            };
            resource.onFirstGain += r => order.Add("first");
            resource.onGain += slow;
            resource.onChangeAmount += r => order.Add("change");

            // onFirstGain runs before Gain returns. The awaited handler in onGain must finish
            // before onChangeAmount runs.
            var gain = resource.Gain(1);
            Assert.Equal(new[] { "first" }, order);
            Frames.PlayUntil(() => gain.IsCompleted);
            Assert.Equal(new[] { "first", "slow gain", "change" }, order);

            resource.onGain -= slow;
            // With slow removed, and onFirstGain not raised for this second gain, only "change" is
            // added.
            resource.Gain(1).Wait();
            Assert.Equal(new[] { "first", "slow gain", "change", "change" }, order);

            // Async and sync handlers can be added and removed with += and -=, and they run in the
            // order added. The last Invoke has no handlers and adds nothing.
            var three = new AsyncCallback<int, int, int>();
            Func<int, int, int, Task> asyncHandler = (a, b, c) => { order.Add("async " + (a + b + c)); return Task.CompletedTask; };
            Action<int, int, int> syncHandler = (a, b, c) => order.Add("sync " + (a + b + c));
            three += asyncHandler;
            three += syncHandler;
            three.Invoke(1, 2, 3).Wait();
            three -= asyncHandler;
            three.Invoke(1, 1, 1).Wait();
            three -= syncHandler;
            three.Invoke(0, 0, 0).Wait();
            // The first four entries come from the resource part of the test.
            Assert.Equal(new[] { "async 6", "sync 6", "sync 3" }, order.GetRange(4, 3));
        }

        /// <summary>
        /// Counts the collection hooks: +1 when added, −1 when removed.
        /// </summary>
        class Card : IResourceObject<Card>
        {
            public int inCollections;

            public void OnAddedToCollection(ResourceCollection<Card> collection) => inCollections++;

            public void OnRemovedFromCollection(ResourceCollection<Card> collection) => inCollections--;
        }

        [Fact]
        public void CollectionAddsAndSpendsByItsMethod()
        {
            Card a = new Card(), b = new Card(), c = new Card(), d = new Card();
            // The collection is built with a, b and a max of 3. The starting list does not call
            // OnAddedToCollection, so spending a later leaves it at −1.
            var first = new ResourceCollection<Card>(null, new List<Card> { a, b }, SpendMethod.FIRST, 3);
            var heard = new List<string>();
            first.onGain += card => heard.Add("gain");
            first.onLose += card => heard.Add("lose");
            first.onPushedMax += () => heard.Add("pushed max");
            first.onLoseAll += () => heard.Add("lose all");
            first.onNewMax += () => heard.Add("new max");
            first.onShuffle += () => heard.Add("shuffle");

            // c fits as the third item. d raises "pushed max" and is still added, so d counts 1
            // collection and is found in it later.
            first.Add(new List<Card> { c, d });
            Assert.Equal(1, d.inCollections);
            Assert.Equal(new[] { a, b }, first.Spend(2));
            Assert.Equal(-1, a.inCollections);
            first.SetMax(5);
            first.Shuffle();
            Assert.True(first.Contains(c) && first.Contains(d) && first.CanAfford(2));
            Assert.Equal(2, first.SpendAll().Count);
            Assert.Empty(first.Spend(1));
            // SpendAll takes c and d with one "lose" each, then "lose all". The Spend(1) on the
            // empty collection returns nothing and raises no event.
            Assert.Equal(new[] { "gain", "pushed max", "gain", "lose", "lose", "new max", "shuffle", "lose", "lose", "lose all" }, heard);

            var last = new ResourceCollection<Card>(null, new List<Card> { a, b, c }, SpendMethod.LAST);
            // LAST spends from the end of the list. RANDOM asked for 5 of 3 items returns each
            // item once.
            Assert.Equal(new[] { c, b }, last.Spend(2));
            var random = new ResourceCollection<Card>(null, new List<Card> { a, b, c }, SpendMethod.RANDOM);
            var spent = random.Spend(5);
            Assert.Equal(3, spent.Count);
            Assert.Equal(new HashSet<Card> { a, b, c }, new HashSet<Card>(spent));
        }
    }
}
