using System;
using UnityEngine;
using Xunit;

// The engine stand-in is one shared world: its tests run one at a time, on a thread with no other synchronization context.
[assembly: CollectionBehavior(DisableTestParallelization = true, MaxParallelThreads = -1)]

namespace BeastBreaker.Tests
{
    static class Frames
    {
        public const float Delta = 0.25f;

        public static void Play(int count = 1)
        {
            for (int i = 0; i < count; i++)
            {
                PlayerLoop.Step(Delta);
            }
        }

        public static void PlayUntil(Func<bool> done, int most = 100)
        {
            for (int i = 0; i < most && !done(); i++)
            {
                PlayerLoop.Step(Delta);
            }
            Assert.True(done());
        }
    }
}
