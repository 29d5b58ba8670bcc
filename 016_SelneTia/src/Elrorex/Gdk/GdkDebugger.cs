/*
 * Debug panel that forwards button presses to the IGdkComponent on the same GameObject: spins, bet
 * steps, autospin toggling and feature triggers. It also shows, hides or moves its controls
 * between two anchors, and finds the component lazily on first use.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Elrorex.Gdk
{
    public class GdkDebugger : MonoBehaviour
    {
        private IGdkComponent _gdk;
        public GameObject TopAnchor;
        public GameObject BottomAnchor;
        public GameObject AdvancedView;
        public GameObject SimpleView;
        public GameObject Controls;
        public Text TriggerFeatureInput;
        private bool _isAtTop = true;

        /// <summary>
        /// Looked up on first access rather than in Awake; while no component is found, the lookup
        /// repeats on every access.
        /// </summary>
        private IGdkComponent Gdk
        {
            get
            {
                if (_gdk == null)
                {
                    _gdk = GetComponent<IGdkComponent>();
                }
                return _gdk;
            }
        }

        public void Hide()
        {
            Controls.SetActive(false);
        }

        public void Show()
        {
            Controls.SetActive(true);
        }


        /// <summary>
        /// The flag flips before reparenting and starts true, so the first call moves the controls
        /// to BottomAnchor; passing false to SetParent keeps their local layout relative to the new
        /// anchor.
        /// </summary>
        public void Move()
        {
            _isAtTop = !_isAtTop;
            if (_isAtTop)
            {
                Controls.transform.SetParent(TopAnchor.transform,false);
            }
            else
            {
                Controls.transform.SetParent(BottomAnchor.transform,false);
            }
        }

        public void HideAdvanced()
        {
            AdvancedView.SetActive(false);
        }

        public void ShowAdvanced()
        {
            AdvancedView.SetActive(true);
        }

        public void TriggerFeature()
        {
            int feature = 0;
            // A failed parse sets feature to 0, so non-numeric input still triggers feature 0.
            int.TryParse(TriggerFeatureInput.text, out feature);
            Debug.Log(this + "Triggering Feature: " + feature);
            Gdk.Trigger(feature);
        }

        public void Spin()
        {
            Gdk.Spin();
        }

        public void ToggleAutospins()
        {
            Gdk.IsAutospinning = !Gdk.IsAutospinning;
        }

        public void IncrementBet()
        {
            Gdk.IncrementBet();
        }

        public void DecrementBet()
        {
            Gdk.DecrementBet();
        }

        public void MaxBet()
        {
            Gdk.MaxBet();
        }
    }
}
