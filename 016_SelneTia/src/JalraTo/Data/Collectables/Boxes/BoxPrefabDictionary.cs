/*
 * Closes the generic dictionary over BoxPrefabType keys and string values, so it can be
 * serialized.
 */
using SelneTia.JalraTo.Core.Data;

namespace SelneTia.JalraTo.Data.Collectables.Boxes
{
    [System.Serializable]
    public class BoxPrefabDictionary : ImmutableDictionary<BoxPrefabType, string>
    {
    }
}
