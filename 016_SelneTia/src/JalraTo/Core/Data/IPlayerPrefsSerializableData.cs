namespace SelneTia.JalraTo.Core.Data
{
    /// <summary>
    /// Data that keeps itself in PlayerPrefs under one key.
    /// </summary>
    public interface IPlayerPrefsSerializableData
    {
        void Save();
        void Load();
        void Delete();
    }
}
