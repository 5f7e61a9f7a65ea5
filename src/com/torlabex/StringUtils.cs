/*
 * String helpers for concatenation, repetition, splitting and integer checks, along with URL
 * cache-busting and duration formatting. TimeFormat breaks a count of seconds into days, hours,
 * minutes and seconds and substitutes them into a pattern such as "dd:hh:mm:ss". Format09 supplies
 * the two-digit form that pattern uses. A "?" at the start of the pattern suppresses leading zero
 * units.
 */
using System;

namespace com.torlabex
{
    public static class StringUtils
    {
        #region Public methods

        public static string Prepend(this string p_str, string p_prependStr)
        {
            // Null on either side counts as empty, e.g. "b".Prepend("a") gives "ab" and
            // null.Prepend("a") gives "a".
            return (p_prependStr ?? string.Empty) + (p_str ?? string.Empty);
        }

        public static string AppendTimeStamp(this string p_str)
        {
            // p_str must not be null, because IndexOf is called on it. A "?" is added when none is
            // present, else an "&", and the UtcNow ticks make each call's result differ.
            return p_str + ((p_str.IndexOf('?') == -1) ? "?" : "&") + ".rad=" + DateTime.UtcNow.Ticks;
        }

        public static string Duplicate(this string p_str, int p_nTimes)
        {
            string nStr = string.Empty;

            // A zero or negative count returns an empty string; a null p_str adds nothing to each
            // concatenation.
            for (int i = 0; i < p_nTimes; i++)
            {
                nStr += p_str;
            }

            return nStr;
        }

        public static bool IsInt(this string src)
        {
            int value;
            // TryParse returns false for null or for text outside the int range.
            return int.TryParse(src, out value);
        }

        public static string[] Split(this string p_source, bool p_removeEmpty, params string[] p_spliters)
        {
            // The p_removeEmpty flag chooses RemoveEmptyEntries; e.g. "a,,b" split on "," gives
            // {"a","b"} with it and {"a","","b"} without it.
            return p_source.Split(p_spliters, p_removeEmpty ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None);
        }

        public static string TimeFormat(this int seconds, string style)
        {
            string s = style;

            // Worked example: 90061 seconds gives s1 = 1, m1 = 1501 % 60 = 1, h1 = 25 % 24 = 1 and
            // d1 = 86400 / 86400 = 1, so "dd:hh:mm:ss" becomes "01:01:01:01". Hours wrap at 24,
            // but days are unbounded.
            int s1 = seconds % 60;
            int m1 = ((seconds - s1) / 60) % 60;
            int h1 = ((seconds - s1 - (m1 * 60)) / 3600) % 24;
            int d1 = (seconds - s1 - (m1 * 60) - (h1 * 3600)) / (24 * 3600);

            // A style starting with "?" skips each leading unit that is zero. The flag is cleared
            // once any unit is written.
            bool zeroPresent = s.IndexOf("?") == 0;

            if (zeroPresent && (d1 == 0))
            {
            }
            else if (s.IndexOf("d") != -1)
            {
                // The double letter is replaced first so that "dd" becomes a two-digit value and
                // not two single digits.
                zeroPresent = false; s = s.Replace("dd", d1.Format09()).Replace("d", "" + d1);
            }

            if (zeroPresent && (h1 == 0))
            {
            }
            else if (s.IndexOf("h") != -1)
            {
                zeroPresent = false; s = s.Replace("hh", h1.Format09()).Replace("h", "" + h1);
            }

            if (zeroPresent && (m1 == 0))
            {
            }
            else if (s.IndexOf("m") != -1)
            {
                zeroPresent = false; s = s.Replace("mm", m1.Format09()).Replace("m", "" + m1);
            }

            if (zeroPresent && (s1 == 0))
            {
            }
            else if (s.IndexOf("s") != -1)
            {
                s = s.Replace("ss", s1.Format09()).Replace("s", "" + s1);
            }

            return s;
        }

        public static string Format09(this int v)
        {
            // Pads values below 10 to two digits, e.g. 5 gives "05" and 12 gives "12".
            return (v < 10 ? "0" : string.Empty) + v;
        }
        #endregion
    }
}
