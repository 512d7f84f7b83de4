/*
 * Tests ReactionTree ordering, logging, failure handling and clearing, along with the PromiseClock
 * waits, PromiseHelpers and awaiting DOTween tweens. Game time advances 0.25 s for each played
 * frame, so a 0.5 s wait takes two frames. Each test that starts async work plays a frame first.
 * Completion is then awaited with PlayUntil rather than by blocking, because the continuations
 * only run when frames are played.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using DG.Tweening;
using RSG;
using UnityAsync;
using UnityEngine;
using Xunit;

namespace BeastBreaker.Tests
{
    public class ReactionTests
    {
        [Fact]
        public void TreeResolvesReactionsAndTheirChildrenInOrder()
        {
            Frames.Play();
            var tree = new ReactionTree();
            var order = new List<string>();
            // "a" adds "a.1" while it runs. The expected order puts that child straight after "a",
            // before the next top-level reaction "b".
            tree.Add(() =>
            {
                order.Add("a");
                tree.Add(() => order.Add("a.1"), "a.1");
            }, "a");
            tree.Add(async () =>
            {
                await Await.Seconds(0.5f);
                order.Add("b");
            }, "b");
            tree.Add(() =>
            {
                order.Add("c");
                return PromiseClock.Wait(0.5f);
            }, "c");
            // "d" takes an extra int argument of 1 and is still expected to resolve last.
            tree.Add(() => order.Add("d"), 1, "d");

            float start = Time.time;
            var logs = Frames.Logs(() =>
            {
                var resolve = tree.Resolve();
                Frames.PlayUntil(() => resolve.IsCompleted);
                Assert.True(resolve.IsCompletedSuccessfully);
            });

            Assert.Equal(new[] { "a", "a.1", "b", "c", "d" }, order);
            // Each resolved reaction is logged with a "┖ " marker. A child is indented four more
            // spaces than its parent.
            Assert.Equal(new[] { "Log ┖ a", "Log     ┖ a.1", "Log ┖ b", "Log ┖ c", "Log ┖ d" }, logs);
            // At 0.25 s per frame, 2 to 2.75 s is 8 to 11 frames.
            Assert.InRange(Time.time - start, 2f, 2.75f);
            Assert.False(tree.isResolving);
        }

        [Fact]
        public void FailuresAreThrownOrHandled()
        {
            Frames.Play();
            var thrown = new ReactionTree();
            // The cast selects the Action overload. A lambda that only throws would fit the other
            // delegate kinds too.
            thrown.Add((Action)(() => throw new InvalidOperationException("boom")), "explodes");
            var resolve = thrown.Resolve();
            Frames.PlayUntil(() => resolve.IsCompleted);
            // Without handling, the failure faults the task returned by Resolve, and the original
            // exception is found inside its AggregateException.
            Assert.IsType<InvalidOperationException>(resolve.Exception.InnerException);

            var handled = new ReactionTree();
            Exception heard = null;
            // With Resolve(true), a failure goes to onException and is logged as an error naming
            // the reaction, and the resolve task still completes successfully.
            handled.onException += e => heard = e;
            handled.Add(() =>
            {
                var promise = new Promise();
                // The promise is rejected a frame later, so the failure arrives asynchronously
                // rather than during Add.
                PromiseClock.WaitOneFrame().Then(() => promise.Reject(new Exception("rejected")));
                return promise;
            }, "rejects");
            var logs = Frames.Logs(() =>
            {
                var resolveHandled = handled.Resolve(true);
                Frames.PlayUntil(() => resolveHandled.IsCompleted);
                Assert.True(resolveHandled.IsCompletedSuccessfully);
            });
            Assert.Equal("rejected", heard.Message);
            Assert.Contains("Error (In Reaction Tree: rejects)", logs);
            bool ranAfterFailure = false;
            // The tree that had a handled failure can still take new reactions and resolve them.
            handled.Add(() => ranAfterFailure = true, "after the failure");
            var resolveAgain = handled.Resolve(true);
            Frames.PlayUntil(() => resolveAgain.IsCompleted);
            Assert.True(ranAfterFailure);

            var promised = new ReactionTree();
            promised.Add((Action)(() => throw new Exception("late")), "late");
            Exception handedOn = null;
            bool settled = false;
            // ResolveAsPromise hands the exception to the callback, and the returned promise then
            // resolves.
            promised.ResolveAsPromise(e =>
            {
                handedOn = e;
                return Task.CompletedTask;
            }).Then(() => settled = true);
            Frames.PlayUntil(() => settled);
            Assert.Equal("late", handedOn.Message);
        }

        [Fact]
        public void ClearStopsAResolvingTree()
        {
            Frames.Play();
            var tree = new ReactionTree();
            var order = new List<string>();
            tree.Add(async () =>
            {
                await Await.Seconds(1);
                order.Add("slow");
            }, "slow");
            tree.Add(() => order.Add("never"), "never");

            _ = tree.Resolve();
            Frames.Play();
            Assert.True(tree.isResolving);
            // The tree is cleared while "slow" is still awaiting. "slow" finishes anyway, but
            // "never" does not run, even after four more frames (1 s).
            var clear = tree.Clear();
            Frames.PlayUntil(() => clear.IsCompleted);
            Frames.Play(4);

            Assert.Equal(new[] { "slow" }, order);
            Assert.False(tree.isResolving);
        }

        [Fact]
        public void PromiseClockResolvesAfterGameTime()
        {
            bool ready = false;
            // With 0.25 s frames, this wait is still pending after one frame and resolved after
            // the second. WaitOneFrame settles after the first.
            var waited = PromiseClock.Wait(0.5f);
            var frame = PromiseClock.WaitOneFrame();
            var until = PromiseClock.WaitUntil(() => ready);
            bool coroutineEnded = false;
            IEnumerator AwaitWaited()
            {
                yield return PromiseClock.ResolvePromise(waited);
                coroutineEnded = true;
            }
            // The coroutine yields on the waited promise, so it ends once that promise resolves.
            PromiseClock.I.StartCoroutine(AwaitWaited());

            Assert.True(waited.IsPending() && frame.IsPending() && until.IsPending());
            Frames.Play();
            Assert.False(frame.IsPending());
            Assert.True(waited.IsPending());
            Frames.Play();
            Assert.Equal(PromiseState.Resolved, waited.CurState);
            Assert.True(until.IsPending());
            ready = true;
            Frames.Play();
            Assert.False(until.IsPending());
            Assert.True(coroutineEnded);

            string ran = null;
            var logs = Frames.Logs(() =>
            {
                // Passing null returns false and logs "This isn't a real Promise?" as an error,
                // which is why that line comes first in the logs.
                Assert.False(PromiseHelpers.IsPending(null));
                PromiseHelpers.Log("hello").Then(() => ran += "log ");
                PromiseHelpers.Invoke(() => ran += "invoke ");
                // ran starts as null, and += with null gives just the appended text. The expected
                // "log invoke 5" shows that the Then after Log ran at once, before the Invoke
                // calls.
                PromiseHelpers.Invoke<int>(n => ran += n, 5);
            });
            Assert.Equal("log invoke 5", ran);
            Assert.Equal(new[] { "Error This isn't a real Promise?", "Log hello" }, logs);
            Assert.Empty(PromiseHelpers.GetNewSequence());
        }

        [Fact]
        public void AwaitingATweenEndsWhenItCompletesOrIsKilled()
        {
            Frames.Play();
            async Task Await(Tween tween)
            {
                await new WaitForTween(tween);
            }

            // A null tween completes the await at once.
            Assert.True(Await(null).IsCompleted);
            var completed = new Tween();
            var killed = new Tween();
            var awaitCompleted = Await(completed);
            var awaitKilled = Await(killed);
            // Two frames with neither tween finished leave both awaits pending. Complete and Kill
            // each end their await within the next frame.
            Frames.Play(2);
            Assert.False(awaitCompleted.IsCompleted || awaitKilled.IsCompleted);
            completed.Complete();
            killed.Kill();
            Frames.Play();
            Assert.True(awaitCompleted.IsCompleted && awaitKilled.IsCompleted);
        }
    }
}
