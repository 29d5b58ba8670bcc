namespace SelneTia.Framework.Mvp.Models.Audio
{
    /// <summary>
    /// Mutes and unmutes audio mixers, by name or all together.
    /// </summary>
    public interface IMixerManager
    {
        bool AreAllMixersMuted();
        void MuteAllMixers();
        void UnmuteAllMixers();
        bool IsMixerMuted(string mixerName);
        void MuteMixer(string mixerName);
        void UnmuteMixer(string mixerName);
    }

    /// <summary>
    /// The model behind the mixer calls, found through the model locator.
    /// </summary>
    public interface IMixerModel : IModel, IMixerManager
    {
    }
}
