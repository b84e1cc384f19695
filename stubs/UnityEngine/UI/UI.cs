// Stand-in for Unity's UI package: UIBehaviour, UnityEvent, Text, Image, Button, GridLayoutGroup.
// Nothing is drawn: each component keeps the values that the scripts set, for the player's console to show.
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        internal readonly List<UnityAction> listeners = new List<UnityAction>();

        public int listenerCount
        {
            get { return listeners.Count; }
        }

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : UIBehaviour
    {
        Color textColor = new Color(0, 0, 0);
        public string text = "";
        public int fontSize = 14;

        // Whether the code has set a colour.
        public bool colorSet { get; private set; }

        public Color color
        {
            get { return textColor; }
            set { textColor = value; colorSet = true; }
        }
    }

    public class Image : UIBehaviour
    {
        Color imageColor = new Color(1, 1, 1);
        public Sprite sprite;

        public bool colorSet { get; private set; }

        public Color color
        {
            get { return imageColor; }
            set { imageColor = value; colorSet = true; }
        }
    }

    public class Button : UIBehaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable = true;

        public class ButtonClickedEvent : UnityEvent
        {
        }

        /// <summary>
        /// Listeners added with AddListener are carried onto the copy here; in Unity such runtime
        /// listeners are not serialized, so a clone starts without them.
        /// </summary>
        internal override Component CopyFor(GameObject target)
        {
            Button b = (Button)base.CopyFor(target);
            b.onClick = new ButtonClickedEvent();
            b.onClick.listeners.AddRange(onClick.listeners);
            return b;
        }
    }

    public class GridLayoutGroup : UIBehaviour
    {
        public Vector2 cellSize;
    }
}
