// Stand-in for UnityEngine.QualitySettings (Unity engine): the chosen quality level, kept as a value.
namespace UnityEngine
{
    public sealed class QualitySettings
    {
        private static int _level;

        public static void SetQualityLevel(int index)
        {
            _level = index;
        }
    }
}
