// Stand-in for the game engine (not the real engine): UI components and the blur effect as plain data; nothing is drawn.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        string _text = "";
        public string text { get { return _text; } set { _text = value ?? ""; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    /// <summary>
    /// This stub's Button has no onClick event, unlike Unity's Button, which exposes one for click
    /// listeners.
    /// </summary>
    public class Button : Selectable { }

    /// <summary>Range 0..1; wholeNumbers rounds the value.</summary>
    public class Slider : Selectable
    {
        float _value;
        bool _wholeNumbers;

        public float value
        {
            get { return _value; }
            set
            {
                float v = Mathf.Clamp01(value);
                _value = _wholeNumbers ? (float)System.Math.Round(v) : v;
            }
        }

        public bool wholeNumbers
        {
            get { return _wholeNumbers; }
            set { _wholeNumbers = value; this.value = _value; }
        }
    }

    public class VerticalLayoutGroup : MonoBehaviour { }
    public class ContentSizeFitter : MonoBehaviour { }
    public class ToggleGroup : MonoBehaviour { }
}

namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : UnityEngine.MonoBehaviour
    {
        public float blurSize = 3f;
    }
}
