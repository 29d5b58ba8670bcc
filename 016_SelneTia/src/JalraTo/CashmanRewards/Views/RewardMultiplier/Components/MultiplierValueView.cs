/*
 * A single multiplier mark that shows its label and spacer and passes achieved or current status
 * to its Animator.
 */
using TMPro;
using UnityEngine;

namespace SelneTia.JalraTo.CashmanRewards.Views.RewardMultiplier.Components
{
    [RequireComponent(typeof(Animator))]
    public class MultiplierValueView : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _labelText;
        [SerializeField]
        private GameObject _spacer;

        private Animator _animator;

        /// <summary>
        /// Looks up the Animator on first use and reuses it after that. RequireComponent guarantees
        /// the component exists.
        /// </summary>
        internal Animator Animator
        {
            get
            {
                if (_animator == null)
                {
                    _animator = GetComponent<Animator>();
                }

                return _animator;
            }
        }

        public string Label {
            set {
                _labelText.SetText(value);
            }
        }

        public bool DisplaySpacer {
            set {
                _spacer.gameObject.SetActive(value);
            }
        }

        public void SetStatus(bool achieved, bool current)
        {
            // The trigger and both bool names must match the parameters in the mark's animator
            // controller.
            Animator.SetTrigger("StatusTrigger");
            Animator.SetBool("achieved", achieved);
            Animator.SetBool("current", current);
        }
    }
}
