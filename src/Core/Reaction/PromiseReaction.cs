/*
 * Adapts a promise-returning callback to the Reaction base's awaitable Resolve. The callback
 * starts the promise, two locals record success or rejection, and the task polls until one is set.
 * It then rethrows a rejection or waits the configured delay.
 */
using RSG;
using System;
using System.Threading.Tasks;
using UnityAsync;
using UnityEngine;

namespace BeastBreaker
{
    public class PromiseReaction : Reaction
    {
        private Func<IPromise> callback;
        public PromiseReaction(Func<IPromise> callback, float waitSeconds, Reaction parent, string description, UnityEngine.Object context) : base(waitSeconds, parent, description, context)
        {
            this.callback = callback;
        }
        public override async Task Resolve()
        {
            bool promiseIsResolved = false;
            Exception exceptionFromPromise = null;

            callback()
                .Then(() => promiseIsResolved = true)
                .Catch((exception) => exceptionFromPromise = exception);

            // Polls every frame, so the task only resumes after the promise settles either way.
            await Await.Until(() => promiseIsResolved || exceptionFromPromise != null);
            
            if (exceptionFromPromise != null)
            {
                throw exceptionFromPromise;
            }

            // A delay of zero or less skips the extra pause, which only starts after the promise
            // settles.
            if (waitSeconds > 0)
            {
                await Await.Seconds(waitSeconds);
            }
        }
    }
}
