/*
 * Tests that a scene transition loads the named scene on the next frame, hands one SceneData to
 * every receiver in it, and keeps the global singletons. Also tests that WeightedRandom picks
 * choices in proportion to their weights.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace BeastBreaker.Tests
{
    public class SceneTests
    {
        /// <summary>
        /// Every receiver appends to one static list, so the list is cleared before the transition
        /// and the test counts deliveries across all instances.
        /// </summary>
        class Receiver : MonoBehaviour, ISceneDataReceiver
        {
            public static readonly List<SceneData> received = new List<SceneData>();

            public void OnReceivedData(SceneData sceneData) => received.Add(sceneData);
        }

        [Fact]
        public void TransitionLoadsTheSceneAndHandsItsReceiversTheData()
        {
            // The scene's builder makes a root and an inactive child, each with a receiver. Both
            // are expected to get the data, so inactive objects are included.
            SceneManager.AddScene("Battle", () =>
            {
                var root = new GameObject("Root");
                root.AddComponent<Receiver>();
                var nested = new GameObject("Nested");
                nested.transform.SetParent(root.transform, false);
                nested.SetActive(false);
                nested.AddComponent<Receiver>();
            });
            var old = new GameObject("Old");
            GlobalGameData.I.NewGame();
            var data = GlobalGameData.I;
            var clock = PromiseClock.I;
            var transitioner = SceneTransitioner.I;
            Receiver.received.Clear();

            // Nothing is delivered until a frame is played.
            transitioner.TransitionToScene(SceneTransitioner.SceneID.Battle, "Ambush", new SceneData(3, 2.5f));
            Assert.Empty(Receiver.received);
            Frames.Play();

            Assert.Equal(2, Receiver.received.Count);
            Assert.Same(Receiver.received[0], Receiver.received[1]);
            var sceneData = Receiver.received[0];
            // The string is passed beside the SceneData(3, 2.5f), and each value is read back by
            // its type. No long was given, so GetData<long> yields 0.
            Assert.Equal(("Ambush", 3, 2.5f, 0L), (sceneData.GetData<string>(), sceneData.GetData<int>(), sceneData.GetData<float>(), sceneData.GetData<long>()));
            // Objects of the previous scene are destroyed, while the three singletons below stay
            // the same instances.
            Assert.True(old == null);
            Assert.Equal("Root", SceneManager.GetSceneByName("Battle").GetRootGameObjects()[0].name);
            Assert.Same(data, GlobalGameData.I);
            Assert.Same(clock, PromiseClock.I);
            Assert.Same(transitioner, SceneTransitioner.I);
            Assert.Equal(6, GlobalGameData.I.avatarData.renownLevel);
        }

        [Fact]
        public void WeightedRandomFollowsTheWeights()
        {
            var random = new WeightedRandom<string>();
            // A zero-weight choice is never picked. With weights 1 and 9, about 1800 of 2000 picks
            // should be "common", and the range allows 100 either way.
            random.AddChoice("never", 0);
            random.AddChoices(new WeightedRandomChoice<string>("rare", 1), new WeightedRandomChoice<string>("common", 9));

            var picks = random.SelectMultiple(2000);

            Assert.Equal(2000, picks.Length);
            Assert.DoesNotContain("never", picks);
            int common = System.Array.FindAll(picks, p => p == "common").Length;
            Assert.InRange(common, 1700, 1900);
        }
    }
}
