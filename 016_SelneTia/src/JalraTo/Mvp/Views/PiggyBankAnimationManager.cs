/*
 * Binds the generic animation event system and its callback to PiggyBankProgressState as concrete,
 * non-generic types.
 */
using SelneTia.CyleBex.Core.Promises;
using UnityEngine;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Views.Animations;

namespace SelneTia.JalraTo.Mvp.Views
{
    public class PiggyBankProgressAnimationManager :
        AbstractAnimationEventSystem<PiggyBankProgressState>
    {
    }

    public class PiggyBankProgressEventSystemCallback :
        AbstractAnimationEventSystemCallback<PiggyBankProgressState>
    {
    }
}
