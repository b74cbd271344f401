// Stand-in for Unity's UI (Image, Button), events (UnityEvent, UnityAction) and pointer
// event handlers. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [System.Serializable]
    public class UnityEvent
    {
        /// <summary>Listeners set on the object when it was made, kept by Instantiate.</summary>
        [SerializeField] private List<UnityAction> persistentCalls = new List<UnityAction>();
        private readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddPersistentListener(UnityAction call) { persistentCalls.Add(call); }

        public void AddListener(UnityAction call) { calls.Add(call); }

        /// <summary>Removes the listeners added at run time; the persistent ones stay.</summary>
        public void RemoveAllListeners() { calls.Clear(); }

        public void Invoke()
        {
            foreach (var call in persistentCalls.ToArray()) call();
            foreach (var call in calls.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = new Color(1, 1, 1);
    }

    public class Button : Behaviour
    {
        [System.Serializable]
        public class ButtonClickedEvent : Events.UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
}
