/*
 * Fixed iOS answers: a constant data-path label and a process count of one.
 */
namespace SelneTia.CyleBex.Infrastructure.OS
{
    class ApplicationInfoUtilsIos : IApplicationInfoUtils
    {
        public string AppDataPath
        {
            get { return "ios"; }
        }

        public int ProcessCountWithSameUID
        {
            get { return 1; }
        }
    }
}
