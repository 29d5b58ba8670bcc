/*
 * Holds the settings for one game and turns them into one JSON object. Only the session part can
 * change after construction. ToString opens a root object on a JSonWriter and writes name,
 * recoveryLocation, an optional languageCode and a nested canvas. It then hands the same writer to
 * each non-null part, so each part's Write adds its own members inside that root. Validate checks
 * the required parts and leaves the language, recovery location and jackpot part unchecked.
 * GameDataFileName builds a per-game file path from the recovery location.
 */
using System.IO;
using CodeTitans.JSon;
using UnityEngine;

namespace Elrorex.Gdk.Configuration
{
    /// <summary>
    /// Everything the engine needs to create or restart a game. ToString gives the JSON handed to
    /// the engine; the jackpot part is optional.
    /// </summary>
    public class GdkConfiguration
    {
        /// <summary>
        /// Passes a null language code, so ToString leaves the languageCode member out entirely.
        /// </summary>
        public GdkConfiguration(string name, string recoveryLocation, Rect canvas, GdkAssetConfiguration assetConfiguration,
            GdkSessionConfiguration sessionConfiguration, GdkBetConfiguration betConfiguration,
            GdkSoundConfiguration soundConfiguration, GdkJackpotConfiguration jackpotConfiguration)
            : this(name, recoveryLocation, null, canvas, assetConfiguration, sessionConfiguration, betConfiguration, soundConfiguration, jackpotConfiguration)
        {
        }

        public GdkConfiguration(string name, string recoveryLocation, string languageCode, Rect canvas, GdkAssetConfiguration assetConfiguration,
            GdkSessionConfiguration sessionConfiguration, GdkBetConfiguration betConfiguration,
            GdkSoundConfiguration soundConfiguration, GdkJackpotConfiguration jackpotConfiguration)
        {
            Name = name;
            RecoveryLocation = recoveryLocation;
            LanguageCode = languageCode;
            Canvas = canvas;
            AssetConfiguration = assetConfiguration;
            SessionConfiguration = sessionConfiguration;
            BetConfiguration = betConfiguration;
            SoundConfiguration = soundConfiguration;
            JackpotConfiguration = jackpotConfiguration;
        }

        public string Name { get; private set; }
        public string RecoveryLocation { get; private set; }
        public string LanguageCode { get; private set; }
        public Rect Canvas { get; private set; }
        public GdkAssetConfiguration AssetConfiguration { get; private set; }
        public GdkSessionConfiguration SessionConfiguration { get; private set; }
        public GdkBetConfiguration BetConfiguration { get; private set; }
        public GdkSoundConfiguration SoundConfiguration { get; private set; }
        public GdkJackpotConfiguration JackpotConfiguration { get; private set; }

        /// <summary>
        /// The file in the recovery location where the game keeps its persistent data, named after
        /// the game.
        /// </summary>
        public string GameDataFileName
        {
            // A null RecoveryLocation becomes empty, and Path.Combine then returns the second part
            // alone. RecoveryLocation "saves" with Name "Reels" gives "saves/Reels.json" (with the
            // platform's separator), while a null location gives "Reels.json". A null Name adds
            // nothing to the concatenation, leaving ".json".
            get { return Path.Combine(RecoveryLocation ?? string.Empty, Name + ".json"); }
        }

        /// <summary>
        /// Replaces the session part, as when a broken recovery is dropped.
        /// </summary>
        public void UpdateProperty(GdkSessionConfiguration sessionConfiguration)
        {
            // The session is the only part that can change after construction. Every other setter
            // is private and used only by the constructor, so holders of this object see the new
            // session on their next read or ToString.
            SessionConfiguration = sessionConfiguration;
        }

        /// <summary>
        /// A game needs a name, a canvas with an area, its assets, a session, sound settings and a
        /// bet index that points into its bet levels.
        /// </summary>
        public bool Validate()
        {
            // Short-circuit && makes BetConfiguration.Validate run only once BetConfiguration is
            // known to be non-null. A zero or negative width or height fails, so a default Rect
            // never passes. The language code, recovery location and jackpot part are not checked
            // here.
            return !string.IsNullOrEmpty(Name)
                && Canvas.width > 0f && Canvas.height > 0f
                && AssetConfiguration != null
                && SessionConfiguration != null
                && SoundConfiguration != null
                && BetConfiguration != null && BetConfiguration.Validate();
        }

        public override string ToString()
        {
            JSonWriter writer = new JSonWriter();
            // The root object is closed when this using block is disposed, which happens before
            // writer.ToString is read at the end of the method.
            using (writer.WriteObject())
            {
                writer.WriteMember("name", Name);
                // recoveryLocation is always written, even when null, while languageCode just
                // below is written only when it is set.
                writer.WriteMember("recoveryLocation", RecoveryLocation);
                if (LanguageCode != null)
                {
                    writer.WriteMember("languageCode", LanguageCode);
                }
                // The canvas goes out as a nested object of four floats. For example, a Rect(0, 0,
                // 1280, 720) gives x 0, y 0, width 1280 and height 720.
                using (writer.WriteObject("canvas"))
                {
                    writer.WriteMember("x", Canvas.x);
                    writer.WriteMember("y", Canvas.y);
                    writer.WriteMember("width", Canvas.width);
                    writer.WriteMember("height", Canvas.height);
                }
                // Each part appends its own member to the same open root object, in a fixed order:
                // assets, session, bet, sound, jackpot. A null part writes nothing, which is how
                // an absent jackpot part is left out.
                if (AssetConfiguration != null)
                {
                    AssetConfiguration.Write(writer);
                }
                if (SessionConfiguration != null)
                {
                    SessionConfiguration.Write(writer);
                }
                if (BetConfiguration != null)
                {
                    BetConfiguration.Write(writer);
                }
                if (SoundConfiguration != null)
                {
                    SoundConfiguration.Write(writer);
                }
                if (JackpotConfiguration != null)
                {
                    JackpotConfiguration.Write(writer);
                }
            }
            return writer.ToString();
        }
    }
}
