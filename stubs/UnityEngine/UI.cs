// Stand-in for the Unity engine: UI state (images, buttons, sliders, scroll views, text), events,
// pointer input and URL escaping. The host reads the state and sends the input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Canvas : Behaviour { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>
    /// Persistent listeners are the inspector's (a target's public method, with fixed arguments);
    /// runtime listeners come from AddListener. Invoke calls the persistent ones first.
    /// </summary>
    public class UnityEvent
    {
        List<(Object target, string method, object[] args)> persistent = new List<(Object, string, object[])>();
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void AddPersistentListener(Object target, string method, params object[] args) => persistent.Add((target, method, args));

        public void Invoke()
        {
            foreach (var (target, method, args) in persistent.ToList()) {
                MethodInfo m = target.GetType().GetMethod(method, args.Select(a => a.GetType()).ToArray());
                m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            foreach (var call in listeners.ToList()) call();
        }

        internal UnityEvent Copy(Func<object, object> map) =>
            new UnityEvent { persistent = persistent.Select(p => ((Object)map(p.target), p.method, p.args.Select(map).ToArray())).ToList() };
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Button : MonoBehaviour, IPointerClickHandler
    {
        public UnityEvent onClick = new UnityEvent();
        public void OnPointerClick(PointerEventData eventData) => onClick.Invoke();
    }

    public class Slider : MonoBehaviour
    {
        float current;
        public float minValue = 0f, maxValue = 1f;
        public UnityEvent onValueChanged = new UnityEvent();
        /// <summary>Clamped between minValue and maxValue; a change runs onValueChanged.</summary>
        public float value
        {
            get => current;
            set {
                float clamped = Math.Max(minValue, Math.Min(maxValue, value));
                if (clamped == current) return;
                current = clamped;
                onValueChanged.Invoke();
            }
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        public bool vertical = true;
        public float horizontalNormalizedPosition = 1f;
        public Vector2 velocity;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class PointerEventData
    {
        public int clickCount;
        public float clickTime;
        public Vector2 position;
        /// <summary>The object under the pointer.</summary>
        public RaycastResult pointerCurrentRaycast;
    }

    public static class ExecuteEvents
    {
        /// <summary>
        /// Calls the handlers of type T on the object, or else on its nearest parent that has one;
        /// only enabled behaviours of active objects answer. Returns the object that answered.
        /// </summary>
        public static GameObject ExecuteHierarchy<T>(GameObject target, PointerEventData eventData, Action<T, PointerEventData> call)
        {
            for (Transform t = target.transform; t != null; t = t.parent) {
                var handlers = t.gameObject.components.OfType<T>().Where(h => (h as Behaviour)?.isActiveAndEnabled ?? true).ToList();
                if (handlers.Count == 0) continue;
                foreach (T h in handlers) Engine.Try(() => { call(h, eventData); return true; });
                return t.gameObject;
            }
            return null;
        }
    }
}

namespace UnityEngine.Networking
{
    public static class UnityWebRequest
    {
        /// <summary>Escapes as a form value: a space becomes "+".</summary>
        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
    }
}
