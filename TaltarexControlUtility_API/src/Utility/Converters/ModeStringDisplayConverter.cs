/*
 * Turns a sample mode string into display text by removing the first comma-separated section that
 * mentions skin, in any letter case, along with the comma that follows it.
 */
using System.Linq;

namespace TaltarexControlUtility_API.Utility.Converters
{
    internal class ModeStringDisplayConverter
    {
        public string GetDisplayString(string modeString)
        {
            return RemoveSkinCheck(modeString);
        }

        /// <summary>
        /// For "a, skin x, b", the section " skin x" is followed by a comma, so " skin x," is
        /// removed, giving "a, b".
        /// </summary>
        private string RemoveSkinCheck(string modeString)
        {
            var skinSection = modeString.Split(',').ToList().FirstOrDefault(section => section.ToLower().Contains("skin"));
            if (skinSection != null)
            {
                var index = modeString.IndexOf(skinSection) + skinSection.Length;
                if (index < modeString.Length && modeString[index] == ',')
                {
                    skinSection += ",";
                }
                return modeString.Replace(skinSection, "");
            }
            return modeString;
        }
    }
}
