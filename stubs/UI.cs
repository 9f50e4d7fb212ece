// Stand-in for Unity's UI (Button, Text), its events (UnityEvent, UnityAction) and event system
// (EventSystem, PointerEventData, RaycastResult), and for the cakeslice Outline renderer effect.
// Nothing is drawn: a UI object's rectangle is its RectTransform in screen pixels.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        UnityAction calls;
        public void AddListener(UnityAction call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }

    public class UnityEvent<T0>
    {
        UnityAction<T0> calls;
        public void AddListener(UnityAction<T0> call) => calls += call;
        public void RemoveListener(UnityAction<T0> call) => calls -= call;
        public void Invoke(T0 arg0) => calls?.Invoke(arg0);
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
        internal override void Copied()
        {
            base.Copied();
            onClick = new UnityEvent();
        }
    }

    public class Text : MonoBehaviour
    {
        public string text;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;

        void OnEnable() => current = this;

        /// The active UI objects whose rectangle holds the pointer.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            foreach (var o in Engine.objects)
            {
                if (!(o.transform is RectTransform r) || !o.activeInHierarchy) continue;
                Vector2 min = r.anchoredPosition - r.sizeDelta / 2, max = r.anchoredPosition + r.sizeDelta / 2;
                var p = eventData.position;
                if (p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y) raycastResults.Add(new RaycastResult { gameObject = o });
            }
        }
    }

    public class PointerEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}

namespace cakeslice
{
    /// Draws nothing; eraseRenderer true stands for a hidden outline.
    public class Outline : UnityEngine.MonoBehaviour
    {
        public bool eraseRenderer;
    }
}
