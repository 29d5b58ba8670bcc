/*
 * Reads whether the tutorial shows and its game configuration string. Show stays false when
 * absent, and GameConfiguration stays null when the key is absent or holds JSON null.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class TutorialConfiguration : ITutorialConfiguration
    {
        private const string ShowKey = "show";
        private const string GameConfigurationKey = "game_configuration";

        public bool Show { get; private set; }

        public string GameConfiguration { get; private set; }

        public void Read(IJSonObject input)
        {
            if (input.Contains(ShowKey))
            {
                Show = input[ShowKey].BooleanValue;
            }

            if (input.Contains(GameConfigurationKey) && !input[GameConfigurationKey].IsNull)
            {
                GameConfiguration = input[GameConfigurationKey].StringValue;
            }
        }
    }
}
