// Stand-in for Unity's Addressables package (UnityEngine.AddressableAssets and UnityEngine.ResourceManagement). There is
// no asset build: the host puts each prefab in the catalog under its guid (Addressables.AddToCatalog), as the game's build
// would. Loads and instantiations complete at once.
using System;
using System.Collections.Generic;
using UnityEngine.ResourceManagement;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public struct AsyncOperationHandle<TObject>
    {
        readonly Operation operation;

        internal AsyncOperationHandle(TObject result)
        {
            operation = new Operation { result = result };
        }

        public TObject Result => operation.result;

        public bool IsValid()
        {
            return operation != null && !operation.released;
        }

        internal void Release()
        {
            operation.released = true;
        }

        sealed class Operation
        {
            public TObject result;
            public bool released;
        }
    }
}

namespace UnityEngine.ResourceManagement
{
    public class ResourceManager
    {
        public AsyncOperationHandle<TObject> CreateChainOperation<TObject, TObjectDependency>(AsyncOperationHandle<TObjectDependency> dependentOp,
            Func<AsyncOperationHandle<TObjectDependency>, AsyncOperationHandle<TObject>> callback)
        {
            // The callback runs at once and its handle is returned as it is, unlike Addressables,
            // which calls it when dependentOp completes and wraps the result in a new handle.
            return callback(dependentOp);
        }

        public AsyncOperationHandle<TObject> CreateCompletedOperation<TObject>(TObject result, string errorMsg)
        {
            // errorMsg is ignored, so the operation always succeeds; in Addressables a non-empty
            // errorMsg gives a failed operation.
            return new AsyncOperationHandle<TObject>(result);
        }
    }
}

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        static readonly Dictionary<string, Object> catalog = new Dictionary<string, Object>();
        static readonly HashSet<GameObject> instances = new HashSet<GameObject>();

        public static ResourceManager ResourceManager { get; } = new ResourceManager();

        /// <summary>
        /// The host's part: makes an asset addressable under its guid.
        /// </summary>
        public static void AddToCatalog(string guid, Object asset)
        {
            catalog[guid] = asset;
        }

        internal static Object Find(string guid)
        {
            if (!catalog.TryGetValue(guid, out var asset))
            {
                // An unknown guid throws at the call here, whereas Addressables returns a failed
                // operation with an InvalidKeyException.
                throw new KeyNotFoundException($"No asset with guid {guid} in the catalog.");
            }
            return asset;
        }

        internal static AsyncOperationHandle<GameObject> Instantiated(GameObject instance)
        {
            instances.Add(instance);
            return ResourceManager.CreateCompletedOperation(instance, string.Empty);
        }

        /// <summary>
        /// Destroys an instance made through Addressables; false for any other object.
        /// </summary>
        public static bool ReleaseInstance(GameObject instance)
        {
            if (!instances.Remove(instance))
            {
                return false;
            }
            Object.Destroy(instance);
            return true;
        }

        public static void Release<TObject>(AsyncOperationHandle<TObject> handle)
        {
            handle.Release();
        }
    }

    public class AssetReference
    {
        public string AssetGUID { get; }

        public AssetReference(string guid)
        {
            AssetGUID = guid;
        }

        public AsyncOperationHandle<GameObject> InstantiateAsync(Vector3 position, Quaternion rotation, Transform parent = null)
        {
            return Addressables.Instantiated(Object.Instantiate((GameObject)Addressables.Find(AssetGUID), position, rotation, parent));
        }

        public AsyncOperationHandle<GameObject> InstantiateAsync(Transform parent = null, bool instantiateInWorldSpace = false)
        {
            return Addressables.Instantiated(Object.Instantiate((GameObject)Addressables.Find(AssetGUID), parent, instantiateInWorldSpace));
        }

        public AsyncOperationHandle<TObject> LoadAssetAsync<TObject>()
        {
            return Addressables.ResourceManager.CreateCompletedOperation((TObject)(object)Addressables.Find(AssetGUID), string.Empty);
        }

        public virtual bool ValidateAsset(Object obj)
        {
            return true;
        }

        public virtual bool ValidateAsset(string path)
        {
            return true;
        }
    }
}
