/*
 * Fixed editor answers: a constant data-path label and a process count of one.
 */
namespace SelneTia.CyleBex.Infrastructure.OS
{
    class ApplicationInfoUtilsUnityEditor : IApplicationInfoUtils
    {
        public string AppDataPath
        {
            get { return "unity-editor"; }
        }

        public int ProcessCountWithSameUID
        {
            get { return 1; }
        }
    }
}
