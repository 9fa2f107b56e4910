// Stand-in for the Unity engine's UI (UnityEngine.UI): text, input fields and toggles keep what
// is set; nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text { get; set; } = "";
    }

    public class InputField : MonoBehaviour
    {
        public string text { get; set; } = "";
    }

    /// <summary>A toggle; in a group, turning one on turns the others off.</summary>
    public class Toggle : MonoBehaviour
    {
        private bool on;
        private ToggleGroup toggleGroup;

        public ToggleGroup group
        {
            get { return toggleGroup; }
            set
            {
                if (toggleGroup != null)
                {
                    toggleGroup.toggles.Remove(this);
                }
                toggleGroup = value;
                if (value != null)
                {
                    value.toggles.Add(this);
                    if (on)
                    {
                        value.TurnedOn(this);
                    }
                }
            }
        }

        public bool isOn
        {
            get { return on; }
            set
            {
                // Only stores the flag and tells the group; no value-changed callback fires here,
                // while Unity's Toggle invokes onValueChanged whenever isOn changes.
                on = value;
                if (value && toggleGroup != null)
                {
                    toggleGroup.TurnedOn(this);
                }
            }
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();

        public IEnumerable<Toggle> ActiveToggles()
        {
            return toggles.Where(t => t.isOn).ToArray();
        }

        internal void TurnedOn(Toggle toggle)
        {
            foreach (Toggle other in toggles)
            {
                if (other != toggle)
                {
                    other.isOn = false;
                }
            }
        }
    }
}
