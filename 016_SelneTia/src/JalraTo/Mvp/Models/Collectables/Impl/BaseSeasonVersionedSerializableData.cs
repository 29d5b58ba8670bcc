/*
 * Player-prefs data that is reset and re-saved when it is built for a different season than the
 * one it stored.
 */
using SelneTia.JalraTo.Core.Data;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Collectables.Impl
{
    [System.Serializable]
    public abstract class BaseSeasonVersionedSerializableData : PlayerPrefsSerializableData, ISeasonVersionedData
    {
        [SerializeField] private int _seasonId;

        protected abstract void ResetData();

        /// <summary>
        /// With seasonId 5 and stored season 4, ResetData runs and 5 is saved. A null seasonId
        /// keeps the loaded data and does not save.
        /// </summary>
        public BaseSeasonVersionedSerializableData(int? seasonId = null)
        {
            Load();

            if (seasonId != null)
            {
                if (_seasonId != seasonId || !seasonId.HasValue)
                {
                    ResetData();
                }

                _seasonId = seasonId.Value;

                Save();
            }
        }

        public int SeasonId
        {
            get { return _seasonId; }
        }
    }
}
