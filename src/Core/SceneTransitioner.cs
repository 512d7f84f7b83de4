/*
 * Loads scenes by enum id through a persistent singleton that is created on first use. Once a load
 * finishes, it hands a SceneData bundle to every ISceneDataReceiver in the new scene. Callers go
 * through I.TransitionToScene. The coroutine runs on the singleton, so it keeps running while the
 * old scene unloads.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BeastBreaker
{
    public class SceneTransitioner : MonoBehaviour
    {
        public enum SceneID
        {
            Expedition = 0,
            Battle,
            Scoring,
            HomeBase
        }

        private static SceneTransitioner instance;
        public static SceneTransitioner I
        {
            get
            {
                // DontDestroyOnLoad keeps this object alive through the load it starts, which
                // would otherwise destroy it and stop the coroutine.
                if (instance == null)
                {
                    var go = new GameObject("SceneTransitioner");
                    instance = go.AddComponent<SceneTransitioner>();
                    DontDestroyOnLoad(go);
                }
                return instance;
            }
        }
        private void OnDestroy()
        {
            instance = null;
        }

        public void TransitionToScene(SceneID sceneID, SceneData sceneData)
        {
            StartCoroutine(SceneTransitionCo(GetSceneName(sceneID), sceneData));
        }

        /// <summary>
        /// Wraps loose values, and any SceneData among them is flattened into the new bundle.
        /// </summary>
        public void TransitionToScene(SceneID sceneID, params object[] data)
        {
            TransitionToScene(sceneID, new SceneData(data));
        }

        private IEnumerator SceneTransitionCo(string sceneName, SceneData sceneData)
        {
            // Resumes only after loading finishes, so the scene can be found by name and made
            // active before receivers run.
            yield return SceneManager.LoadSceneAsync(sceneName);
            var scene = SceneManager.GetSceneByName(sceneName);
            SceneManager.SetActiveScene(scene);

            foreach (var rootGo in scene.GetRootGameObjects())
            {
                // Passing true also reaches receivers on inactive objects.
                foreach (var sceneDataReceiver in rootGo.GetComponentsInChildren<ISceneDataReceiver>(true))
                {
                    sceneDataReceiver.OnReceivedData(sceneData);
                }
            }
        }

        private string GetSceneName(SceneID sceneID)
        {
            switch (sceneID)
            {
                case SceneID.Battle:
                    return "Battle";
                case SceneID.Expedition:
                    return "Expedition";
                case SceneID.Scoring:
                    return "Scoring";
                case SceneID.HomeBase:
                    return "HomeBase";
                // Ids not listed here map to null.
                default:
                    return null;
            }
        }
    }
}
