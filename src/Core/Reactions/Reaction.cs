/*
 * Models one step of a game response that runs as a Task and may be followed by a pause. Each
 * reaction records its parent, a description and a Unity context object, and owns a queue for
 * child reactions; subclasses supply Resolve. SynchronousReaction runs an Action and
 * AsynchronousReaction awaits a Task-returning callback. Both then wait waitSeconds through
 * UnityAsync when it is positive. BlankReaction completes at once.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Threading.Tasks;
using UnityAsync;

namespace BeastBreaker
{
    public abstract class Reaction
    {
        public Reaction parent { get; private set; }
        public Queue<Reaction> reactions { get; private set; }
        public string description { get; private set; }
        public UnityEngine.Object context { get; private set; }
        public float waitSeconds { get; private set; }

        public Reaction(float waitSeconds, Reaction parent, string description, UnityEngine.Object context)
        {
            this.parent = parent;
            // Every reaction starts with its own empty queue, so reactions is never null.
            this.reactions = new Queue<Reaction>();
            this.description = description;
            this.context = context;
            this.waitSeconds = waitSeconds;
        }

        public abstract Task Resolve();
    }

    public class BlankReaction : Reaction
    {
        public BlankReaction() : base(0, null, null, null)
        {
        }

        /// <summary>
        /// Has no await, so the returned task is already complete.
        /// </summary>
        public async override Task Resolve()
        {
        }
    }

    public class SynchronousReaction : Reaction
    {
        Action callback;
        public SynchronousReaction(Action callback, float waitSeconds, Reaction parent, string description, UnityEngine.Object context) : base(waitSeconds, parent, description, context)
        {
            this.callback = callback;
        }

        public override async Task Resolve()
        {
            callback();

            // A wait of zero or less is skipped, so the task finishes right after the callback.
            if (waitSeconds > 0)
            {
                await Await.Seconds(waitSeconds);
            }
        }
    }

    public class AsynchronousReaction : Reaction
    {
        Func<Task> callback;
        public AsynchronousReaction(Func<Task> callback, float waitSeconds, Reaction parent, string description, UnityEngine.Object context) : base(waitSeconds, parent, description, context)
        {
            this.callback = callback;
        }

        public override async Task Resolve()
        {
            // If the callback's task faults, the exception is rethrown here and the wait is
            // skipped.
            await callback();

            if (waitSeconds > 0)
            {
                await Await.Seconds(waitSeconds);
            }
        }
    }
}
