// Stand-in for UnityEngine.ColorUtility (Unity engine): colours written as HTML hex strings.
namespace UnityEngine
{
    public class ColorUtility
    {
        public static string ToHtmlStringRGB(Color color)
        {
            Color32 c = color;
            return string.Format("{0:X2}{1:X2}{2:X2}", c.r, c.g, c.b);
        }
    }
}
