// Stand-in for UnityEngine.UI (Unity does not run here): graphics keep their state, buttons call their onClick listeners; nothing is drawn.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    public abstract class Graphic : UIBehaviour {
        public Color color { get; set; } = Color.white;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic {
        string value = "";
        public string text { get => value; set => this.value = value ?? ""; }
    }

    public class Image : MaskableGraphic {
        Sprite overrideValue;
        public Sprite sprite { get; set; }
        // Shown instead of sprite while set; reads back the sprite when there is none.
        public Sprite overrideSprite { get => overrideValue != null ? overrideValue : sprite; set => overrideValue = value; }
    }

    public class Selectable : UIBehaviour {
        bool hostPressed;
        public bool interactable { get; set; } = true;

        // True while the host holds the pointer down on it, as a finger held on the screen would.
        protected bool IsPressed() => hostPressed && IsActive() && interactable;
        public void HostSetPressed(bool pressed) { hostPressed = pressed; }
    }

    public class Button : Selectable {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        // A click as the pointer would make it: only an active, enabled, interactable button reacts.
        // A listener's exception is logged and the game goes on, as Unity's event system does.
        public bool HostClick() {
            if (!IsActive() || !interactable) return false;
            try { onClick.Invoke(); } catch (System.Exception e) { Debug.LogException(e); }
            return true;
        }
    }

    public class ScrollRect : UIBehaviour {
        public RectTransform content { get; set; }
    }
}
