/*
 * Locates pairs of double quotes in a string so callers can tell which positions lie inside quoted
 * text. Find looks for an opening quote and its closing partner with FindQuote, Contains and
 * EndsBefore test a position against that pair, and FindNext resumes the search just after the
 * closing quote. A quote preceded by a backslash, or a doubled quote, is skipped rather than taken
 * as a delimiter.
 */
namespace bbttu
{
    /// <summary>
    /// Represents the position of a quoted part of a data string.
    /// </summary>
    internal class QuotedSection
    {
        // The position of the first double quotes.
        private int start;

        // The position of the second double quotes.
        private int end;

        public static QuotedSection Find(string value, int startIndex)
        {
            int quoteStartPos = FindQuote(value, startIndex);
            if (quoteStartPos < 0)
            {
                return null;
            }

            QuotedSection helper = new QuotedSection();
            helper.start = quoteStartPos;
            helper.end = FindQuote(value, quoteStartPos + 1);
            // end is -1 when no closing quote follows, so an unpaired quote throws: for a="x the
            // opening quote is at 2, the search from 3 finds none, and scsih is raised.
            if (helper.end <= helper.start)
            {
                throw new scsih("Provided data string is not in correct format, unclosed string quotes found.");
            }

            return helper;
        }

        private static int FindQuote(string value, int startIndex)
        {
            // Searching from past the end, such as after a quote in the last position, finds
            // nothing.
            if (startIndex >= value.Length)
            {
                return -1;
            }

            int position = startIndex;
            while (true)
            {
                position = value.IndexOf('"', position);
                if (position < 0)
                {
                    return -1;
                }
                // A quote at index 0 is accepted at once, without the doubled-quote check.
                if (position == 0)
                {
                    return position;
                }

                if (position == value.Length - 1 && !IsEscaped(value, position))
                {
                    return position;
                }
                if (!IsFollowedByQuote(value, position) && !IsEscaped(value, position))
                {
                    return position;
                }
                if (IsEscaped(value, position))
                {
                    position++;
                }
                else
                {
                    if (!IsFollowedByQuote(value, position))
                    {
                        throw new scsih("This is ");
                    }
                    // A doubled quote is stepped over as one pair, so in a""b the search jumps
                    // from index 1 to 3 and neither quote is returned.
                    position += 2;
                }
                if (position >= value.Length)
                {
                    return -1;
                }
            }
        }

        private static bool IsEscaped(string value, int position)
        {
            for (int i = position - 1; i >= 0; i--)
            {
                // Only the single preceding character is checked, so the loop body runs at most
                // once.
                return value[i] == '\\';
            }
            return false;
        }

        private static bool IsFollowedByQuote(string value, int position)
        {
            for (int i = position + 1; i < value.Length; i++)
            {
                // Only the very next character is checked; a quote in the last position is never
                // followed by one.
                return value[i] == '"';
            }
            return false;
        }

        public bool Contains(int position)
        {
            // Both quote positions count as inside the section, not just the text between them.
            return this.start <= position && position <= this.end;
        }

        public bool EndsBefore(int position)
        {
            return position > this.end;
        }

        public QuotedSection FindNext(string value)
        {
            // The search restarts one past the closing quote, so sections never overlap.
            return Find(value, this.end + 1);
        }

        public QuotedSection()
        {
        }
    }
}
