/*
 * Hands a manual bonus to a callback at ManualBonus priority and completes as soon as the callback
 * returns. The action itself shows nothing.
 */
using System;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Common
{
    public class ShowManualBonusAction : AbstractAction
    {
        private readonly IManualBonus _bonus;
        private readonly Action<IManualBonus> _gotoManualBonusCallback;

        public ShowManualBonusAction(IManualBonus bonus, Action<IManualBonus> gotoManualBonusCallback)
        {
            _bonus = bonus;
            _gotoManualBonusCallback = gotoManualBonusCallback;
        }

        public override int Priority => ActionsPriorities.ManualBonus;

        /// <summary>
        /// Completion does not wait for anything the callback opens, so the next queued action can
        /// run while the bonus is shown.
        /// </summary>
        public override void InternalExecute()
        {
            _gotoManualBonusCallback.Call(_bonus);
            Complete();
        }

        public override string ToString()
        {
            return $"[Show Manual Bonus Action type={_bonus.Type} amount={_bonus.Amount}]";
        }
    }
}
