namespace SelneTia.JalraTo.Data.Collectables.Boxes
{
    /// <summary>
    /// Kinds of box prefab a BoxPrefabDictionary maps to paths; no code names one yet.
    /// </summary>
    public enum BoxPrefabType
    {
    }
}
