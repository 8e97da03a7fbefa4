using System;

namespace Plot_and_Store.Utility
{
    /// <summary>
    /// Compares names with runs of digits by their numeric value, so "Trial_2" comes before
    /// "Trial_10".
    /// </summary>
    internal class NumericStringComparer
    {
        /// <summary>
        /// With <paramref name="descending"/> true the order is reversed, so day folders
        /// ("yyyy-MM-dd") list the newest day first.
        /// </summary>
        public int Compare(string s1, string s2, bool descending)
        {
            int result = Compare(s1, s2);
            return descending ? -result : result;
        }

        private static int Compare(string s1, string s2)
        {
            int i = 0, j = 0;
            while (i < s1.Length && j < s2.Length)
            {
                if (char.IsDigit(s1[i]) && char.IsDigit(s2[j]))
                {
                    int start1 = i, start2 = j;
                    while (i < s1.Length && char.IsDigit(s1[i])) i++;
                    while (j < s2.Length && char.IsDigit(s2[j])) j++;
                    // Leading zeros are dropped, then the longer run of digits is the larger number.
                    string number1 = s1.Substring(start1, i - start1).TrimStart('0');
                    string number2 = s2.Substring(start2, j - start2).TrimStart('0');
                    int result = number1.Length != number2.Length ? number1.Length.CompareTo(number2.Length) : string.CompareOrdinal(number1, number2);
                    if (result != 0) return result;
                }
                else
                {
                    int result = char.ToUpperInvariant(s1[i]).CompareTo(char.ToUpperInvariant(s2[j]));
                    if (result != 0) return result;
                    i++;
                    j++;
                }
            }
            return (s1.Length - i).CompareTo(s2.Length - j);
        }
    }
}
