/*
 * Internal writable set that adds configuration updates and item add and remove notifications to
 * the public set and rewardable contracts.
 */
namespace SelneTia.CyleBex.Domains.Collectables
{
    using System;
    using System.Collections.Generic;

    internal interface IMutableSet : ISet, IMutableRewardable
    {
        new void Update(SelneTia.CyleBex.Collectables.Model.ISetConfiguration setConfiguration);

        event Action<IEnumerable<IItem>> ItemsAdded;
        event Action<IEnumerable<IItem>> ItemsRemoved;
    }
}
