/*
 * Extends the level-up model with animation events, a playing flag, the current cumulative reward
 * and a Snapper. It also adds calls to start, snap or mark finished the level-up animation and to
 * exit the game.
 */
using System;
using JalraTo.Core.Animations.Snappable;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.LevelUp;

namespace JalraTo.Mvp.Models.LevelUp
{
  public interface ICashmanLevelUpModel : ILevelUpModel, IModel
  {
    event Action<CumulativeLevelUpReward> LevelUpAnimationStarted;
    event Action LevelUpdateForced;
    event Action OnLevelUp;

    CumulativeLevelUpReward CurrentLevelUpReward { get; }
    bool LevelUpAnimationPlaying { get; }
    Snapper LevelUpAnimationsSnapper { get; }

    void ExitGame();
    void MarkLevelUpAnimationFinished();
    void SnapLevelUpAnimations();
    void StartLevelUpAnimation();
  }
}
