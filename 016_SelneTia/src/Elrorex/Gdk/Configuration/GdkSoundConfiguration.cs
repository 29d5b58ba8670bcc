using CodeTitans.JSon;

namespace Elrorex.Gdk.Configuration
{
    /// <summary>
    /// Whether the game starts with all its sound muted.
    /// </summary>
    public class GdkSoundConfiguration
    {
        public GdkSoundConfiguration(bool isMuted)
        {
            IsMuted = isMuted;
        }

        public bool IsMuted { get; private set; }

        internal void Write(JSonWriter writer)
        {
            using (writer.WriteObject("sound"))
            {
                writer.WriteMember("muted", IsMuted);
            }
        }
    }
}
