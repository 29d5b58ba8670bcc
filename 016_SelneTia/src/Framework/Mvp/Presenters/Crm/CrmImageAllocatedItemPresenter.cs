/*
 * Presenter for allocated-item targets; a tap on the image moves the state machine to item
 * allocation instead of recording the click and going back.
 */
using System;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.Facebook;

namespace SelneTia.Framework.Mvp.Presenters.Crm
{
    public class CrmImageAllocatedItemPresenter : GenericCrmPresenter
    {
        private readonly MutableBindableProperty<Boolean> _hasCoins = new MutableBindableProperty<Boolean>(false);
        public BindableProperty<bool> HasCoins
        {
            get { return _hasCoins; }
        }

        public override void Clicked()
        {
            Dispatch(StateMachineEvents.Triggers.ToAllocatingItem);
        }

        public override void Initialize(SelneTia.CyleBex.Domain.Crm.ICrmItem crm)
        {
            base.Initialize(crm);
            // Every item type except GameUnlock counts as having coins; the cast assumes the
            // target is an ICrmAllocatedItemTarget.
            _hasCoins.Value = (crm.DeliveryMethod.Target as ICrmAllocatedItemTarget).AllocatedItem.ItemType != AllocatedItemType.GameUnlock;
        }
    }
}
