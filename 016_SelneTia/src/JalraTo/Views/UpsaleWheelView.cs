/*
 * Runs the upsale wheel. On enable it gives the wheel a fixed list of value IDs and writes each
 * presenter multiplier as an "x" label onto the segments in order. Spin asks the presenter to
 * start the purchase. When the presenter reports payment complete, the wheel is told its target
 * and stopped, and the spin button is hidden. The wheel's spin-complete event is forwarded to the
 * presenter.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using SelneTia.JalraTo.Mvp.Components;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp;


namespace SelneTia.JalraTo.Views
{
    public class UpsaleWheelView : Mvp.Views.ViewBehaviour<UpsaleWheelPresenter>
    {
        public GameObject[] WheelSegments;
        private WheelComponent _wheel;

        public Button ButtonSpin;
        public Button ButtonClose;

        public Text TextTitle;
        public Text TextMultiplierHeader;
        public Text TextMultiplierValue;
        public Text TextMultiplierFooter;

        /// <summary>
        /// Values given to the wheel, one per ID from 1 to 18. The segment labels come separately
        /// from the presenter's multipliers.
        /// </summary>
        private IList<long> PrizeValuesIDs = new List<long> { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10,  11, 12, 13, 14, 15, 16, 17, 18 };

        private void OnEnable()
        {
            Presenter.OnPaymentComplete += OnPaymentComplete;

            _wheel = GetComponent<WheelComponent>();
            _wheel.SetValues(PrizeValuesIDs);

            List<GameObject> wheelSegments = new List<GameObject>(WheelSegments);

            using (IEnumerator<GameObject> wheelSegmentsEnumerator = wheelSegments.GetEnumerator())
            using (IEnumerator<IUpsaleWheelMultiplier> multiplierValuesEnumerator = Presenter.UpsaleWheelMultipliers.GetEnumerator())
            {
                // Stops at the shorter sequence. With 18 segments and 12 multipliers, segments 13
                // to 18 keep their prefab text. With fewer segments, the extra multipliers are
                // ignored.
                while (wheelSegmentsEnumerator.MoveNext() && multiplierValuesEnumerator.MoveNext())
                {
                    GameObject segment = wheelSegmentsEnumerator.Current;
                    IUpsaleWheelMultiplier multiplier = multiplierValuesEnumerator.Current;

                    // Writes to the first Text found under the segment, so a multiplier of 5 shows
                    // as "x5".
                    segment.GetComponentInChildren<Text>().text = "x" + multiplier.Multiplier.ToString();
                }
            }

            ButtonSpin.onClick.AddListener(OnClickSpinButton);
            ButtonSpin.interactable = true;

            ButtonClose.onClick.AddListener(OnCloseView);

            _wheel.OnSpinComplete += OnSpinWheelComplete; // Listens to when the wheel has completely stopping spinning (after tweening).
        }

        private void OnPaymentComplete()
        {
            // The target is set before StopSpinning, so the wheel has a value to settle on when it
            // stops.
            _wheel.SpinToValue(Presenter.GetUpsaleMultiplierID);
            StopWheel();

            // Hidden as well as made non-interactable, so the wheel cannot be bought or spun a
            // second time.
            ButtonSpin.gameObject.SetActive(false);
            ButtonSpin.interactable = false;
        }

        private void OnDisable()
        {
            _wheel.OnSpinComplete -= OnSpinWheelComplete;
        }

        private void OnClickSpinButton()
        {
            Presenter.OnUpsaleWheelPurchase();
        }

        private void StopWheel()              
        {
            _wheel.StopSpinning();                 // Settle on Winning multiplier
        }

        private void OnSpinWheelComplete()
        {
            Presenter.OnSpinWheelComplete();
        }

        public void OnCloseView()
        {
            // Passes false to the presenter's close.
            Presenter.OnCloseView(false);
        }
    }
}
