// Stand-in for UnityEngine.Hash128 (Unity engine): a 128-bit hash, parsed from and written as 32 hex digits.
using System;
using System.Text;

namespace UnityEngine
{
    [Serializable]
    public struct Hash128 : IEquatable<Hash128>
    {
        private ulong _high;
        private ulong _low;

        // Missing digits count as zeros; other characters as zero digits too.
        public static Hash128 Parse(string hashString)
        {
            string digits = (hashString ?? string.Empty).PadRight(32, '0');
            Hash128 hash = new Hash128();
            for (int i = 0; i < 32; i++)
            {
                int digit = Convert.ToInt32(Uri.IsHexDigit(digits[i]) ? Uri.FromHex(digits[i]) : 0);
                if (i < 16)
                {
                    hash._high = (hash._high << 4) | (uint)digit;
                }
                else
                {
                    hash._low = (hash._low << 4) | (uint)digit;
                }
            }
            return hash;
        }

        public static bool operator ==(Hash128 a, Hash128 b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(Hash128 a, Hash128 b)
        {
            return !a.Equals(b);
        }

        public bool Equals(Hash128 other)
        {
            return _high == other._high && _low == other._low;
        }

        public override bool Equals(object obj)
        {
            return obj is Hash128 && Equals((Hash128)obj);
        }

        public override int GetHashCode()
        {
            return (_high ^ _low).GetHashCode();
        }

        public override string ToString()
        {
            StringBuilder text = new StringBuilder(32);
            text.Append(_high.ToString("x16"));
            text.Append(_low.ToString("x16"));
            return text.ToString();
        }
    }
}
