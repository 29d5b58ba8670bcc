/*
 * Component exposing a feature's icon and TMP info text for inspector wiring.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Views
{
	public class GameLoaderFeatureView : MonoBehaviour
	{
		public TMP_Text Info;
		public Image Icon;
	}
}
