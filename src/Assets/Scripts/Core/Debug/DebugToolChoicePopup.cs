/*
 * Shows a window with one button per choice string at the given anchored position and returns a
 * promise of the picked index. A click hides the window, then resolves the promise with that
 * index; hiding any other way rejects the pending promise.
 */
using System;
using RSG;
using UnityEngine;
using UnityEngine.UI;
using Vo;

namespace BeastBreaker.DebugTools
{
    public class DebugToolChoicePopup : MonoBehaviour
    {
        [SerializeField]
        RectTransform buttonParent = default;

        [SerializeField]
        RectTransform window = default;
        
        [SerializeField]
        Button buttonPrefab = default;
        
        Promise<int> promise;

        public Promise<int> Show(Vector2 position, string[] choices)
        {
            buttonPrefab.gameObject.SetActive(false);
            
            gameObject.SetActive(true);
            window.anchoredPosition = position;

            for (int i = 0; i < choices.Length; i++)
            {
                var button = Instantiate(buttonPrefab, buttonParent, false);
                button.gameObject.SetActive(true);
                button.GetComponentInChildren<Text>().text = choices[i];

                // Copied so each listener keeps its own index; capturing i directly would give
                // every button the value choices.Length.
                var x = i;
                button.onClick.AddListener(() =>
                {
                    ResolvePromise(x);
                });
            }

            promise = new Promise<int>();
            return promise;
        }

        public void Hide()
        {
            gameObject.SetActive(false);

            // Every child except the template is destroyed, so the next Show starts from an empty
            // list of buttons.
            foreach (Transform child in buttonParent)
            {
                if (child.gameObject != buttonPrefab.gameObject)
                {
                    Destroy(child.gameObject);
                }
            }
            
            promise?.Reject(new Exception());
        }

        private void ResolvePromise(int choice)
        {
            // Clearing the field before Hide stops Hide from rejecting the promise that is about
            // to be resolved.
            var    p = promise;
            promise = null;
            Hide();
            p.Resolve(choice);
        }
    }
}
