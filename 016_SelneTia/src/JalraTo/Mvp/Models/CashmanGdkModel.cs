/*
 * GdkModel subclass that ties GDK muting to the AudioManager's MutedSounds setting, reading it on
 * demand and listening for its changes.
 */
using SelneTia.Framework.Audio;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models;
using SelneTia.Framework.Mvp.Models.Gdk;
using SelneTia.Framework.Mvp.Models.Messages;
using SelneTia.Framework.Utilities.DataRouting;

namespace SelneTia.JalraTo.Mvp.Models
{
    public class CashmanGdkModel : GdkModel
    {
        public CashmanGdkModel(IModelLocator modelLocator, IDataRouter router, IErrorModel errorModel)
            : base(modelLocator, router, errorModel)
        {
        }

        protected override bool GetMutedValue(bool isPaused)
        {
            // Paused always means muted; otherwise the sound setting decides, so isPaused false
            // with sounds muted gives true.
            return isPaused || Locator.Get<AudioManager>().MutedSounds.Value;
        }

        protected override void SubscribeToAudioManager()
        {
            Locator.Get<AudioManager>().MutedSounds.OnChange += OnAudioChanged;
        }

        protected override void UnsubscribeFromAudioManager()
        {
            // Detaching needs the same OnAudioChanged handler that SubscribeToAudioManager
            // attached.
            Locator.Get<AudioManager>().MutedSounds.OnChange -= OnAudioChanged;
        }

        protected override bool IsSoundMuted
        {
            get { return Locator.Get<AudioManager>().MutedSounds.Value; }
        }
    }
}
