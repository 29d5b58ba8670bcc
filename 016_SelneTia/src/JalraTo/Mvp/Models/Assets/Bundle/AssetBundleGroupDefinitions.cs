/*
 * Lists of bundle names that tell each loading phase which bundles to load, keep or unload.
 * Sixteen names are private constants. Two collectables names are public so code outside this
 * class can use them.
 */
namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle
{
    public static class AssetBundleGroupDefinitions
    {
        /// <summary>
        /// Each constant is a bundle name, compared exactly as written.
        /// </summary>
        private const string Audio = "audio";
        private const string CashmanCharacter = "cashman_character";
        private const string UI = "ui";
        private const string Game = "game";
        private const string GameGdk = "game_gdk";
        private const string GameInfoCabinets = "game_info_cabinets";
        private const string FontBitmap = "font_bitmap";
        private const string FontUnity = "font_unity";
        private const string FontTextMeshPro = "font_textmeshpro";
        private const string Jackpots = "jackpots";
        private const string Particles = "particles";
        private const string Lobby3D = "lobby3d";
        private const string LobbyAssets = "lobbyassets";
        private const string GameTiles = "gametiles_base";
        private const string LobbyMaterials = "lobbymaterials";
        private const string Configuration = "configuration";

        public const string CollectablesEmbedded = "collectables_embedded";
        public const string CollectablesSceneEmbedded = "collectables_scene";

        /// <summary>
        /// These bundles must be preloaded when the game starts
        /// </summary>
        public static readonly string[] CoreGamePreloaderBundlesToKeep = new string[]
        {
            Audio,
            Configuration,
            Game,
            GameGdk,
            Jackpots,
            Particles,
            UI,
            CollectablesEmbedded,
            CollectablesSceneEmbedded
        };

        /// <summary>
        /// Seventeen names, made up of every constant in this class except configuration.
        /// </summary>
        public static readonly string[] ApplicationPreloaderToLoad = new string[]
        {
            Audio,
            CashmanCharacter,
            UI,
            Game,
            GameGdk,
            GameInfoCabinets,
            FontBitmap,
            FontUnity,
            FontTextMeshPro,
            Jackpots,
            Particles,
            Lobby3D,
            LobbyAssets,
            GameTiles,
            LobbyMaterials,
            CollectablesEmbedded,
            CollectablesSceneEmbedded
        };

        /// <summary>
        /// Only the UI bundle and the three font bundles, all of which also appear in the
        /// application preloader list.
        /// </summary>
        public static readonly string[] InitialLoaderToLoad = new string[]
        {
            UI,
            FontBitmap,
            FontUnity,
            FontTextMeshPro
        };

        /// <summary>
        /// Four names, none of which appear in the unload list below.
        /// </summary>
        public static readonly string[] CollectablesShared = new string[]
        {
            CollectablesEmbedded,
            UI,
            FontUnity,
            FontTextMeshPro
        };

        /// <summary>
        /// Eight game and lobby bundles. Game, game_gdk and jackpots are also in the core keep
        /// list.
        /// </summary>
        public static readonly string[] OpenCollectablesFeatureToUnload = new string[]
        {
            Game,
            GameGdk,
            GameInfoCabinets,
            Jackpots,
            Lobby3D,
            LobbyAssets,
            GameTiles,
            LobbyMaterials
        };
    }
}
