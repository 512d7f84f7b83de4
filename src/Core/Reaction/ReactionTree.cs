/*
 * Queues reactions (plain actions, task factories or promise factories) in a tree and resolves
 * them one at a time, depth first. Add puts a new reaction under the reaction that is resolving,
 * or under the root when nothing is resolving. Work queued by a running reaction therefore runs as
 * its children, before that reaction's later siblings. Resolve starts one traversal task, and
 * later callers await that same task. Clear cancels the task between reactions and replaces the
 * root. The traversal, Add, Log and HandleException all share currentReaction and depth.
 */
using RSG;
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BeastBreaker
{
    public class ReactionTree
    {
        /// <summary>
        /// Reactions added while nothing is resolving go under this node. Clear swaps in a fresh
        /// one, which drops anything still queued.
        /// </summary>
        private Reaction root = new BlankReaction();
        private Task resolveTask;
        private CancellationTokenSource resolveTaskCancellationSource;

        private Reaction currentReaction;
        /// <summary>
        /// Nesting level of currentReaction, used for log indentation. The root counts as -1, so
        /// first-level reactions log at 0.
        /// </summary>
        private int depth = -1;
        private StringBuilder logStringBuilder = new StringBuilder();
        public Action<Exception> onException;

        public bool isResolving => resolveTask != null && !resolveTask.IsCompleted;

        /// <summary>
        /// A new traversal starts only when none is running and the root has queued reactions. A
        /// caller arriving mid-traversal awaits the running task instead. A caller with nothing
        /// queued goes straight to resolving the promise.
        /// </summary>
        public async Task Resolve(bool handleExceptions = false, Promise promise = null)
        {
            bool needsNewTask = false;

            if (!isResolving && root.reactions.Count > 0)
            {
                resolveTaskCancellationSource = new CancellationTokenSource();
                CancellationToken token = resolveTaskCancellationSource.Token;
                resolveTask = ResolveAllRemainingReactions(token);
                needsNewTask = true;
            }
            
            if (needsNewTask || isResolving)
            {
                try
                {
                    await resolveTask;
                }
                catch (Exception e)
                {
                    // With handleExceptions, the error goes through HandleException and this call
                    // completes normally. Otherwise the promise is rejected and the exception is
                    // rethrown to whoever awaits this call.
                    if (handleExceptions)
                    {
                        await HandleException(e);
                        currentReaction = null;
                    }
                    else
                    {
                        promise?.Reject(e);
                        currentReaction = null;
                        throw e;
                    }
                }
                finally
                {
                    if (resolveTaskCancellationSource != null)
                    {
                        resolveTaskCancellationSource.Dispose();
                        resolveTaskCancellationSource = null;
                    }
                }
            }

            promise?.Resolve();
        }

        public IPromise ResolveAsPromise()
        {
            return ResolveAsPromise(HandleException);
        }

        /// <summary>
        /// The Task from Resolve is discarded, so a failure reaches the caller only as the promise
        /// rejection. The Catch passes that rejection to exceptionHandler.
        /// </summary>
        public IPromise ResolveAsPromise(Func<Exception, Task> exceptionHandler)
        {
            Promise promise = new Promise();
            _ = Resolve(false, promise);
            return promise.Catch(async (exception) => { await exceptionHandler(exception); } );
        }

        public void Add(Action callback, string description, UnityEngine.Object context = null)
        {
            Add(callback, 0, description, context);
        }

        public void Add(Action callback, float waitSeconds, string description, UnityEngine.Object context = null)
        {
            // A resolving reaction is currentReaction, so anything added from inside its callback
            // becomes its child. That child runs right after it, ahead of the reaction's queued
            // siblings.
            var parent = currentReaction == null ? root : currentReaction;
            parent.reactions.Enqueue(new SynchronousReaction(callback, waitSeconds, parent, description, context));
        }

        public void Add(Func<Task> callback, string description, UnityEngine.Object context = null)
        {
            Add(callback, 0, description, context);
        }

        public void Add(Func<Task> callback, float waitSeconds, string description, UnityEngine.Object context = null)
        {
            var parent = currentReaction == null ? root : currentReaction;
            parent.reactions.Enqueue(new AsynchronousReaction(callback, waitSeconds, parent, description, context));
        }

        public void Add(Func<IPromise> callback, string description, UnityEngine.Object context = null)
        {
            Add(callback, 0, description, context);
        }

        public void Add(Func<IPromise> callback, float  waitSeconds, string description, UnityEngine.Object context = null)
        {
            var parent = currentReaction == null ? root : currentReaction;
            parent.reactions.Enqueue(new PromiseReaction(callback, waitSeconds, parent, description, context));
        }

        public async Task Clear()
        {
            if (isResolving && resolveTaskCancellationSource != null)
            {
                // Cancellation is checked only between reactions. Awaiting the task here lets the
                // reaction in progress finish before the tree is reset.
                resolveTaskCancellationSource.Cancel();

                if (resolveTask != null)
                {
                    await resolveTask;
                }
            }

            if (resolveTaskCancellationSource != null)
            {
                resolveTaskCancellationSource.Dispose();
                resolveTaskCancellationSource = null;
            }

            currentReaction = null;
            root = new BlankReaction();
            resolveTask = null;
            depth = -1;
        }

        private async Task ResolveAllRemainingReactions(CancellationToken token)
        {
            currentReaction = root;
            depth = -1;

            // Walks the tree depth first and consumes each queue. If the current reaction has
            // queued children, it steps into the next one and resolves it; otherwise it climbs
            // parents until one has children, and a null parent ends the loop. Example: root holds
            // A and B, and A adds A1 while resolving; the order is A, A1, B, logged at depths 0,
            // 1, 0.
            while (currentReaction != null && !token.IsCancellationRequested)
            {
                if (currentReaction.reactions.Count > 0)
                {
                    depth++;
                    currentReaction = currentReaction.reactions.Dequeue();

                    Log(currentReaction.description, currentReaction.context);

                    await currentReaction.Resolve();
                }
                else
                {
                    // Climbing skips every ancestor whose queue is already empty and stops at the
                    // first one with children still waiting.
                    while (currentReaction != null && currentReaction.reactions.Count == 0)
                    {
                        depth--;
                        currentReaction = currentReaction.parent;
                    }
                }
            }
        }

        /// <summary>
        /// Indents four spaces per depth level before the tree marker, then appends a fixed filter
        /// line. The same builder is cleared and reused on every call.
        /// </summary>
        private void Log(string text, UnityEngine.Object context = null)
        {
            logStringBuilder.Clear();
            for (int i = 0; i < depth; i++)
            {
                logStringBuilder.Append("    ");
            }
            logStringBuilder.Append("┖ ");
            logStringBuilder.Append(text);
            logStringBuilder.Append("\nCPAPI:{\"cmd\":\"Filter\" \"name\":\"ReactionTree\"}");
            UnityEngine.Debug.Log(logStringBuilder.ToString(), context);
        }

        public async Task HandleException(Exception exception)
        {
            onException?.Invoke(exception);

            // On Resolve's handleExceptions path, currentReaction still points at the failing
            // reaction here, because Resolve clears it only after this returns.
            if (currentReaction != null)
            {
                Debug.LogError($"(In Reaction Tree: {currentReaction.description})\n{exception}");
            }
            else
            {
                Debug.LogError(exception);
            }
        }
    }
}
