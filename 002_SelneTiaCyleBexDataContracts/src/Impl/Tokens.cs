/*
 * Reads a token grant: its type, amount, token expiry as a UTC time converted from epoch seconds,
 * and benefit expiry kept as the raw number.
 */
using System;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    public class Tokens : ITokens, IJSonReadable
    {
        private const string TokenTypeKey = "token_type";
        private const string AmountKey = "amount";
        private const string TokenExpirationKey = "token_expiration";
        private const string BenefitExpirationKey = "benefit_expiration";

        public TokenType Type { get; private set; }
        public int Amount { get; private set; }
        public DateTime TokenExpiration { get; private set; }
        public long BenefitExpiration { get; private set; }

        /// <summary>
        /// Absent keys leave Amount 0, TokenExpiration DateTime.MinValue and BenefitExpiration 0.
        /// </summary>
        public void Read(IJSonObject input)
        {
            if (input.Contains(TokenTypeKey))
            {
                Type = ConvertType(input[TokenTypeKey].StringValue);
            }
            if (input.Contains(AmountKey))
            {
                // Read as a 64-bit value and narrowed to int; outside int range the cast wraps
                // unless the build checks arithmetic.
                Amount = (int)(input[AmountKey].Int64Value);
            }
            if (input.Contains(TokenExpirationKey))
            {
                TokenExpiration = input[TokenExpirationKey].ToDateTimeFromEpoch();
            }
            if (input.Contains(BenefitExpirationKey))
            {
                BenefitExpiration = input[BenefitExpirationKey].Int64Value;
            }
        }

        /// <summary>
        /// Only "jackpot" maps to a known type; every other string, and null, gives Unknown.
        /// </summary>
        internal static TokenType ConvertType(string type)
        {
            if (type == "jackpot")
            {
                return TokenType.Jackpot;
            }
            return TokenType.Unknown;
        }
    }
}
