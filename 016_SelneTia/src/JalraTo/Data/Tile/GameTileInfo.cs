/*
 * Serializable set of prefab references for the borders and overlays a game tile can show, plus
 * two vertical offsets for the early-access element. It holds data only: each field is assigned in
 * the inspector and read by other code.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace SelneTia.JalraTo.Data.Tile
{
    [Serializable]
    public class GameTileInfo
    {
        #region Public

        public GameObject NormalBorderPrefab;

        public GameObject LobbyJackPotBorderPrefab;

        public GameObject HirollerJackPotBorderPrefab;

        public GameObject LightningLinkBorderPrefab;

        public GameObject MightyCashBorderPrefab;
        
        public GameObject MapProgressionPrefab;
        
        public GameObject FastCashPrefab;

        public GameObject CashmanCrazePrefab;
        
        public GameObject CashmanFeverBorderPrefab;
        
        public GameObject ComingSoonBorder;

        public GameObject EarlyAccessPrefab;

        public GameObject ComingSoonPrefab;
        /// <summary>
        /// FormerlySerializedAs loads values saved under the name MysteryGiftPrefab into this
        /// field, so renaming it again needs the attribute kept.
        /// </summary>
        [FormerlySerializedAs("MysteryGiftPrefab")]
        public GameObject MysteryGiftBorderPrefab;

        public GameObject MightyCashDoubleUpBorderPrefab;

        public GameObject JackpotWishesBorderPrefab;

        public GameObject LibertyLinkBorderPrefab;

        /// <summary>
        /// Both offsets default to 10 for new instances, and serialized assets keep their own saved
        /// values.
        /// </summary>
        public float EarlyAccessYOffset = 10f;

        public float EarlyAccessNoJackpotYOffset = 10f;

        #endregion
    }
}
