/*
 * Small helpers for RSG promise chains: an empty list to hold promise-returning steps, a
 * null-tolerant pending check, and wrappers that log or run an action at once and return an
 * already-resolved promise so they fit into a chain.
 */
using System;
using System.Collections.Generic;
using RSG;
using UnityEngine;

namespace BeastBreaker
{
    public static class PromiseHelpers
    {
        public static List<Func<IPromise>> GetNewSequence()
        {
            return new List<Func<IPromise>>();
        }

        /// <summary>
        /// A null promise logs an error and reports not pending, so loops such as
        /// PromiseClock.ResolvePromise end instead of spinning.
        /// </summary>
        public static bool IsPending(this Promise p)
        {
            if (p == null)
            {
                Debug.LogError("This isn't a real Promise?");
            }

            if (p == null || p.CurState != PromiseState.Pending)
            {
                return false;
            }

            return true;
        }

        public static IPromise Log(string text, UnityEngine.Object context = null)
        {
            Debug.Log(text, context);
            return Promise.Resolved();
        }

        /// <summary>
        /// A null action is skipped and the promise is still resolved. An exception from the action
        /// is thrown to the caller instead of rejecting a promise.
        /// </summary>
        public static IPromise Invoke(Action action)
        {
            if (action != null)
            {
                action();
            }
            return Promise.Resolved();
        }

        public static IPromise Invoke<T>(Action<T> action, T argument)
        {
            if (action != null)
            {
                action(argument);
            }
            return Promise.Resolved();
        }
    }
}
