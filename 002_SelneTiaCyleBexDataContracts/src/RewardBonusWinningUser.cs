/*
 * Reads a winning user's name, image and game account id from a JSON object, each an optional
 * string.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts
{
    internal class RewardBonusWinningUser : IRewardBonusWinningUser, IJSonReadable
    {
        public void Read(IJSonObject input)
        {
            // A missing key leaves its property as it was, null on a fresh instance.
            if(input.Contains("name"))
                Name = input["name"].StringValue;

            if (input.Contains("image"))
                Image = input["image"].StringValue;

            if (input.Contains("game_account_id"))
                GameAccountId = input["game_account_id"].StringValue;
        }

        public string Name { get; private set; }
        public string Image { get; private set; }
        public string GameAccountId { get; private set; }
    }
}
