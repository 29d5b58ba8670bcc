/*
 * Alert base that shows while a value supplied by a subclass compares greater than its type's
 * default, and exposes that value through Count.
 */
using System;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.JalraTo.Mvp.Presenters.Collectables.Alerts;

namespace SelneTia.JalraTo.Mvp.Presenters.Collectables
{
    public abstract class NumericAlertPresenter<TValueType> : AlertPresenter, INumericAlertPresenter<TValueType>
        where TValueType : IComparable
    {
        /// <summary>
        /// This is default(TValueType), so for numeric types it is zero. For example, a count of 3
        /// shows the alert, and 0 or -1 hides it.
        /// </summary>
        private static readonly TValueType Zero = default;
        protected abstract TValueType CurrentValue { get; }

        private readonly MutableBindableProperty<TValueType> _count = new MutableBindableProperty<TValueType>();
        public BindableProperty<TValueType> Count => _count;

        protected override bool ShouldShow => CurrentValue.CompareTo(Zero) > 0;

        protected override void Publish()
        {
            base.Publish();
            // Count is updated after the base publish, from the same CurrentValue that ShouldShow
            // reads.
            _count.Value = CurrentValue;
        }
    }
}
