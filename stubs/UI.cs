// Stand-in for the Unity engine's UI, events and scene management (UnityEngine.UI, UnityEngine.Events, UnityEngine.SceneManagement): values are kept, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { foreach (UnityAction call in calls.ToArray()) call(); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Image : MonoBehaviour
    {
        float fill = 1f;
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
    }

    public class Text : MonoBehaviour
    {
        string shown = "";

        // A screen would show the text: a change on an active object prints.
        public string text
        {
            get { return shown; }
            set { shown = value; if (gameObject.activeInHierarchy) Loop.Print("ui: " + gameObject.name + " shows " + value + " at " + transform.position); }
        }
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        // Selecting highlights the button; the stand-in prints it.
        public void Select() { Loop.Print("ui: " + gameObject.name + " selected"); }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>The scripts only name this namespace; nothing in it is called.</summary>
    public struct Scene
    {
    }
}
