/*
 * Contract for a model that exposes the player's piggy bank and its progress state as bindable
 * values, along with whether the bank exists or is locked, its feature identifier and its catalog,
 * plus an Update that returns a promise.
 */
using System;
using SelneTia.JalraTo.Mvp.Views;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp;

namespace SelneTia.Cashman.Models.PiggyBank
{
    /// <summary>
    /// The player's piggy bank, its catalog and progress state.
    /// </summary>
    public interface ICashmanPiggyBankModel : IModel
    {
        event Action UserXpChanged;

        BindableProperty<IPiggyBank> PiggyBank { get; }

        bool HasPiggyBank { get; }

        bool IsPiggyBankLocked { get; }

        string PiggyBankFeatureIdentifier { get; }

        ICatalogData PiggyBankCatalog { get; }

        BindableProperty<PiggyBankProgressState> PiggyBankState { get; }

        IPromise Update();
    }
}
