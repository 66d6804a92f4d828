// Stand-in for TextMesh Pro, not its code: text components, the dropdown and the input field with
// its custom validator.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        public string text { get; set; } = "";
    }

    public class TextMeshPro : TMP_Text { }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_Dropdown : Behaviour
    {
        /// <summary>-1 until an option is picked.</summary>
        public int value = -1;
    }

    public abstract class TMP_InputValidator
    {
        public abstract char Validate(ref string text, ref int pos, char ch);
    }

    public class TMP_InputField : Behaviour
    {
        public string text { get; set; } = "";
        public int caretPosition;
        public TMP_InputValidator inputValidator;

        /// <summary>A typed character: a custom validator edits the text and caret itself.</summary>
        public void Type(char ch)
        {
            if (inputValidator == null)
            {
                text = text.Insert(caretPosition++, ch.ToString());
                return;
            }
            string edited = text;
            int pos = caretPosition;
            inputValidator.Validate(ref edited, ref pos, ch);
            text = edited;
            caretPosition = pos;
        }
    }
}
