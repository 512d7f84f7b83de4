/*
 * Checks a typed addressable reference end to end: it loads the prefab registered in the
 * catalogue, instantiates copies either under a parent or at a given pose, and destroys a released
 * instance once the next frame is played. It also checks that the reference accepts as its asset
 * only a GameObject that carries the component.
 */
using BeastBreaker.AssetManagement;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Xunit;

namespace BeastBreaker.Tests
{
    public class AssetTests
    {
        class Beast : MonoBehaviour
        {
            public int power;
        }

        /// <summary>
        /// Hangs the prefab under an inactive "Assets" object, so the prefab itself is out of the
        /// active hierarchy, and registers its GameObject under the key "beast" that the returned
        /// reference names.
        /// </summary>
        static AssetReferenceComponent<Beast> Reference(out Beast prefab)
        {
            var assets = new GameObject("Assets");
            assets.SetActive(false);
            prefab = new GameObject("Beast").AddComponent<Beast>();
            prefab.transform.SetParent(assets.transform, false);
            prefab.power = 7;
            Addressables.AddToCatalog("beast", prefab.gameObject);
            return new AssetReferenceComponent<Beast>("beast");
        }

        [Fact]
        public void ReferenceLoadsAndInstantiatesTheComponent()
        {
            var reference = Reference(out var prefab);
            var arena = new GameObject("Arena").transform;
            arena.position = new Vector3(5, 0, 0);

            Assert.Same(prefab, reference.LoadAssetAsync().Result);
            var underArena = reference.InstantiateAsync(arena).Result;
            Assert.NotSame(prefab, underArena);
            Assert.Same(arena, underArena.transform.parent);
            Assert.Equal(7, underArena.power);
            // The copy counts as active even though its prefab sits under an inactive parent.
            Assert.True(underArena.gameObject.activeInHierarchy);
            var handle = reference.InstantiateAsync(new Vector3(1, 2, 3), Quaternion.Euler(0, 0, 45));
            Assert.True(handle.Result.transform.position == new Vector3(1, 2, 3));
            // Compares to three decimal places, since Euler angles come back as floats.
            Assert.Equal(45, handle.Result.transform.eulerAngles.z, 3);

            var placed = handle.Result;
            reference.ReleaseInstance(handle);
            // A frame must pass before the destroyed instance compares equal to null through
            // Unity's overloaded equality.
            Frames.Play();
            Assert.True(placed == null);
            Assert.False(handle.IsValid());
        }

        [Fact]
        public void OnlyAGameObjectHoldingTheComponentIsValid()
        {
            var reference = Reference(out var prefab);
            Assert.True(reference.ValidateAsset(prefab.gameObject));
            Assert.False(reference.ValidateAsset(new GameObject("Rock")));
            // The Beast component itself is rejected; only its GameObject counts, and a path
            // string is rejected as well.
            Assert.False(reference.ValidateAsset(prefab));
            Assert.False(reference.ValidateAsset("Assets/Beast.prefab"));
        }
    }
}
