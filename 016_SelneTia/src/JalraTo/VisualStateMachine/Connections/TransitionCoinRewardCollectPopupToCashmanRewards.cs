/*
 * Hands the coin burst from the collect popup to the rewards popup. It plays the coin explosion
 * sound, moves the burst and its target under the popup while keeping their world positions, and
 * gives both the popup's tag.
 */
using SelneTia.JalraTo.Audio;
using SelneTia.JalraTo.Core.Extensions;
using SelneTia.JalraTo.Fx;
using SelneTia.JalraTo.Mvp.Models.Audio;
using SelneTia.JalraTo.Mvp.Views.Rewards;
using UnityEngine;
using AudioGroups = SelneTia.Framework.Audio.AudioGroups;

namespace SelneTia.JalraTo.VisualStateMachine.Connections
{
  public class TransitionCoinRewardCollectPopupToCashmanRewards : StateConnectionBehaviour
  {
    public override void ExecuteLogic()
    {
      AddView();
      
      Locator.Get<CashmanAudioModel>().PlayClip("audio/Coin Explosion", 0, false, AudioGroups.Sounds, 1.0f, 0, -1);

      CashmanRewardsPopupView rewardsPopup = _toContainer.GetComponentInChildren<CashmanRewardsPopupView>();
      CoinBurst coinBurst = _fromContainer.GetComponentInChildren<CoinBurst>();
      coinBurst.transform.SetParent(rewardsPopup.transform, true);
      coinBurst.Target.SetParent(rewardsPopup.transform, true);

      coinBurst.gameObject.SetTagRecursively(rewardsPopup.gameObject.tag);
      coinBurst.Target.gameObject.SetTagRecursively(rewardsPopup.gameObject.tag);

      // Complete runs right away without waiting for the burst. The burst and its target are
      // destroyed when the burst's animation reports completion.
      coinBurst.AnimationCompletedAction += () =>
      {
        Object.Destroy(coinBurst.Target.gameObject);
        Object.Destroy(coinBurst.gameObject);
      };

      Complete();
    }
  }
}
