/*
 * Downloadable lobby banner with an int width and height; the height member is spelled Heigth.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ICrmInLobbyImageSpecialOfferBannerDeliveryMethod : ICrmDownloadableDeliveryMethod, ICrmDeliveryMethod
    {
        int Width { get; }
        int Heigth { get; }
    }
}
