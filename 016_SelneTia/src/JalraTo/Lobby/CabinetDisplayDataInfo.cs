/*
 * Serializable record keyed by cabinet type, holding image counts across, down and in total, plus
 * a Y texture fraction.
 */
namespace SelneTia.JalraTo.Lobby
{
    [System.Serializable]
    public class CabinetDisplayDataInfo
    {
        public CabinetDisplayChanger.CabinetTypeEnum Type;
        public int NumberOfImageOnWidth = 10;
        public float YPercentageOfTextureUsedByCabinet = 0.14f;
        public int NumberOfImageOnHeight = 3;
        public int TotalImageNumber = 30;
    }
}
