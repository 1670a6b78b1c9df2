// Stand-in for the Unity engine's UI, not Unity's code: the components the game's views bind.
// Nothing is drawn; the host's look command reads what each one shows.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class RawImage : Graphic
    {
        public Texture texture;

        public void SetNativeSize()
        {
            if (texture)
            {
                rectTransform.sizeDelta = new Vector2(texture.width, texture.height);
            }
        }
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    /// <summary>
    /// A tap (Engine.Tap) reaches onClick only while the object is active in the hierarchy and the
    /// button is enabled and interactable.
    /// </summary>
    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable = true;
    }

    /// <summary>
    /// Holds the normalized scroll position; a change raises onValueChanged, and a value that is
    /// not a number moves nothing.
    /// </summary>
    public class ScrollRect : MonoBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        public RectTransform content;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        private Vector2 position;

        public Vector2 normalizedPosition
        {
            get { return position; }
            set
            {
                if (float.IsNaN(value.x) || float.IsNaN(value.y) || (value.x == position.x && value.y == position.y))
                {
                    return;
                }
                position = value;
                onValueChanged.Invoke(position);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return position.x; }
            set { normalizedPosition = new Vector2(value, position.y); }
        }

        public float verticalNormalizedPosition
        {
            get { return position.y; }
            set { normalizedPosition = new Vector2(position.x, value); }
        }
    }
}
