/*
 * Fills one notification prefab from a Notification. SetData stores the notification, hooks the
 * GameObject's Button to close it, sets the sprite, and writes rich-text header and body from the
 * notification's Details. Closing destroys the GameObject. Unity then calls OnDestroy, which calls
 * Destroy on the stored notification.
 */
using SelneTia.JalraTo.Mvp.Views.Notifications.Factory;
using SelneTia.CyleBex.Core.Logging;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Mvp.Views.Jackpots
{
	public class NotificationView : MonoBehaviour, INotificationView
	{
		public Image Image;
		public Text HeaderText;
		public Text BodyText;
		public Text FooterText;
		
		private Notification _notification;
		
		/// <summary>
		/// Point size for the smaller run inside both the header and body rich text.
		/// </summary>
		public int SmallFontSize = 35;
		public Color CoinColor = new Color(0.984f, 0.733f, 0f, 1f);
		public Color RegularNotificationColor = new Color(1.0f, 0.314f, 1.0f, 1f);
		public Color HighLimitNotificationColor = new Color(1.0f, 0.667f, 0.667f, 1f);

		public void SetData(Notification notification)
		{
			_notification = notification;
			
			EstablishButton();
			EstablishImage();

			if (HeaderText != null)
			{
				HeaderText.text = GetHeaderText(notification);
			}

			if (BodyText != null)
			{
				BodyText.text = GetBodyText(notification);
			}
		}

		private string GetHeaderText(Notification notification)
		{
			string playerName = notification.Details.PlayerName;
			string jackpotMessage = notification.Details.JackpotMessage;
			// Unity rich text: with SmallFontSize 35, the player name keeps the Text's own size
			// and the jackpot message is wrapped in <size=35>.
			return $"{playerName} <size={SmallFontSize}>{jackpotMessage}</size>";
		} 
		
		private string GetBodyText(Notification notification)
		{
			// "n0" groups thousands with no decimals, so 1234567 becomes 1,234,567 under an
			// English culture.
			string value = notification.Details.Value.ToString("n0");
			string preposition = notification.Details.Preposition;
			string gameName = notification.Details.GameName;
			// ToHtmlStringRGB returns six hex digits with no '#' and no alpha, so the format
			// string adds the '#'.
			string fontColor = ColorUtility.ToHtmlStringRGB(CoinColor);
			string notificationFontColor = GetNotificationColor(notification);
			return $"<color=#{fontColor}>{value}</color><size={SmallFontSize}> {preposition} </size><b><color=#{notificationFontColor}>{gameName}</color></b>";
		}

		private string GetNotificationColor(Notification notification)
		{
			return notification.Details.IsHighRoller ? 
				ColorUtility.ToHtmlStringRGB(HighLimitNotificationColor) : 
				ColorUtility.ToHtmlStringRGB(RegularNotificationColor);
		}
		
		private void EstablishImage()
		{
			// Unless both a sprite and an Image target exist, the current sprite stays as it is
			// and only a debug message is logged.
			if (_notification.Image != null && Image != null)
			{
				Image.sprite = _notification.Image;
			}
			else
			{
				Log.Debug(this, "A notifications image could not be established. Will be used the default one");
			}
		}
		
		private void EstablishButton()
		{
			Button button = GetComponent<Button>();

			if (button)
			{
				button.onClick.AddListener(OnCloseClick);
			}
			else
			{
				Log.Debug(this, "A notifications close button could not be established.");
			}
		}
		
		public void OnDestroy()
		{
			// Null when the object is destroyed before SetData ran.
			if (_notification != null)
			{
				_notification.Destroy();
			}
		}
		
		private void OnCloseClick()
		{
			// Destroying the GameObject triggers OnDestroy, which releases the stored
			// notification.
			Destroy(gameObject);
		}
	}
}
