// Stand-in for Unity's uGUI components (UnityEngine.UI): plain holders of the values the scripts set.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
    }

    public class Dropdown : MonoBehaviour
    {
        public class OptionData
        {
            public OptionData(string text) { this.text = text; }
            public string text { get; set; }
        }

        public Text captionText;
        public List<OptionData> options = new List<OptionData>();
        int _value;
        /// <summary>The chosen option; setting it shows the option's text in the caption.</summary>
        public int value
        {
            get { return _value; }
            set
            {
                _value = value;
                if (captionText != null && value >= 0 && value < options.Count) captionText.text = options[value].text;
            }
        }
    }
}
