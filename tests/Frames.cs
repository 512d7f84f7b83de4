using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The engine stand-in is one shared world: its tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BeastBreaker.Tests
{
    /// <summary>
    /// Plays frames. A test that starts async work plays a frame first, so that its continuations come back to the thread
    /// that plays frames, as under Unity's synchronization context.
    /// </summary>
    static class Frames
    {
        /// <summary>
        /// Game time per frame: a 0.5 s wait resolves after two frames.
        /// </summary>
        public const float Delta = 0.25f;

        public static void Play(int count = 1)
        {
            for (int i = 0; i < count; i++)
            {
                PlayerLoop.Step(Delta);
            }
        }

        /// <summary>
        /// Plays at most `most` frames and fails the test if done is still false.
        /// </summary>
        public static void PlayUntil(Func<bool> done, int most = 100)
        {
            for (int i = 0; i < most && !done(); i++)
            {
                PlayerLoop.Step(Delta);
            }
            Assert.True(done());
        }

        /// <summary>
        /// What is logged while during runs, each as its type and first line.
        /// </summary>
        public static List<string> Logs(Action during)
        {
            var logs = new List<string>();
            // Only the first line is kept, so stack traces and multi-line text stay out of
            // comparisons.
            Application.LogCallback onLog = (text, trace, type) => logs.Add(type + " " + text.Split('\n')[0]);
            Application.logMessageReceived += onLog;
            try
            {
                during();
            }
            finally
            {
                // Removed in finally, so a failing assertion inside doesn't leave the handler
                // collecting logs from later tests.
                Application.logMessageReceived -= onLog;
            }
            return logs;
        }
    }
}
