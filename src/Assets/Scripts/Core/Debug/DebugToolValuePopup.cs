/*
 * Shows a small window where the user types an integer and hands the result back through a
 * promise. Show opens it and returns a fresh promise. Text from the input's end-edit or from the
 * button goes through ResolvePromise. A parsed value resolves the promise, while Hide rejects any
 * promise still pending.
 */
using RSG;
using UnityEngine;
using UnityEngine.UI;

namespace BeastBreaker.DebugTools
{
    public class DebugToolValuePopup : MonoBehaviour
    {
        [SerializeField]
        InputField input = default;

        [SerializeField]
        RectTransform window = default;

        Promise<int> promise;

        public Promise<int> Show(Vector2 position)
        {
            gameObject.SetActive(true);
            window.anchoredPosition = position;

            input.text = string.Empty;
            input.Select();

            promise = new Promise<int>();

            return promise;
        }

        public void Hide()
        {
            gameObject.SetActive(false);

            promise?.Reject(new System.Exception());
        }

        public void OnInputEndEdit(string inputString)
        {
            ResolvePromise(inputString);
        }

        public void OnButtonCick()
        {
            ResolvePromise(input.text);
        }

        private void ResolvePromise(string valueString)
        {
            if (string.IsNullOrEmpty(valueString))
            {
                return;
            }
            
            if (int.TryParse(valueString, out var value))
            {
                // The promise is cleared before Hide, so Hide's reject skips it and only Resolve
                // reaches the caller.
                var p = promise;
                promise = null;
                Hide();
                p.Resolve(value);
            }
            else
            {
                Debug.LogError($"Failed to parse string \"{valueString}\"!");
            }
        }
    }
}
