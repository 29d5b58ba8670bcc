/*
 * Wraps a badge: IsEnabled reads and toggles the container object's own active flag, and SetText
 * writes the label through TextMesh Pro.
 */
namespace SelneTia.JalraTo.Mvp.Views.Collectables
{
    using TMPro;
    using UnityEngine;

    public class BadgeWithTextItemView : MonoBehaviour
    {
        [SerializeField] private GameObject _badgeContainer;
        [SerializeField] private TMP_Text _badgeText;

        public bool IsEnabled
        {
            get { return _badgeContainer.activeSelf; }
            set { _badgeContainer.SetActive(value); }
        }

        public void SetText(string text)
        {
            _badgeText.SetText(text);
        }
    }
}
