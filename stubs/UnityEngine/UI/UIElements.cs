// Stand-in for UnityEngine.UI (Unity does not run here): graphics keep their state, buttons call their onClick listeners; nothing is drawn.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    public abstract class Graphic : UIBehaviour {
        public virtual Color color { get; set; } = Color.white;
        public virtual bool raycastTarget { get; set; } = true;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic {
        string value = "";
        public virtual string text { get => value; set => this.value = value ?? ""; }
        public int fontSize { get; set; } = 14;
    }

    public class Image : MaskableGraphic {
        Sprite overrideValue;
        float fill = 1f;
        public Sprite sprite { get; set; }
        // Shown instead of sprite while set; reads back the sprite when there is none.
        public Sprite overrideSprite { get => overrideValue != null ? overrideValue : sprite; set => overrideValue = value; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class Selectable : UIBehaviour {
        bool hostPressed;
        public bool interactable { get; set; } = true;

        public virtual bool IsInteractable() => interactable;
        // True while the host holds the pointer down on it, as a finger held on the screen would.
        protected bool IsPressed() => hostPressed && IsActive() && IsInteractable();
        public void HostSetPressed(bool pressed) { hostPressed = pressed; }
    }

    public class Button : Selectable {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        // A click as the pointer would make it: only an active, enabled, interactable button reacts.
        public bool HostClick() {
            if (!IsActive() || !IsInteractable()) return false;
            onClick.Invoke();
            return true;
        }
    }

    public class ScrollRect : UIBehaviour {
        public RectTransform content { get; set; }
        public Vector2 normalizedPosition { get; set; }
        public float horizontalNormalizedPosition {
            get => normalizedPosition.x; set => normalizedPosition = new Vector2(value, normalizedPosition.y);
        }
        public float verticalNormalizedPosition {
            get => normalizedPosition.y; set => normalizedPosition = new Vector2(normalizedPosition.x, value);
        }
    }
}
