// Stand-in for the Unity engine (UnityEngine.UI, .EventSystems, .Events): what the game's UI calls. Nothing is drawn.
using System;

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
    }

    public class Slider : Component
    {
        float sliderValue;
        public float value { get => sliderValue; set => sliderValue = Math.Clamp(value, 0, 1); }
    }
}

namespace UnityEngine.EventSystems
{
    // The host sets the selected object to the button it taps, before it calls the button's method.
    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();
        public GameObject currentSelectedGameObject { get; set; }
    }

    // A plain component: the host's pointer dispatch reaches only objects that still carry one.
    public class EventTrigger : Component { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
