using UnityEngine;

namespace SelneTia.JalraTo.Carousel
{
    /// <summary>
    /// The graphics of a custom game tile prefab: colour, material and the two layouts (plain and
    /// multi-tier jackpot).
    /// </summary>
    public interface ICashManCarouselGameGraphicsContainer
    {
        GameObject gameObject { get; }

        void SetColor(Color color);

        void SetMultiTierJackpotTransformation();

        void SetDefaultTransformation();

        void SetImageMaterial(Material material);

        void SetupLinks();
    }
}
