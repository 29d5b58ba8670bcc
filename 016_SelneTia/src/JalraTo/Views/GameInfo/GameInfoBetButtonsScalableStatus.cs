/*
 * Serializable inspector data: one graphics entry for each scalable bet button state (locked,
 * regular and high roller), each pairing a badge sprite with a font material that
 * GameInfoBetButtonScalableView applies.
 */
using System;
using UnityEngine;

namespace SelneTia.JalraTo.Views.GameInfo
{
    [Serializable]
    public class GameInfoBetButtonsScalableStatus
    {
        [SerializeField] public GameInfoBetButtonsScalableGraphics Locked = default;
        [SerializeField] public GameInfoBetButtonsScalableGraphics Regular = default;
        [SerializeField] public GameInfoBetButtonsScalableGraphics HighRoller = default;
    }
    
    [Serializable]
    public class GameInfoBetButtonsScalableGraphics
    {
        [SerializeField] public Sprite ScalableSprite = default;
        [SerializeField] public Material ScalableFontMaterial = default;
    }
}
