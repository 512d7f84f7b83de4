/*
 * Addressable asset reference whose load and instantiate calls yield the component T on the
 * resulting GameObject instead of the GameObject. Each call chains the base operation into
 * GameObjectReady, which wraps GetComponent<T> in a completed operation. Only GameObjects carrying
 * T pass validation.
 */
using System;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace BeastBreaker.AssetManagement
{
    /// <summary>
    /// Component version of asset reference. Accepts a generic that translates
    /// the reference to a prefab containing the component.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class AssetReferenceComponent<T> : AssetReference
    {
        public AssetReferenceComponent(string guid) : base(guid)
        {
        }

        /// <summary>
        /// These use new, not override, so a caller holding this as a plain AssetReference still
        /// gets the GameObject version.
        /// </summary>
        public new AsyncOperationHandle<T> InstantiateAsync(Vector3 position, Quaternion rotation, Transform parent = null)
        {
            return UnityEngine.AddressableAssets.Addressables.ResourceManager.CreateChainOperation(
                base.InstantiateAsync(position, rotation, parent),
                GameObjectReady);
        }

        public new AsyncOperationHandle<T> InstantiateAsync(Transform parent = null, bool instantiateInWorldSpace = false)
        {
            return UnityEngine.AddressableAssets.Addressables.ResourceManager.CreateChainOperation(
                base.InstantiateAsync(parent, instantiateInWorldSpace), GameObjectReady);
        }

        public new AsyncOperationHandle<T> LoadAssetAsync()
        {
            return UnityEngine.AddressableAssets.Addressables.ResourceManager.CreateChainOperation(
                base.LoadAssetAsync<GameObject>(), GameObjectReady);
        }

        AsyncOperationHandle<T> GameObjectReady(AsyncOperationHandle<GameObject> arg)
        {
            // If the object has no T, comp is null and that null is passed on as the result.
            var comp = arg.Result.GetComponent<T>();
            return UnityEngine.AddressableAssets.Addressables.ResourceManager.CreateCompletedOperation(comp, string.Empty);
        }
        
        public override bool ValidateAsset(UnityEngine.Object obj)
        {
            var go = obj as GameObject;
            return go != null && go.GetComponent<T>() != null;
        }

        /// <summary>
        /// Path validation always rejects, so only the object overload can accept an asset.
        /// </summary>
        public override bool ValidateAsset(string path)
        {
            return false;
        }

        public void ReleaseInstance(AsyncOperationHandle<T> op)
        {
            // Only a component result has a GameObject to release as an instance; the handle
            // itself is released in either case.
            var c = op.Result as Component;
            if (c != null)
            {
                Addressables.ReleaseInstance(c.gameObject);
            }

            Addressables.Release(op);
        }
    }
}
