/*
 * Holds ordered lists of handlers that may be synchronous or task-returning, with versions taking
 * zero to three arguments. A handler is registered through Add or the + operator, which wraps it
 * in a private struct that remembers which kind it is. Invoke runs the handlers one after another,
 * in the order they were added, awaiting each before starting the next. Remove and the - operator
 * take out one matching registration at a time, starting from the most recently added.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BeastBreaker
{
    /// <summary>
    /// Unlike a plain delegate, += and -= change this one instance instead of building a new one,
    /// so every holder of the same reference sees the change.
    /// </summary>
    public class AsyncCallback
    {
        /// <summary>
        /// Keeps insertion order, and duplicates are allowed: adding the same handler twice makes
        /// it run twice per Invoke.
        /// </summary>
        List<Callback> callbacks;

        public AsyncCallback()
        {
            callbacks = new List<Callback>();
        }

        /// <summary>
        /// Resolves only after the last handler's task completes. If a handler throws or its task
        /// faults, the await rethrows and the handlers after it do not run.
        /// </summary>
        public async Task Invoke()
        {
            // A snapshot is iterated, so handlers that add or remove entries while running do not
            // disturb the foreach; those changes apply from the next Invoke.
            List<Callback> copy = new List<Callback>(callbacks);
            foreach (Callback callback in copy)
            {
                // Sequential awaiting means a slow task-returning handler delays every later one;
                // they never run concurrently.
                await callback.Invoke();
            }
        }

        public void Add(Func<Task> callback)
        {
            callbacks.Add(new Callback(callback));
        }

        public void Add(Action callback)
        {
            callbacks.Add(new Callback(callback));
        }

        /// <summary>
        /// Scans from the end and stops at the first hit, so only the newest matching registration
        /// is removed. Example: with A, B, A registered, Remove(A) removes the third entry, leaving
        /// A, B. Returns false if nothing matched.
        /// </summary>
        public bool Remove(Func<Task> callback)
        {
            for (int i = callbacks.Count - 1; i >= 0; i--)
            {
                Callback cb = callbacks[i];
                // Delegate == compares target and method, not reference, so a new delegate for the
                // same method and target still matches. Entries added through the Action overload
                // hold null here and never equal a non-null argument.
                if (cb.asyncCallback == callback)
                {
                    callbacks.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same newest-first rule as the task overload, but it compares only the sync slot. A null
        /// argument matches an entry added through the task overload, because such entries store
        /// null in this slot.
        /// </summary>
        public bool Remove(Action callback)
        {
            for (int i = callbacks.Count - 1; i >= 0; i--)
            {
                Callback cb = callbacks[i];
                if (cb.syncCallback == callback)
                {
                    callbacks.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Creates an instance when the left side is null, so `field += handler` works on a field
        /// that was never assigned. Otherwise it adds to the existing instance and returns it.
        /// </summary>
        public static AsyncCallback operator +(AsyncCallback a, Func<Task> b)
        {
            if (a == null)
            {
                a = new AsyncCallback();
            }

            a.Add(b);
            return a;
        }

        public static AsyncCallback operator +(AsyncCallback a, Action b)
        {
            if (a == null)
            {
                a = new AsyncCallback();
            }

            a.Add(b);
            return a;
        }

        /// <summary>
        /// A null left side stays null. Removing the last handler leaves an empty instance, not
        /// null, so Invoke on it simply completes.
        /// </summary>
        public static AsyncCallback operator -(AsyncCallback a, Func<Task> b)
        {
            if (a != null)
            {
                a.Remove(b);
            }

            return a;
        }

        public static AsyncCallback operator -(AsyncCallback a, Action b)
        {
            if (a != null)
            {
                a.Remove(b);
            }

            return a;
        }

        /// <summary>
        /// Exactly one of the two properties is non-null when built through the constructors, and
        /// the other is set to null explicitly. That null is what lets Remove tell the two kinds of
        /// registration apart.
        /// </summary>
        readonly struct Callback
        {
            public Func<Task> asyncCallback { get; }
            public Action syncCallback { get; }

            public Callback(Func<Task> callback)
            {
                asyncCallback = callback;
                syncCallback = null;
            }

            public Callback(Action callback)
            {
                asyncCallback = null;
                syncCallback = callback;
            }

            /// <summary>
            /// Gives both kinds one awaitable shape. A task-returning handler's task is returned as
            /// is, so its exceptions surface when the caller awaits it.
            /// </summary>
            public Task Invoke()
            {
                if (asyncCallback != null)
                {
                    return asyncCallback();
                }
                else
                {
                    // The sync handler runs to completion before returning, and it throws directly
                    // instead of producing a faulted task. Either way, the await in the outer
                    // Invoke sees the exception.
                    syncCallback();
                    return Task.CompletedTask;
                }
            }
        }
    }

    /// <summary>
    /// Same add, remove and invoke rules as the parameterless version, with one argument passed to
    /// every handler.
    /// </summary>
    public class AsyncCallback<T>
    {
        List<Callback<T>> callbacks;

        public AsyncCallback()
        {
            callbacks = new List<Callback<T>>();
        }

        /// <summary>
        /// The same val is given to each handler in turn, so a handler that changes a
        /// reference-type argument affects what later handlers see.
        /// </summary>
        public async Task Invoke(T val)
        {
            List<Callback<T>> copy = new List<Callback<T>>(callbacks);
            foreach (Callback<T> callback in copy)
            {
                // A snapshot is used, as in the parameterless version, so registration changes
                // during this call take effect only on the next Invoke.
                await callback.Invoke(val);
            }
        }

        public void Add(Func<T, Task> callback)
        {
            callbacks.Add(new Callback<T>(callback));
        }

        public void Add(Action<T> callback)
        {
            callbacks.Add(new Callback<T>(callback));
        }

        /// <summary>
        /// Removes only the newest entry whose task delegate equals the argument, checking from the
        /// end of the list.
        /// </summary>
        public bool Remove(Func<T, Task> callback)
        {
            for (int i = callbacks.Count - 1; i >= 0; i--)
            {
                Callback<T> cb = callbacks[i];
                if (cb.asyncCallback == callback)
                {
                    callbacks.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        public bool Remove(Action<T> callback)
        {
            for (int i = callbacks.Count - 1; i >= 0; i--)
            {
                Callback<T> cb = callbacks[i];
                if (cb.syncCallback == callback)
                {
                    callbacks.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Creates the instance when it is null, so += can start from an unassigned field, and it
        /// mutates and returns the same instance otherwise.
        /// </summary>
        public static AsyncCallback<T> operator +(AsyncCallback<T> a, Func<T, Task> b)
        {
            if (a == null)
            {
                a = new AsyncCallback<T>();
            }

            a.Add(b);
            return a;
        }

        public static AsyncCallback<T> operator +(AsyncCallback<T> a, Action<T> b)
        {
            if (a == null)
            {
                a = new AsyncCallback<T>();
            }

            a.Add(b);
            return a;
        }

        public static AsyncCallback<T> operator -(AsyncCallback<T> a, Func<T, Task> b)
        {
            if (a != null)
            {
                a.Remove(b);
            }

            return a;
        }

        public static AsyncCallback<T> operator -(AsyncCallback<T> a, Action<T> b)
        {
            if (a != null)
            {
                a.Remove(b);
            }

            return a;
        }

        /// <summary>
        /// Declares its own type parameter and is always created here as Callback&lt;T&gt;. Only
        /// one of its two delegates is set.
        /// </summary>
        readonly struct Callback<U>
        {
            public Func<U, Task> asyncCallback { get; }
            public Action<U> syncCallback { get; }

            public Callback(Func<U, Task> callback)
            {
                asyncCallback = callback;
                syncCallback = null;
            }

            public Callback(Action<U> callback)
            {
                asyncCallback = null;
                syncCallback = callback;
            }

            /// <summary>
            /// A sync handler is wrapped in an already-completed task, so the caller can await both
            /// kinds the same way.
            /// </summary>
            public Task Invoke(U val)
            {
                if (asyncCallback != null)
                {
                    return asyncCallback(val);
                }
                else
                {
                    syncCallback(val);
                    return Task.CompletedTask;
                }
            }
        }
    }

    /// <summary>
    /// Same semantics as the other versions, with two arguments forwarded to each handler in the
    /// order they were added.
    /// </summary>
    public class AsyncCallback<T1, T2>
    {
        List<Callback<T1, T2>> callbacks;

        public AsyncCallback()
        {
            callbacks = new List<Callback<T1, T2>>();
        }

        /// <summary>
        /// Awaits each handler before starting the next. The first failure stops the remaining
        /// handlers.
        /// </summary>
        public async Task Invoke(T1 val1, T2 val2)
        {
            List<Callback<T1, T2>> copy = new List<Callback<T1, T2>>(callbacks);
            foreach (Callback<T1, T2> callback in copy)
            {
                await callback.Invoke(val1, val2);
            }
        }

        public void Add(Func<T1, T2, Task> callback)
        {
            callbacks.Add(new Callback<T1, T2>(callback));
        }

        public void Add(Action<T1, T2> callback)
        {
            callbacks.Add(new Callback<T1, T2>(callback));
        }

        /// <summary>
        /// Newest-first search, and only one entry is removed per call even when the handler was
        /// added several times.
        /// </summary>
        public bool Remove(Func<T1, T2, Task> callback)
        {
            for (int i = callbacks.Count - 1; i >= 0; i--)
            {
                Callback<T1, T2> cb = callbacks[i];
                if (cb.asyncCallback == callback)
                {
                    callbacks.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        public bool Remove(Action<T1, T2> callback)
        {
            for (int i = callbacks.Count - 1; i >= 0; i--)
            {
                Callback<T1, T2> cb = callbacks[i];
                if (cb.syncCallback == callback)
                {
                    callbacks.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Handles a null left operand by creating a new instance, so the first += on an unassigned
        /// field works.
        /// </summary>
        public static AsyncCallback<T1, T2> operator +(AsyncCallback<T1, T2> a, Func<T1, T2, Task> b)
        {
            if (a == null)
            {
                a = new AsyncCallback<T1, T2>();
            }

            a.Add(b);
            return a;
        }

        public static AsyncCallback<T1, T2> operator +(AsyncCallback<T1, T2> a, Action<T1, T2> b)
        {
            if (a == null)
            {
                a = new AsyncCallback<T1, T2>();
            }

            a.Add(b);
            return a;
        }

        public static AsyncCallback<T1, T2> operator -(AsyncCallback<T1, T2> a, Func<T1, T2, Task> b)
        {
            if (a != null)
            {
                a.Remove(b);
            }

            return a;
        }

        public static AsyncCallback<T1, T2> operator -(AsyncCallback<T1, T2> a, Action<T1, T2> b)
        {
            if (a != null)
            {
                a.Remove(b);
            }

            return a;
        }

        /// <summary>
        /// Its constructors leave exactly one delegate non-null, which Invoke and the Remove
        /// overloads rely on.
        /// </summary>
        readonly struct Callback<U1, U2>
        {
            public Func<U1, U2, Task> asyncCallback { get; }
            public Action<U1, U2> syncCallback { get; }

            public Callback(Func<U1, U2, Task> callback)
            {
                asyncCallback = callback;
                syncCallback = null;
            }

            public Callback(Action<U1, U2> callback)
            {
                asyncCallback = null;
                syncCallback = callback;
            }

            public Task Invoke(U1 val1, U2 val2)
            {
                if (asyncCallback != null)
                {
                    return asyncCallback(val1, val2);
                }
                else
                {
                    syncCallback(val1, val2);
                    return Task.CompletedTask;
                }
            }
        }
    }

    /// <summary>
    /// Three-argument version, with the same ordering, snapshot, duplicate and removal rules as the
    /// others.
    /// </summary>
    public class AsyncCallback<T1, T2, T3>
    {
        List<Callback<T1, T2, T3>> callbacks;

        public AsyncCallback()
        {
            callbacks = new List<Callback<T1, T2, T3>>();
        }

        /// <summary>
        /// Iterates a copy of the list and awaits each handler in order, so handlers may change
        /// registrations without breaking the loop.
        /// </summary>
        public async Task Invoke(T1 val1, T2 val2, T3 val3)
        {
            List<Callback<T1, T2, T3>> copy = new List<Callback<T1, T2, T3>>(callbacks);
            foreach (Callback<T1, T2, T3> callback in copy)
            {
                await callback.Invoke(val1, val2, val3);
            }
        }

        public void Add(Func<T1, T2, T3, Task> callback)
        {
            callbacks.Add(new Callback<T1, T2, T3>(callback));
        }

        public void Add(Action<T1, T2, T3> callback)
        {
            callbacks.Add(new Callback<T1, T2, T3>(callback));
        }

        /// <summary>
        /// Removes at most one registration, the newest whose task delegate equals the argument.
        /// Returns whether one was found.
        /// </summary>
        public bool Remove(Func<T1, T2, T3, Task> callback)
        {
            for (int i = callbacks.Count - 1; i >= 0; i--)
            {
                Callback<T1, T2, T3> cb = callbacks[i];
                if (cb.asyncCallback == callback)
                {
                    callbacks.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        public bool Remove(Action<T1, T2, T3> callback)
        {
            for (int i = callbacks.Count - 1; i >= 0; i--)
            {
                Callback<T1, T2, T3> cb = callbacks[i];
                if (cb.syncCallback == callback)
                {
                    callbacks.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Mutates the existing instance rather than copying it, and creates one if the left side
        /// is null.
        /// </summary>
        public static AsyncCallback<T1, T2, T3> operator +(AsyncCallback<T1, T2, T3> a, Func<T1, T2, T3, Task> b)
        {
            if (a == null)
            {
                a = new AsyncCallback<T1, T2, T3>();
            }

            a.Add(b);
            return a;
        }

        public static AsyncCallback<T1, T2, T3> operator +(AsyncCallback<T1, T2, T3> a, Action<T1, T2, T3> b)
        {
            if (a == null)
            {
                a = new AsyncCallback<T1, T2, T3>();
            }

            a.Add(b);
            return a;
        }

        public static AsyncCallback<T1, T2, T3> operator -(AsyncCallback<T1, T2, T3> a, Func<T1, T2, T3, Task> b)
        {
            if (a != null)
            {
                a.Remove(b);
            }

            return a;
        }

        public static AsyncCallback<T1, T2, T3> operator -(AsyncCallback<T1, T2, T3> a, Action<T1, T2, T3> b)
        {
            if (a != null)
            {
                a.Remove(b);
            }

            return a;
        }

        /// <summary>
        /// One of its two delegates is always null when built by these constructors, which marks
        /// which kind of handler it wraps.
        /// </summary>
        readonly struct Callback<U1, U2, U3>
        {
            public Func<U1, U2, U3, Task> asyncCallback { get; }
            public Action<U1, U2, U3> syncCallback { get; }

            public Callback(Func<U1, U2, U3, Task> callback)
            {
                asyncCallback = callback;
                syncCallback = null;
            }

            public Callback(Action<U1, U2, U3> callback)
            {
                asyncCallback = null;
                syncCallback = callback;
            }

            /// <summary>
            /// Prefers the task delegate when it is set. Otherwise it runs the sync one and returns
            /// a completed task.
            /// </summary>
            public Task Invoke(U1 val1, U2 val2, U3 val3)
            {
                if (asyncCallback != null)
                {
                    return asyncCallback(val1, val2, val3);
                }
                else
                {
                    syncCallback(val1, val2, val3);
                    return Task.CompletedTask;
                }
            }
        }
    }
}
