/*
 * Carries a level-up notification to LevelUpBonusReceived handlers; BonusService creates one for
 * each notification it receives, and Bonus can be set only by the constructor.
 */
using System;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domain.Bonuses;
using SelneTia.CyleBex.Infrastructure;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Integration.Bonuses.Impl;
using SelneTia.CyleBex.Integration.Notifications;
using SelneTia.CyleBex.Integration.Routing;
using UnityEngine;

namespace SelneTia.CyleBex.Integration.Bonuses
{
    public class LevelUpBonusEventArgs : EventArgs
    {
        public LevelUpBonusEventArgs(ILevelUpBonusNotification bonus)
        {
            Bonus = bonus;
        }

        public ILevelUpBonusNotification Bonus { get; private set; }
    }
}
