/*
 * An input validator that accepts only the characters 0 to 9 and rejects everything else.
 */
using UnityEngine;
using TMPro;


namespace TMPro
{
    [System.Serializable]
    public class TMP_DigitValidator : TMP_InputValidator
    {
        // Custom text input validation function
        public override char Validate(ref string text, ref int pos, char ch)
        {
            if ( ch >= '0' && ch <= '9')
            {
                // The digit is appended at the end regardless of pos, and the caret moves by one.
                text += ch;
                pos +=1;
                return ch;
            }

            return (char)0;
        }
    }
}
