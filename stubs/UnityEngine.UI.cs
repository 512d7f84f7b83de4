// Stand-in for Unity UI (the com.unity.ugui package): UnityEngine.UI's graphics and controls and
// UnityEngine.EventSystems' click handler. Nothing is drawn; the host sends clicks and typed text.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
    }

    public class Text : Graphic
    {
        [field: SerializeField]
        public string text { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
    }

    public class Button : Selectable
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent : UnityEvent
        {
        }
    }

    public class InputField : Selectable
    {
        [field: SerializeField]
        public string text { get; set; } = string.Empty;
        public SubmitEvent onEndEdit = new SubmitEvent();
        public bool isFocused { get; private set; }

        public void Select()
        {
            isFocused = true;
        }

        public class SubmitEvent : UnityEvent<string>
        {
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
