/*
 * Ties the generic animation event system to CashmanMissionState values, with no members of its
 * own.
 */
using SelneTia.JalraTo.Mvp.Views.Animations;

namespace SelneTia.JalraTo.Mvp.Views {
    public class CashmanMissionAnimationManager : AbstractAnimationEventSystem<CashmanMissionState> {
    }
}
