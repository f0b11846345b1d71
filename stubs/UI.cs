// Stand-in for the Unity engine's UI, kept to the members this project calls.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public class Text : Component
    {
        public string text;
    }
    public class Scrollbar : Component
    {
        public float value;
    }
    public class CanvasScaler : Component
    {
        public float matchWidthOrHeight;
    }
    // A plain mapping: a drag takes the pointer's x as the new value, clamped to the range.
    public class Slider : MonoBehaviour
    {
        public float value, minValue, maxValue = 1;
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) => value = Mathf.Clamp(eventData.position.x, minValue, maxValue);
        public virtual void OnPointerUp(PointerEventData eventData) { }
    }
}
