using UnityEngine;

namespace SelneTia.JalraTo.Core.Data
{
    /// <summary>
    /// Stores its serialised fields as JSON in PlayerPrefs under DefaultStoreKey.
    /// </summary>
    [System.Serializable]
    public abstract class PlayerPrefsSerializableData : IPlayerPrefsSerializableData
    {
        protected abstract string DefaultStoreKey { get; }

        public void Save()
        {
            PlayerPrefs.SetString(DefaultStoreKey, JsonUtility.ToJson(this));
            PlayerPrefs.Save();
        }

        /// <summary>
        /// With nothing stored, the fields keep their values.
        /// </summary>
        public void Load()
        {
            if (PlayerPrefs.HasKey(DefaultStoreKey))
            {
                JsonUtility.FromJsonOverwrite(PlayerPrefs.GetString(DefaultStoreKey), this);
            }
        }

        public void Delete()
        {
            PlayerPrefs.DeleteKey(DefaultStoreKey);
            PlayerPrefs.Save();
        }
    }
}
