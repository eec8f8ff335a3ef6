// Stand-in for Unity's InputField: its text lives in its text component.
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public Text textComponent;

        public string text
        {
            get { return textComponent.text; }
            set { textComponent.text = value; }
        }
    }
}
