// Stand-in for Unity's UI: RectTransform, Canvas, TextGenerator, UnityEngine.UI/.Events/.EventSystems: nothing is drawn, state is held; the EventSystem does the UI input module's part.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Added with AddComponent<RectTransform>() (CORE swaps it in for the plain Transform).
    // anchoredPosition is localPosition.xy measured from the anchor reference point in the parent's rect.
    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        Vector2 AnchorRef()
        {
            if (!(parent is RectTransform p)) return new Vector2(0, 0);
            var r = p.rect;
            return new Vector2(r.x + r.width * (anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x),
                               r.y + r.height * (anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y));
        }

        public Vector2 anchoredPosition
        {
            get { var a = AnchorRef(); return new Vector2(localPosition.x - a.x, localPosition.y - a.y); }
            set { var a = AnchorRef(); localPosition = new Vector3(value.x + a.x, value.y + a.y, localPosition.z); }
        }

        public Rect rect
        {
            get
            {
                float w = sizeDelta.x, h = sizeDelta.y;
                if (parent is RectTransform p) { var pr = p.rect; w += pr.width * (anchorMax.x - anchorMin.x); h += pr.height * (anchorMax.y - anchorMin.y); }
                return new Rect(-pivot.x * w, -pivot.y * h, w, h);
            }
        }

    }


    public class Canvas : Behaviour
    {
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color color;
    }

    public struct TextGenerationSettings
    {
        public int fontSize;
        public float lineSpacing;
        public float scaleFactor;
        public Vector2 generationExtents;
        public Vector2 pivot;
        public bool richText;
    }

    // Lays glyphs out on a fixed grid: each cell is fontSize/2 wide and fontSize*lineSpacing high, starting at the
    // top-left of the extents (placed by pivot). Each visible character gives 4 vertices (TL, TR, BR, BL); whitespace
    // gives none. A glyph that would cross the right edge wraps to the next line.
    public class TextGenerator
    {
        readonly List<UIVertex> vertList;
        public TextGenerator() : this(50) { }
        public TextGenerator(int initialCapacity) { vertList = new List<UIVertex>(initialCapacity * 4); }

        public IList<UIVertex> verts => vertList;
        public int vertexCount => vertList.Count;
        public int characterCount { get; private set; }
        public int lineCount { get; private set; }

        public bool Populate(string str, TextGenerationSettings settings)
        {
            vertList.Clear();
            str = str ?? "";
            float size = settings.fontSize > 0 ? settings.fontSize : 14;
            float cw = size / 2f, lh = size * (settings.lineSpacing > 0 ? settings.lineSpacing : 1f);
            var ext = settings.generationExtents;
            float left = -ext.x * settings.pivot.x, top = ext.y * (1f - settings.pivot.y);
            float x = left, y = top;
            lineCount = 1;
            foreach (char ch in str)
            {
                if (ch == '\n') { x = left; y -= lh; lineCount++; continue; }
                if (ext.x > 0 && x + cw > left + ext.x + 0.001f && x > left) { x = left; y -= lh; lineCount++; }
                if (!char.IsWhiteSpace(ch))
                {
                    vertList.Add(new UIVertex { position = new Vector3(x, y, 0), color = Color.white });
                    vertList.Add(new UIVertex { position = new Vector3(x + cw, y, 0), color = Color.white });
                    vertList.Add(new UIVertex { position = new Vector3(x + cw, y - lh, 0), color = Color.white });
                    vertList.Add(new UIVertex { position = new Vector3(x, y - lh, 0), color = Color.white });
                }
                x += cw;
            }
            characterCount = str.Length;
            return true;
        }
    }
}

namespace UnityEngine.EventSystems
{
    using Rewired;
    using UnityEngine.Events;
    using UnityEngine.UI;

    public class UIBehaviour : MonoBehaviour { }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public enum EventTriggerType { Select = 9 }

