/*
 * GameModel subclass that treats a game as available when its logo sprite exists in either the HD
 * or the SD game-tile texture folder.
 */
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Assets;
using SelneTia.Framework.Mvp.Models.Games;
using SelneTia.Framework.Mvp.Models.LevelUp;
using SelneTia.Framework.Mvp.Models.Messages;
using SelneTia.Framework.Utilities.DataRouting;

namespace SelneTia.JalraTo.Mvp.Models
{
    public class CashmanGameModel : GameModel
    {
        public CashmanGameModel(IModelLocator modelLocator, IDataRouter router, IErrorModel errorModel) : base(modelLocator, router, errorModel)
        {
        }

        private AssetModel AssetModel
        {
            get { return Locator.Get<AssetModel>(); }
        }

        protected override bool IsGameAssetAvailable(IGameConfiguration gameConfig)
        {
            // For SpritesheetName "reels" the paths are gametiles_texture.hd/reels_logo and
            // gametiles_texture.sd/reels_logo.
            string resourcesHDPath = "gametiles_texture.hd/" + gameConfig.SpritesheetName + "_logo";
            string resourcesSDPath = "gametiles_texture.sd/" + gameConfig.SpritesheetName + "_logo";

            // The SD path is checked only when the HD one is absent.
            return AssetModel.AssetExsist(resourcesHDPath) || AssetModel.AssetExsist(resourcesSDPath);
        }
    }
}
