/*
 * Null-tolerant string helpers written as extension methods, plus a regex replace that lets a
 * callback substitute an arbitrary index range for each match. Replace walks the matches right to
 * left and builds the result at the front of a StringBuilder, so the indices of earlier matches
 * stay valid. Replacement objects carry the span to overwrite and the new text.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace SolroRix.Class
{ 
    public static class StringExtensions
    {    
        public static bool IsNullOrEmpty(this string s)
        {
            return string.IsNullOrEmpty(s);
        }
 
        /// <summary>
        /// Trim catches strings made only of whitespace, and a null short-circuits before Trim is
        /// called.
        /// </summary>
        public static bool IsNullOrEmptyOrWhitespace(this string s)
        {
            return String.IsNullOrEmpty(s) || s.Trim() == "";
        }
 
        public static bool HasValue(this string s)
        {
            return !s.IsNullOrEmpty();
        }
 
        public static string TrimSafe(this string s)
        {
            return s == null ? s : s.Trim();
        }
 
        /// <summary>
        /// Empty or blank format strings are returned unchanged instead of being passed to
        /// string.Format.
        /// </summary>
        public static string FormatWith(this string s, params object[] p)
        {
            return s.IsNullOrEmptyOrWhitespace() ? s : string.Format(s, p);
        }
 
        public static string EmptyIfNull(this string s)
        {
            return s == null ? String.Empty : s;
        }
 
        /// <summary>
        /// Only the exact empty string becomes null; whitespace-only strings are kept.
        /// </summary>
        public static string NullIfEmpty(this string s)
        {
            return s == String.Empty ? null : s;
        }
 
        public static bool EqualsToIgnoringCase(this string s, string s2)
        {
            // Two nulls compare equal, and a null s against a non-null s2 gives false.
            return s == null ? s2 == null : String.Equals(s, s2, StringComparison.InvariantCultureIgnoreCase);
        }
 
        public static bool StartsWithIgnoringCase(this string s, string s2)
        {
            // A null s gives false, while a null s2 with a non-null s throws from StartsWith.
            return s == null ? false : s.StartsWith(s2, StringComparison.InvariantCultureIgnoreCase);
        }
 
        public static byte[] FromBase64String(this string s)
        {
            return Convert.FromBase64String(s);
        }

        /// <summary>
        /// Inclusive character span from StartIndex to EndIndex, to be overwritten with Value. The
        /// constructor rejects a negative start or an end before the start, so a span always covers
        /// at least one character.
        /// </summary>
        public class Replacement
        {
            public int StartIndex { get; private set; }
            public int EndIndex { get; private set; }
            public string Value { get; private set; }
 
            public Replacement(int startIndex, int endIndex, string value)
            {
                if (startIndex < 0)
                    throw new ArgumentException("Invalid start index", "startIndex");
 
                if (endIndex < startIndex)
                    throw new ArgumentException("Invalid index range");
 
                this.StartIndex = startIndex;
                this.EndIndex = endIndex;
                this.Value = value;
            }
 
            /// <summary>
            /// Example: a capture at index 4 with length 3 maps to span 4..6.
            /// </summary>
            public Replacement(Capture captureToReplace, string value)
                : this(captureToReplace.Index, captureToReplace.Index + captureToReplace.Length - 1, value) { }
        }
 
        /// <summary>
        /// The callback may return null to keep a match unchanged, and a null or empty s is
        /// returned as is. Example: "ab12cd" with \d+ and a callback replacing 2..3 by "X" first
        /// copies the tail "cd", then inserts "X" and sets currentEndIndex to 2, and the prefix
        /// "ab" gives "abXcd".
        /// </summary>
        public static string Replace(this string s, Regex re, Func<Match, Replacement> replacementCallback)
        {
            if (s.HasValue())
            {
                MatchCollection matches = re.Matches(s);
                if (matches.Count > 0)
                {
                    //going from right to left so as not to mess up the
                    //indices for the rest of the string
                    //as we replace stuff
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    int currentEndIndex = s.Length;
                    for (int i = matches.Count - 1; i >= 0; i--)
                    {
                        Match match = matches[i];
                        Replacement replacement = replacementCallback(match);
                        int replEndIndex = (replacement == null) ? match.Index + match.Length - 1 : replacement.EndIndex;
                        // Copies the untouched text between this span and the span to its right,
                        // if there is any.
                        if (replEndIndex < currentEndIndex - 1)
                        {
                            sb.Insert(0, s.Substring(replEndIndex + 1, currentEndIndex - replEndIndex - 1));
                        }
                        if (replacement != null)
                        {
                            sb.Insert(0, replacement.Value);
                            currentEndIndex = replacement.StartIndex;
                        }
                        else
                        {
                            sb.Insert(0, match.Value);
                            currentEndIndex = match.Index;
                        }
                    }
                    // Adds whatever text comes before the leftmost span.
                    if (currentEndIndex > 0)
                    {
                        sb.Insert(0, s.Substring(0, currentEndIndex));
                    }
                    return sb.ToString();
                }
            }
            return s;
        }
    }
}
