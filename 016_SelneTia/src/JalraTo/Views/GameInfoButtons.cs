/*
 * Serializable inspector data grouping prefab references for game info buttons. The default,
 * scalable and mystery gift sets each offer a Normal and a Jackpot prefab. The jackpot link
 * families each get their own class with one GameObject slot per tier name. None of these types
 * contains any logic, and slots left unassigned in the inspector stay null.
 */
using System;
using UnityEngine;

namespace SelneTia.JalraTo.Views
{
    [Serializable]
    public class GameInfoButtons
    {
        public ButtonStatePrefabSet DefaultSet;

        /// <summary>
        /// This nested type is shared by three fields: DefaultSet, ScalableSet and MysteryGiftSet.
        /// </summary>
        [Serializable]
        public class ButtonStatePrefabSet
        {
            public GameObject Normal;
            public GameObject Jackpot;
        }

        public ButtonStatePrefabSet ScalableSet;
        public ButtonStatePrefabSet MysteryGiftSet;
        /// <summary>
        /// Unlike the other jackpot sets, this type is declared at namespace level rather than
        /// nested inside GameInfoButtons.
        /// </summary>
        public GameInfoJackpotLightningLinkButtons LightningLinkJackpotButtons;
        public GameInfoJackpotMapProgressionLinkButtons MapProgressionJackpotButtons;
        public GameInfoJackpotFastCashLinkButtons FastCashLinkButtons;
        public GameInfoJackpotCashmanFeverLinkButtons CashmanFeverLinkButtons;

        [Serializable]
        public class GameInfoJackpotMapProgressionLinkButtons
        {
            public GameObject Normal;
            public GameObject Good;
            public GameObject Better;
            public GameObject Best;
        }
        
        [Serializable]
        public class GameInfoJackpotFastCashLinkButtons
        {
            public GameObject Big;
            public GameObject Super;
            public GameObject Grand;
            public GameObject Minor;
            public GameObject Mini;
        }
        
        [Serializable]
        public class GameInfoJackpotCashmanFeverLinkButtons
        {
            public GameObject Super;
            public GameObject Jumbo;
            public GameObject Mega;
            public GameObject Mighty;
        }
    }
    
    [Serializable]
    public class GameInfoJackpotLightningLinkButtons
    {
        public GameObject Grand;
        public GameObject Major;
        public GameObject Minor;
        public GameObject Mini;
    }
}
