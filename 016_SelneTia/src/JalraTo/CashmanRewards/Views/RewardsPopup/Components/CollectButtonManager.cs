/*
 * Runs the collect button. Init finds the Button on this object and the collect and countdown
 * texts among its children, requires the OnClick and ReadyToCollectFunc delegates, and then
 * refreshes every second. Each refresh shows the bonus countdown and lets ReadyToCollectFunc
 * choose between showing the button with the collect notice or the countdown notice. Nothing is
 * refreshed until UpdateBonus supplies bonus data.
 */
using System;
using SelneTia.Cashman.CashmanRewards.Models;
using SelneTia.JalraTo.Mvp.Models.Rewards;
using SelneTia.Framework.Audio;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Utilities.HierarchyTraversal;
using SelneTia.CyleBex.DataContracts;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.CashmanRewards.Views.RewardsPopup.Components
{
	public class CollectButtonManager: BasicViewBehaviour
	{
		public Action OnClick;

		public Func<bool> ReadyToCollectFunc;

		private GameObject _collectAvailableNotice;
		private GameObject _countdownNotice;
		private Button _collectButton;
		private Text _countdownText;
		private IRewardBonus _bonusData;

		public void Init()
		{
			EstablishAssets();
			EstablishConnections();

		    _collectButton.onClick.AddListener(OnCollectClick);
		    InvokeRepeating("UpdateButton",0f,1f);
		}

		private void EstablishConnections()
		{
			if (OnClick == null) 
			{
				throw new Exception(this + " OnClick has not been set");
			}

			if (ReadyToCollectFunc == null) 
			{
				throw new Exception(this + " ReadyToCollectFunc has not been set");
			}
		}

		private void EstablishAssets()
		{
            _collectButton = GetComponent<Button>();
			if (_collectButton == null) 
			{
                throw new Exception(this + " Could not establish _collectButton");
			}

            _collectAvailableNotice = transform.Search("Text_Collect").gameObject;
			if (_collectAvailableNotice == null) 
			{
                throw new Exception(this + " Could not establish _collectAvailableNotice");
			}

            _countdownNotice = transform.Search("Text_Countdown").gameObject;
			if (_countdownNotice == null) 
			{
                throw new Exception(this + " Could not establish _countdownNotice");
			}

            _countdownText = _countdownNotice.GetComponent<Text>();
			if (_countdownNotice == null) 
			{
                throw new Exception(this + " Could not establish _countdownText");
			}


		}

		private void OnCollectClick()
		{            
			// The button is disabled before OnClick runs, so a second click cannot collect again;
			// the next refresh sets it again from ReadyToCollectFunc.
			_collectButton.interactable = false;
            PlayClip("Button Click", 0f, false,AudioGroups.Sounds);
			OnClick();
		}

		private void UpdateButton()
		{
		    // The repeating refresh starts in Init, before any bonus exists, so it waits here
		    // until UpdateBonus.
		    if (_bonusData == null)
		    {
		        return;
		    }
		    _countdownText.text = FormatTime(_bonusData.SecondsToCollect());
		    RefreshButtonState();
		}

		public void UpdateBonus(IRewardBonus bonus)
		{
			_bonusData = bonus;
			UpdateButton();
		}

		public void RefreshButtonState()
		{
			bool readyToCollect = ReadyToCollectFunc();
			_collectButton.interactable = readyToCollect;
			_collectAvailableNotice.SetActive(readyToCollect);
			_countdownNotice.SetActive(!readyToCollect);
		}

	    private static string FormatTime(int seconds)
	    {
            // Shows hours, minutes and seconds as two digits each. TimeSpan.Hours drops whole
            // days, so 3725 seconds gives 01:02:05, and 90061 seconds, one day more than 3661,
            // gives 01:01:01.
            var ts = TimeSpan.FromSeconds(seconds);
            var countdown = string.Format("{0:D2}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds);
            return countdown;
		}
	}
}
