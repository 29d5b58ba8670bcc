/*
 * Reads a jackpot win like its base class, then sets its type to Fixed afterwards so Fixed
 * replaces any type the base parsing set.
 */
using CodeTitans.JSon;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.DataContracts.Impl;

// ReSharper disable once CheckNamespace
internal class JackpotFixedWin : InGameProgressiveJackpotWin
{
    public override void Read(IJSonObject input)
    {
        base.Read(input);
        Type = JackpotWinType.Fixed;
    }
}
