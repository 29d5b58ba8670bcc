/*
 * Maps the three ItemState values to and from their wire strings "Uncollected", "Collected" and
 * "Shown", and the response models call it wherever item states cross JSON. Both single-value
 * methods throw for anything outside those three, so the mapping is closed in both directions.
 */
using System;
using System.Collections.Generic;

namespace SelneTia.CyleBex.Collectables.Model
{
    public static class ItemStateConverter
    {
        public static ItemState FromString(string val)
        {
            // Matching is exact and case-sensitive; "collected" or null matches no case and falls
            // through to the exception.
            switch (val)
            {
                case "Uncollected":
                    {
                        return ItemState.UNCOLLECTED;
                    }
                case "Collected":
                    {
                        return ItemState.COLLECTED;
                    }
                case "Shown":
                    {
                        return ItemState.SHOWN;
                    }
            }
            // Throws plain System.Exception, so callers cannot catch a narrower type for this
            // case.
            throw new Exception("Unsupported string " + val);
        }

        public static string ToString(ItemState val)
        {
            switch (val)
            {
                case ItemState.UNCOLLECTED:
                    {
                        return "Uncollected";
                    }
                case ItemState.COLLECTED:
                    {
                        return "Collected";
                    }
                case ItemState.SHOWN:
                    {
                        return "Shown";
                    }
            }
            throw new Exception("Unsupported enum value " + val);
        }

        /// <summary>
        /// Converts element by element; a null sequence returns an empty list instead of throwing,
        /// while an unknown value inside still throws from the single-value overload.
        /// </summary>
        public static IEnumerable<string> ToString(IEnumerable<ItemState> val)
        {
            List<string> res = new List<string>();
            if (val == null)
            {
                return res;
            }
            foreach (ItemState state in val)
            {
                res.Add(ToString(state));
            }
            return res;
        }
    }
}
