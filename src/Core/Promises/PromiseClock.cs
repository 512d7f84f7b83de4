/*
 * Turns Unity coroutine timing into RSG promises. Each static wait creates a pending Promise,
 * starts a coroutine on the lazily created, scene-persistent singleton, and returns the promise
 * for the coroutine to resolve later. ResolvePromise goes the other way, letting a coroutine yield
 * until a promise is no longer pending. Destroying the singleton's GameObject stops its
 * coroutines, which leaves their promises pending.
 */
using UnityEngine;
using System.Collections;
using RSG;
using System;

namespace BeastBreaker
{
    public class PromiseClock : MonoBehaviour
    {
        static PromiseClock _I;
        public static PromiseClock I
        {
            get
            {
                if (_I == null)
                {
                    GameObject instancer = new GameObject("PromiseClock");
                    DontDestroyOnLoad(instancer);
                    _I = instancer.AddComponent<PromiseClock>();
                }
                return _I;
            }
        }

        public static Promise Wait(float seconds)
        {
            Promise promise = new Promise();
            I.StartCoroutine(I.WaitInternal(seconds, promise));
            return promise;
        }

        protected IEnumerator WaitInternal(float seconds, Promise promise)
        {
            // WaitForSeconds uses scaled time, so a time scale of 0 holds the promise until time
            // resumes.
            yield return new WaitForSeconds(seconds);
            promise.Resolve();
        }

        public static Promise WaitOneFrame()
        {
            Promise promise = new Promise();
            I.StartCoroutine(I.WaitOneFrameInternal(promise));
            return promise;
        }

        protected IEnumerator WaitOneFrameInternal(Promise promise)
        {
            yield return null;
            promise.Resolve();
        }

        public static Promise WaitUntil(Func<bool> conditionCallback)
        {
            Promise promise = new Promise();
            I.StartCoroutine(I.WaitUntilInternal(conditionCallback, promise));
            return promise;
        }

        protected IEnumerator WaitUntilInternal(Func<bool> conditionCallback, Promise promise)
        {
            // StartCoroutine runs the body up to the first yield, so if the condition is already
            // true the promise resolves before WaitUntil returns it. Otherwise the condition is
            // polled once per frame.
            while(!conditionCallback())
            {
                yield return null;
            }
            promise.Resolve();
        }

        /// <summary>
        /// Ends once the promise is resolved or rejected. For a null promise it ends at once after
        /// IsPending logs an error.
        /// </summary>
        public static IEnumerator ResolvePromise(Promise promise)
        {
            while (promise.IsPending())
            {
                yield return null;
            }
        }
    }
}
