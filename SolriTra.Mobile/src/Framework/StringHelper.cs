/*
 * Removes tag-like text from a string by copying only the characters that sit outside angle
 * brackets.
 */
namespace SolriTra.Mobile.Framework
{
    public static class StringHelper
    {
        public static string StripHTMLTags(this string source)
        {
            // The output can never be longer than the input, so a buffer the size of the source is
            // enough; arrayIndex trims it at the end. A null source throws at source.Length.
            char[] array = new char[source.Length];
            int arrayIndex = 0;
            bool inside = false;

            for (int i = 0; i < source.Length; i++)
            {
                char let = source[i];
                if (let == '<')
                {
                    inside = true;
                    continue;
                }
                // A '>' ends a tag even with no opening '<', so "a>b" becomes "ab", while an
                // unclosed '<' drops the rest of the string.
                if (let == '>')
                {
                    inside = false;
                    continue;
                }
                if (!inside)
                {
                    array[arrayIndex] = let;
                    arrayIndex++;
                }
            }
            return new string(array, 0, arrayIndex);
        }
    }
}
