/*
 * Alert views that also print the presenter's numeric count as text. NumericAlertView keeps the
 * base show/hide hookup and adds a Count subscription that turns each value into a string with
 * ToString. The generic TMP and UI Text subclasses decide only which text component receives that
 * string. The four closed classes fix the value type to int or long so that Unity can attach them
 * as components.
 */
using SelneTia.JalraTo.Mvp.Presenters.Collectables;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Mvp.Views.Collectables.Alerts
{
    public abstract class NumericAlertView<TValueType> : AlertView<NumericAlertPresenter<TValueType>>
        where TValueType : IComparable
    {
        protected abstract void SetText(string text);

        protected override void Awake()
        {
            // Base Awake runs first so the show/hide hookup is in place before the count is
            // written.
            base.Awake();

            Presenter.Count.AddListenerAndCallIt(OnCountChanged);
        }

        void OnCountChanged(TValueType count)
        {
            SetText(count.ToString());
        }
    }

    public class NumericAlertViewWithTMPText<TValue> : NumericAlertView<TValue> where TValue : IComparable
    {
        [SerializeField] private TMP_Text _text;

        protected override void SetText(string text)
        {
            _text.text = text;
        }
    }

    public class NumericAlertViewWithUIText<TValue> : NumericAlertView<TValue> where TValue : IComparable
    {
        [SerializeField] private Text _text;

        protected override void SetText(string text)
        {
            _text.text = text;
        }
    }


    public class NumericIntAlertViewWithTMPText : NumericAlertViewWithTMPText<int>
    {

    }

    public class NumericLongAlertViewWithTMPText : NumericAlertViewWithTMPText<long>
    {

    }

    public class NumericIntAlertViewUIText : NumericAlertViewWithUIText<int>
    {

    }

    public class NumericLongAlertViewWithUIText : NumericAlertViewWithUIText<long>
    {

    }
}
