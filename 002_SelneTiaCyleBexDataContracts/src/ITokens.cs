/*
 * Tokens of one type: a count, a DateTime expiry, and a benefit expiry held as a long.
 */
using System;

namespace SelneTia.CyleBex.DataContracts
{
    public interface ITokens
    {
        TokenType Type { get; }
        int Amount { get; }
        DateTime TokenExpiration { get; }
        long BenefitExpiration { get; }
    }
}
