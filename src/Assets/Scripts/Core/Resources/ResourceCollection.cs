using System;
using System.Collections.Generic;
using UnityEngine;
using Vo;
using Random = UnityEngine.Random;

namespace BeastBreaker.Resources
{
    /// <summary>
    /// Collection of resources of one type
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ResourceCollection<T> where T : IResourceObject<T>
    {
        /// <summary>
        /// Returns this resource's collection of stuff.
        /// </summary>
        public List<T> collection { get; private set; }

        /// <summary>
        /// When spending from this resource, which method to use?
        /// </summary>
        public SpendMethod spendMethod { get; private set; }

        /// <summary>
        /// What is this resource maximum?
        /// </summary>
        public int max { get; private set; }

        /// <summary>
        /// When gaining from 0 to 1.
        /// </summary>
        public Action onFirstGain;

        /// <summary>
        /// When an object is gained.
        /// </summary>
        public Action<T> onGain;

        /// <summary>
        /// When an object is lost.
        /// </summary>
        public Action<T> onLose;

        /// <summary>
        /// When losing all items (that is, this resource gets back to 0 items)
        /// </summary>
        public Action onLoseAll;

        /// <summary>
        /// When resource amount changes.
        /// </summary>
        public Action onChange;

        /// <summary>
        /// When resource max amount changes
        /// </summary>
        public Action onNewMax;

        /// <summary>
        /// When gaining a new ResourceObject that exceeds the current max.
        /// </summary>
        public Action onPushedMax;

        /// <summary>
        /// When this resource is shuffled
        /// </summary>
        public Action onShuffle;

        /// <summary>
        /// MonoBehaviour that owns this resource. Used for coroutines in some cases.
        /// </summary>
        public MonoBehaviour owner { get; private set; }

        /// <summary>
        /// Returns the amount of resource. Same as amount;
        /// </summary>
        public int amount => collection.Count;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="startCollection"></param>
        /// <param name="spendMethod"></param>
        /// <param name="max"></param>
        public ResourceCollection(MonoBehaviour owner, List<T> startCollection = null, SpendMethod spendMethod = SpendMethod.RANDOM, int max = -1)
        {
            this.owner = owner;
            //Copy start collection or initialize new
            collection = startCollection == null ? new List<T>() : new List<T>(startCollection);
            this.spendMethod = spendMethod;
            this.max = max;
        }

        /// <summary>
        /// Does this resource have a maximum amount?
        /// </summary>
        public bool hasMax => max >= 0;

        /// <summary>
        /// Directly adds multiple objects to the resource
        /// </summary>
        /// <param name="list"></param>
        public void Add(List<T> list)
        {
            foreach (var t in list)
            {
                Add(t);
            }
        }

        /// <summary>
        /// Directly adds an object to the resource
        /// </summary>
        /// <param name="obj"></param>
        public void Add(T obj)
        {
            //New max
            if (hasMax && amount == max)
            {
                onPushedMax?.Invoke();
            }

            var wasEmpty = amount == 0;

            //Add to collection
            collection.Add(obj);

            //Callback
            obj.OnAddedToCollection(this);

            if (wasEmpty)
            {
                onFirstGain?.Invoke();
            }

            onGain?.Invoke(obj);
            onChange?.Invoke();
        }

        /// <summary>
        /// Removes a specific object from the resource
        /// </summary>
        /// <param name="obj"></param>
        public T Remove(T obj)
        {
            //Remove from collection
            collection.Remove(obj);

            //Callback
            obj.OnRemovedFromCollection(this);
            onLose?.Invoke(obj);
            onChange?.Invoke();

            if (amount == 0)
            {
                onLoseAll?.Invoke();
            }

            //Return
            return obj;
        }

        /// <summary>
        /// Removes one object from the resource
        /// </summary>
        public T Remove()
        {
            return Spend(1)[0];
        }

        /// <summary>
        /// Spends a specific amount from the resource, returns a list of spent objects.
        /// </summary>
        /// <param name="spendamount"></param>
        /// <returns></returns>
        public List<T> Spend(int spendamount)
        {
            //Okay if we spend more than is in there, just spend them I guess...
            spendamount = Mathf.Min(spendamount, amount);

            //New list
            var spentlist = new List<T>();

            //Spend 0, just gimme an empty list
            if (spendamount == 0)
            {
                return spentlist;
            }

            //Cancel spending more than we have
            spendamount = Mathf.Min(spendamount, amount);

            //Loop
            for (var i = 0; i < spendamount; i++)
            {
                //Early exit
                if (amount == 0)
                {
                    break;
                }

                switch (spendMethod)
                {
                    case SpendMethod.FIRST:
                        spentlist.Add(Remove(collection[0]));
                        break;
                    case SpendMethod.LAST:
                        spentlist.Add(Remove(collection[collection.Count - 1]));
                        break;
                    case SpendMethod.RANDOM:
                        spentlist.Add(Remove(VoHelp.PickRandom(collection)));
                        break;
                }
            }

            return spentlist;
        }

        /// <summary>
        /// Spends all resource in the pile.
        /// </summary>
        public List<T> SpendAll()
        {
            return Spend(amount);
        }

        /// <summary>
        /// Discards all the resource from the pile.
        /// </summary>
        public List<T> RemoveAll()
        {
            return SpendAll();
        }


        /// <summary>
        /// Sets the max amount for this resource
        /// </summary>
        /// <param name="newMax"></param>
        public void SetMax(int newMax)
        {
            max = newMax;

            onNewMax?.Invoke();
            onChange?.Invoke();
        }

        /// <summary>
        /// Shuffles the collection
        /// </summary>
        public void Shuffle()
        {
            collection.Shuffle();
            onShuffle?.Invoke();
        }

        /// <summary>
        /// True if this resource has an amount of resource >= "checkamount"
        /// </summary>
        /// <param name="checkamount"></param>
        /// <returns></returns>
        public bool CanAfford(int checkamount)
        {
            return amount >= checkamount;
        }

        public bool Contains(T obj)
        {
            return collection.Contains(obj);
        }
    }
}
