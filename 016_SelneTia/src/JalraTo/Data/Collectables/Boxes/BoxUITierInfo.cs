/*
 * Box tier entry whose value is a serialized BoxUIData, keyed by the tier's server asset id.
 */
namespace SelneTia.JalraTo.Data.Collectables.Boxes
{
    [System.Serializable]
    public class BoxUITierInfo : BaseBoxTierKeyedValue<BoxUIData>
    {
        public BoxUITierInfo(int assetId) : base(assetId)
        {
        }

        public override BoxUIData Value => _value;

        [UnityEngine.SerializeField]
        private BoxUIData _value;
    }
}
