/*
 * Picks the JackpotWin subclass for a win type string; the result still needs Read to fill it, and
 * a type outside the five listed, or null, returns null, so callers must check.
 */
using SelneTia.CyleBex.DataContracts.Impl;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal static class JackpotWinFactory
    {
        public static JackpotWin Create(string type)
        {
            switch (type)
            {
                case "single":
                    return new JackpotSingleWin();
                case "multi":
                    return new JackpotMultiTierWin();
                case "sap":
                    return new JackpotSapWin();
                case "wap":
                    return new JackpotWapWin();
                case "fixed":
                    return new JackpotFixedWin();
            }
            return null;
        }
    }
}
