/*
 * Holds an icon Image and a TextMeshProUGUI info text for a loader feature.
 */
using TMPro;
using UnityEngine.UI;

namespace JalraTo.Mvp.Views
{
	public class GameLoaderFeatureView
	{
		public Image Icon;
		public TextMeshProUGUI Info;
	}
}