    // Receives the events the EventSystem sends to its object and invokes the entries listening for them.
    public class EventTrigger : MonoBehaviour
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }
        [Serializable] public class Entry { public EventTriggerType eventID = EventTriggerType.Select; public TriggerEvent callback = new TriggerEvent(); }
        public List<Entry> triggers = new List<Entry>();

        public virtual void OnSelect(BaseEventData eventData)
        {
            foreach (var e in triggers) if (e.eventID == EventTriggerType.Select) e.callback.Invoke(eventData);
        }
    }

    // current = the most recently enabled EventSystem (cleared by StandIn.Reset()). Its Update does the part of
    // Rewired's UI input module the game uses: UISubmit clicks the selected active, interactable Button; the axis
    // UIVertical moves the selection to the nearest active, interactable Selectable above (positive) or below
    // (negative), once when pushed, again after 0.5 s held and then 10 times a second (the module's defaults).
    // A new selection sends Select to the selected object's EventTriggers.
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject firstSelectedGameObject;
        public GameObject currentSelectedGameObject { get; private set; }
        float nextMove = -1f; // -1 while UIVertical rests

        public void SetSelectedGameObject(GameObject selected)
        {
            if (selected == currentSelectedGameObject) return;
            currentSelectedGameObject = selected;
            if (selected == null) return;
            foreach (var t in selected.GetComponents<EventTrigger>()) if (t.isActiveAndEnabled) t.OnSelect(new BaseEventData(this));
        }

        protected virtual void OnEnable()
        {
            if (current == null || !current.isActiveAndEnabled) current = this;
            if (currentSelectedGameObject == null && firstSelectedGameObject != null) currentSelectedGameObject = firstSelectedGameObject;
        }
        protected virtual void OnDisable() { if (current == this) current = null; }

        void Update()
        {
            if (current != this) return;
            var input = ReInput.players.GetPlayer(0);
            var selected = currentSelectedGameObject;
            if (input.GetButtonDown("UISubmit") && selected != null && selected.GetComponent<Button>() is Button button && Usable(button))
                button.onClick.Invoke();
            float v = input.GetAxis("UIVertical");
            if (v == 0f) nextMove = -1f;
            else if (Time.unscaledTime >= nextMove && selected != null)
            {
                nextMove = Time.unscaledTime + (nextMove < 0f ? 0.5f : 0.1f);
                Selectable next = null;
                Vector3 here = selected.transform.position;
                foreach (var s in FindObjectsOfType<Selectable>())
                {
                    float dy = s.transform.position.y - here.y;
                    if (s.gameObject == selected || !Usable(s) || dy * v <= 0f) continue;
                    if (next == null || Vector3.Distance(s.transform.position, here) < Vector3.Distance(next.transform.position, here)) next = s;
                }
                if (next != null) SetSelectedGameObject(next.gameObject);
            }
        }

        static bool Usable(Selectable s) => s.isActiveAndEnabled && s.interactable;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // Listeners are added from code (scene builders use AddListener where the editor would wire persistent calls).
    [Serializable]
    public class UnityEvent
    {
        List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0) { foreach (var c in calls.ToArray()) c(arg0); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;
    using UnityEngine.Events;

    [RequireComponent(typeof(RectTransform))]
    public class Graphic : UIBehaviour
    {
        static Material s_Default;
        public static Material defaultGraphicMaterial => s_Default ??= new Material("Default UI Material");
        internal static void ResetState() => s_Default = null;

        public Color color = Color.white;
        [SerializeField] Material m_Material;
        public virtual Material defaultMaterial => defaultGraphicMaterial;
        public virtual Material material { get => m_Material != null ? m_Material : defaultMaterial; set => m_Material = value; }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite;
        public Type type;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
        public float lineSpacing = 1f;

        public TextGenerationSettings GetGenerationSettings(Vector2 extents) =>
            new TextGenerationSettings { fontSize = fontSize, lineSpacing = lineSpacing, scaleFactor = 1f, generationExtents = extents,
                pivot = GetComponent<RectTransform>() is RectTransform rt ? rt.pivot : new Vector2(0.5f, 0.5f), richText = true };
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}
