// Replacement for RSG's C-Sharp-Promise library, which NuGet does not serve: pending, resolved and rejected promises
// with Then and Catch chaining. A handler added after the promise settled runs at once; a rejection passes through Then
// to the next Catch; a promise settles only once.
using System;
using System.Collections.Generic;

namespace RSG
{
    public enum PromiseState
    {
        Pending,
        Rejected,
        Resolved
    }

    public interface IPromise
    {
        IPromise Then(Action onResolved);

        IPromise Catch(Action<Exception> onRejected);
    }

    public class Promise<PromisedT> : IPromise
    {
        readonly List<Action> handlers = new List<Action>();
        PromisedT value;
        Exception rejection;

        public PromiseState CurState { get; private set; }

        public void Resolve(PromisedT value)
        {
            this.value = value;
            Settle(PromiseState.Resolved);
        }

        public void Reject(Exception ex)
        {
            rejection = ex;
            Settle(PromiseState.Rejected);
        }

        void Settle(PromiseState state)
        {
            if (CurState != PromiseState.Pending)
            {
                // Settling twice throws InvalidOperationException here, where RSG throws its
                // PromiseStateException.
                throw new InvalidOperationException($"A promise that is {CurState} cannot become {state}.");
            }
            CurState = state;
            foreach (var handler in handlers)
            {
                handler();
            }
            handlers.Clear();
        }

        void OnSettled(Action handler)
        {
            if (CurState == PromiseState.Pending)
            {
                handlers.Add(handler);
            }
            else
            {
                handler();
            }
        }

        // The promise that settles after this one and its handler, rejected when either fails.
        IPromise Chain(Action onResolved, Action<Exception> onRejected)
        {
            var next = new Promise();
            OnSettled(() =>
            {
                try
                {
                    if (CurState == PromiseState.Resolved)
                    {
                        onResolved?.Invoke();
                    }
                    else if (onRejected == null)
                    {
                        next.Reject(rejection);
                        return;
                    }
                    else
                    {
                        onRejected(rejection);
                    }
                }
                catch (Exception ex)
                {
                    next.Reject(ex);
                    return;
                }
                next.Resolve();
            });
            return next;
        }

        public IPromise Then(Action<PromisedT> onResolved)
        {
            return Chain(() => onResolved(value), null);
        }

        public IPromise Then(Action onResolved)
        {
            return Chain(onResolved, null);
        }

        public IPromise Catch(Action<Exception> onRejected)
        {
            return Chain(null, onRejected);
        }
    }

    /// <summary>
    /// In RSG the non-generic Promise is a class of its own, not a Promise&lt;object&gt;, so it has
    /// no Then that takes a value.
    /// </summary>
    public class Promise : Promise<object>
    {
        public void Resolve()
        {
            Resolve(null);
        }

        public static IPromise Resolved()
        {
            var promise = new Promise();
            promise.Resolve();
            return promise;
        }
    }
}
