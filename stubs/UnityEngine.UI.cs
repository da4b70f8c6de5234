// Stand-in for Unity UI, SceneManagement and the two enums of Unity IAP that the scripts name.
// Text prints what it is set to, the console being the only screen there is.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        private string _text;
        public int fontSize;

        public string text
        {
            get { return _text; }
            set
            {
                _text = value;
                Console.WriteLine("[UI] " + gameObject.name + ": " + value);
            }
        }
    }

    public class Image : Component
    {
        public Color color;
    }

    public class Button : Component
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            private List<Action> _listeners = new List<Action>();

            public void AddListener(Action listener)
            {
                _listeners.Add(listener);
            }

            public void Invoke()
            {
                foreach (Action listener in _listeners)
                {
                    listener();
                }
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}

namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason
    {
        PurchasingUnavailable
    }

    public enum PurchaseFailureReason
    {
    }
}
