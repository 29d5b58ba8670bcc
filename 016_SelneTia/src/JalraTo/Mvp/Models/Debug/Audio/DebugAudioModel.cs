/*
 * Subclasses CashmanAudioModel without adding or overriding anything, so it behaves the same.
 */
using SelneTia.JalraTo.Mvp.Models.Audio;


namespace SelneTia.JalraTo.Mvp.Models.Debug.Audio
{
    public class DebugAudioModel : CashmanAudioModel
    {
    }
}
