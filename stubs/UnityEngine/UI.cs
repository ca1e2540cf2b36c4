// Stand-in for UnityEngine.UI, the engine's UI package: Graphic, Text, Image, Selectable, Button
// and CanvasScaler. Nothing is drawn; they hold state. The host taps a Button by invoking its
// onClick (when the button is interactable and active).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;

        Image _image;

        /// <summary>The image the selectable shows; when none was set, the Image on its own object.</summary>
        public Image image
        {
            get => _image != null ? _image : GetComponent<Image>();
            set => _image = value;
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    /// <summary>Scales a canvas to the screen; holds nothing.</summary>
    public class CanvasScaler : MonoBehaviour
    {
    }
}
