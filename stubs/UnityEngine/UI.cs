// Stand-in for Unity's UI (UnityEngine.UI), its event system (UnityEngine.EventSystems) and UnityEvent
// (UnityEngine.Events). A canvas's children are placed in screen pixels with 0,0 at the screen's centre.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    /// <summary>
    /// Button clicks reach UnityEvent listeners through IPointerClickHandler, and
    /// EventSystem.IsPointerOverGameObject asks every active, enabled raycaster in the scenes,
    /// where GraphicRaycaster matches the pointer against the unrotated sizeDelta boxes of its
    /// child graphics.
    /// </summary>
    public delegate void UnityAction();

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class UnityEvent
    {
        private readonly List<UnityAction> m_Listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { m_Listeners.Add(call); }
        public void RemoveListener(UnityAction call) { m_Listeners.Remove(call); }

        public void Invoke()
        {
            foreach (UnityAction a in m_Listeners.ToArray())
                a();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public int pointerId { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public BaseRaycaster module { get; set; }
    }

    public class UIBehaviour : MonoBehaviour { }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
    }

    public class BaseInputModule : UIBehaviour { }

    public class StandaloneInputModule : BaseInputModule { }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        private void OnEnable()
        {
            if (current == null)
                current = this;
        }

        private void OnDisable()
        {
            if (current == this)
                current = null;
        }

        public bool IsPointerOverGameObject()
        {
            return IsPointerOverGameObject(-1);
        }

        // The pointer here is the one finger or mouse of Input; the id is accepted for either.
        public bool IsPointerOverGameObject(int pointerId)
        {
            PointerEventData data = new PointerEventData(this) { position = Input.mousePosition, pointerId = pointerId };
            List<RaycastResult> results = new List<RaycastResult>();
            foreach (GameObject go in Engine.SceneObjects().ToArray())
                foreach (BaseRaycaster r in go.GetComponents<BaseRaycaster>())
                    if (r.isActiveAndEnabled)
                        r.Raycast(data, results);
            return results.Count > 0;
        }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : UIBehaviour
    {
        [SerializeField]
        private Color m_Color = Color.white;

        public Color color { get { return m_Color; } set { m_Color = value; } }

        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }
    }

    public class Image : Graphic
    {
        public enum FillMethod
        {
            Horizontal,
            Vertical,
            Radial90,
            Radial180,
            Radial360
        }

        [SerializeField]
        private Sprite m_Sprite;
        [SerializeField]
        private float m_FillAmount = 1;
        [SerializeField]
        private FillMethod m_FillMethod = FillMethod.Radial360;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
        public FillMethod fillMethod { get { return m_FillMethod; } set { m_FillMethod = value; } }

        public Texture mainTexture
        {
            // With no sprite this gives null; Unity's Image gives the material's texture or a
            // white texture there.
            get { return m_Sprite != null ? m_Sprite.texture : null; }
        }

        public void SetNativeSize()
        {
            if (m_Sprite != null)
                rectTransform.sizeDelta = m_Sprite.rect.size;
        }
    }

    public class Text : Graphic
    {
        [SerializeField]
        private string m_Text = "";

        public string text { get { return m_Text; } set { m_Text = value; } }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField]
        private bool m_Interactable = true;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField]
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable)
                m_OnClick.Invoke();
        }
    }

    /// <summary>
    /// Nothing scrolls, because the class is empty; Unity's ScrollRect moves its content on drag.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour { }

    public class CanvasScaler : UIBehaviour
    {
        /// <summary>
        /// The reference resolution changes no scale here; Unity's CanvasScaler, when scaling with
        /// screen size, scales the canvas by it.
        /// </summary>
        [SerializeField]
        private Vector2 m_ReferenceResolution = new Vector2(800, 600);

        public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }
    }

    public class GraphicRaycaster : BaseRaycaster
    {
        // The active graphics under this canvas whose rect holds the pointer, the last drawn (topmost) first.
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Vector3 origin = transform.position;
            Vector3 canvasScale = transform.lossyScale;
            Vector2 pointer = eventData.position - new Vector2(Screen.width / 2f, Screen.height / 2f);
            // Every graphic counts, since there is no raycastTarget to turn one off as Unity has.
            foreach (Graphic g in GetComponentsInChildren<Graphic>().Reverse())
            {
                if (!g.isActiveAndEnabled)
                    continue;
                Vector3 p = g.transform.position - origin;
                Vector3 s = g.transform.lossyScale;
                Vector2 size = g.rectTransform.sizeDelta;
                float w = Mathf.Abs(size.x * s.x / (canvasScale.x == 0 ? 1 : canvasScale.x));
                float h = Mathf.Abs(size.y * s.y / (canvasScale.y == 0 ? 1 : canvasScale.y));
                if (Mathf.Abs(pointer.x - p.x) <= w / 2 && Mathf.Abs(pointer.y - p.y) <= h / 2)
                    resultAppendList.Add(new RaycastResult { gameObject = g.gameObject, module = this });
            }
        }
    }
}
