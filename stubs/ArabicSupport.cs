// Stand-in for the ArabicSupport plug-in, which no registry serves. Shaping Arabic letters would
// outgrow its one-line callers, so ArabicFixer.Fix returns the text as given.
using UnityEngine;
using UnityEngine.UI;

namespace ArabicSupport
{
    public static class ArabicFixer
    {
        public static string Fix(string str, bool showTashkeel, bool useHinduNumbers)
        {
            return str;
        }
    }

    /// <summary>
    /// While enabled, puts the fixed text into the Text on its own object every frame.
    /// </summary>
    public class SetArabicTextExample : MonoBehaviour
    {
        public string text;

        void Update()
        {
            GetComponent<Text>().text = ArabicFixer.Fix(text, false, false);
        }
    }
}
