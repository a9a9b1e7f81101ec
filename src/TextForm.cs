using System;

namespace Library
{
    /// <summary>
    /// Conversions between numbers and their text forms.
    /// </summary>
    public static class TextForm
    {
        /// <summary>
        /// The value in upper-case hex, padded with zeros to the given number of digits.
        /// </summary>
        public static string SetHex(int value,int digits)
        {
            return value.ToString("X" + digits);
        }
        /// <summary>
        /// The number made by the text's leading hex digits, in either case. The first character
        /// that is not a hex digit ends it, so text without any gives 0.
        /// </summary>
        public static long GetHex(string text)
        {
            long x = 0;
            foreach(char c in text)
            {
                int d = "0123456789ABCDEF".IndexOf(char.ToUpperInvariant(c));
                if(d < 0)
                {
                    break;
                }
                x = x*16 + d;
            }
            return x;
        }
    }
}
