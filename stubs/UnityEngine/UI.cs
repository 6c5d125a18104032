// Stand-in for Unity's UI (Slider, Button) and TextMeshPro's text, written from what src/ calls: values are kept for the host to show.
namespace UnityEngine.UI
{
    public class Slider : Component
    {
        public float value;
    }

    public class Button : Component
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            System.Action listeners;

            public void AddListener(System.Action call)
            {
                listeners += call;
            }

            public void Invoke()
            {
                listeners?.Invoke();
            }
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;
    }
}
