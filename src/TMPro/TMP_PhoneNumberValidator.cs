/*
 * An input validator that builds a phone number shaped like (ddd) ddd-dddd as digits are typed.
 * Non-digits are rejected. For a digit, the current text length picks the one case that appends
 * it, adding any bracket, space or hyphen due at that position. The caret is then set just past
 * the new text.
 */
using TMPro;
using UnityEngine;

namespace TMPro
{
    [System.Serializable]
    public class TMP_PhoneNumberValidator : TMP_InputValidator
    {
        // Custom text input validation function
        public override char Validate(ref string text, ref int pos, char ch)
        {
            Debug.Log("Trying to validate...");
            // Non-digits return char 0 and leave text and pos untouched.
            if ( ch < '0' || ch > '9')
            {
                return (char)0;
            }

            // n runs from 0 to the current length, so every case up to that length writes pos.
            // Only the case where n equals the length changes the text, and the last pos written
            // wins.
            for (int i = text.Length, n = 0; n < i + 1; n++)
            {
                switch( n )
                {
                // For empty text, the first digit gets an opening bracket, giving (5 with the
                // caret at 2.
                case 0:
                {
                    if (n == i)
                    {
                        text = "(" + ch;
                    }

                    pos = 2;
                    break;
                }

                case 1:
                {
                    if (n == i)
                    {
                        text = text + ch;
                    }

                    pos = 2;
                    break;
                }

                case 2:
                {
                    if (n == i)
                    {
                        text = text + ch;
                    }

                    pos = 3;
                    break;
                }

                // At length 3, e.g. (55, the third digit closes the area group: (555) plus a
                // space, length 6, caret 6.
                case 3:
                {
                    if (n == i)
                    {
                        text = text + ch + ") ";
                    }

                    pos = 6;
                    break;
                }

                // Length 4 means the closing bracket and space are missing, so both go in before
                // the digit.
                case 4:
                {
                    if (n == i)
                    {
                        text = text + ") " + ch;
                    }

                    pos = 7;

                    break;
                }

                case 5:
                {
                    if (n == i)
                    {
                        text = text + " " + ch;
                    }

                    pos = 7;
                    break;
                }

                case 6:
                {
                    if (n == i)
                    {
                        text = text + ch;
                    }

                    pos = 7;
                    break;
                }

                case 7:
                {
                    if (n == i)
                    {
                        text = text + ch;
                    }

                    pos = 8;
                    break;
                }

                // The third middle digit adds the hyphen, e.g. (555) 555-, length 10.
                case 8:
                {
                    if (n == i)
                    {
                        text = text + ch + "-";
                    }

                    pos = 10;
                    break;
                }

                // Length 9 means the hyphen is missing, so it goes in before the digit.
                case 9:
                {
                    if (n == i)
                    {
                        text = text + "-" + ch;
                    }

                    pos = 11;
                    break;
                }

                case 10:
                {
                    if (n == i)
                    {
                        text = text + ch;
                    }

                    pos = 11;
                    break;
                }

                case 11:
                {
                    if (n == i)
                    {
                        text = text + ch;
                    }

                    pos = 12;
                    break;
                }

                case 12:
                {
                    if (n == i)
                    {
                        text = text + ch;
                    }

                    pos = 13;
                    break;
                }

                case 13:
                {
                    if (n == i)
                    {
                        text = text + ch;
                    }

                    // Length 13 takes the last digit for 14 characters; at 14 or more nothing is
                    // appended and pos stays 14.
                    pos = 14;
                    break;
                }
                }
            }

            return ch;
        }
    }
}
