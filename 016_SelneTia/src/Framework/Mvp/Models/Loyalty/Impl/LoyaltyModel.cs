/*
 * Exposes the user's loyalty state, reading most values from the loyalty store on each access.
 * Neighbouring levels are looked up by position in the store's level list, with positions clamped
 * at both ends. Cashback checks query the bonus model on every read. A level-up reported by the
 * store's update event is latched in IsPendingLevelUp until cleared; Initialize subscribes to that
 * event and Dispose unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Loyalty;
using SelneTia.Framework.Mvp.Models.Bonus;

namespace SelneTia.Framework.Mvp.Models.Loyalty.Impl
{
    public class LoyaltyModel : Model, ILoyaltyModel
    {
        public IEnumerable<ILoyaltyBonus> BonusTable { get { return CoreTechContext.Loyalty.LoyaltyStoreReader.BonusTable; } }

        public bool IsEnabled { get { return CoreTechContext.Loyalty.LoyaltyStoreReader.IsEnabled; } }

        public float PercentToNextLevel { get { return CoreTechContext.Loyalty.LoyaltyStoreReader.UserLevel.PercentComplete; } }

        public long CurrentPoints { get { return CoreTechContext.Loyalty.LoyaltyStoreReader.UserLevel.LoyaltyPoints; } }
        
        /// <summary>
        /// Null at the first level, since position -1 fails the range check in GetLevelByPosition.
        /// </summary>
        public ILoyaltyLevel PreviousLevel { get { return GetLevelByPosition(CoreTechContext.Loyalty.LoyaltyStoreReader.UserLevel.LoyaltyLevelPosition - 1); } }
        
        public ILoyaltyLevel CurrentLevel { get { return CoreTechContext.Loyalty.LoyaltyStoreReader.UserLevel.LoyaltyLevel; } }
        
        public ILoyaltyLevel NextLevel { get { return GetLevelByPosition(CoreTechContext.Loyalty.LoyaltyStoreReader.UserLevel.LoyaltyLevelPosition + 1); } }

        public int PreviousLevelPosition { get { return Math.Max(CoreTechContext.Loyalty.LoyaltyStoreReader.UserLevel.LoyaltyLevelPosition - 1, 0); } }
        
        public int CurrentLevelPosition { get { return CoreTechContext.Loyalty.LoyaltyStoreReader.UserLevel.LoyaltyLevelPosition; } }
        
        /// <summary>
        /// Clamped to the last index; for example with 5 levels at position 4, min(5, 4) gives 4,
        /// so IsMaxLevel is true and NextLevel is null.
        /// </summary>
        public int NextLevelPosition { get { return Math.Min(CoreTechContext.Loyalty.LoyaltyStoreReader.UserLevel.LoyaltyLevelPosition + 1, CoreTechContext.Loyalty.LoyaltyStoreReader.Levels.Count() - 1); } }

        public bool IsMaxLevel { get { return CurrentLevelPosition == NextLevelPosition; } }

        /// <summary>
        /// At position 0, PreviousLevelPosition clamps to 0 and this is true.
        /// </summary>
        public bool IsMinLevel { get { return CurrentLevelPosition == PreviousLevelPosition; } }

        private ILoyaltyLevel GetLevelByPosition(int position)
        {
            if (CoreTechContext.Loyalty.LoyaltyStoreReader.Levels.Count() > position && position >= 0)
            {
                return Levels.ElementAt(position);
            }
            return null;
        }

        public ILoyaltyLevel LevelById(int loyaltyLevelId)
        {
            // Single throws if no level, or more than one, has this id.
            return Levels.Single(level => level.Id == loyaltyLevelId);
        }

        public IEnumerable<ILoyaltyLevel> Levels { get { return CoreTechContext.Loyalty.LoyaltyStoreReader.Levels; } }

        public bool IsCashbackAvailable
        {
            get
            {
                // Writes the shared _cashbackBonus field, which IsCashbackAchieved also overwrites
                // on each read.
                Get<Bonus.Impl.BonusModel>().TryGetBonus(out _cashbackBonus);
                if (_cashbackBonus != null && _cashbackBonus.LoyaltyMultipliers != null)
                {
                    foreach (var loyaltyMultiplier in _cashbackBonus.LoyaltyMultipliers)
                    {
                        // The first multiplier for the current level decides; a level without one
                        // gives false.
                        if (loyaltyMultiplier.LoyaltyLevelId == CurrentLevel.Id)
                        {
                            return loyaltyMultiplier.Value > 0;
                        }
                    }
                }
                return false;
            }
        }

        private ICashbackBonus _cashbackBonus;
        public bool IsCashbackAchieved
        {
            get
            {
                Get<Bonus.Impl.BonusModel>().TryGetBonus(out _cashbackBonus);
                // True once the accrued amount reaches the minimum collectable value; for example
                // 50 against a minimum of 50 is true.
                return _cashbackBonus != null && _cashbackBonus.Amount >= _cashbackBonus.MinCollectValue;
            }
        }

        public bool IsPendingLevelUp { get; private set; }

        public void ClearPendingLevelUp()
        {
            IsPendingLevelUp = false;
        }

        protected override void Initialize()
        {
            CoreTechContext.Loyalty.LoyaltyStoreReader.LoyaltyLevelUpdated += OnLoyaltyLevelUpdated;
        }

        protected override void Dispose()
        {
            CoreTechContext.Loyalty.LoyaltyStoreReader.LoyaltyLevelUpdated -= OnLoyaltyLevelUpdated;
        }

        private void OnLoyaltyLevelUpdated(ILoyaltyProgress loyaltyProgress)
        {
            // The OR keeps the flag set through later updates without a level-up, until
            // ClearPendingLevelUp or Reset.
            IsPendingLevelUp |= loyaltyProgress.HasLevelledUp;
        }

        public override void Reset()
        {
            ClearPendingLevelUp();
        }
    }
}
