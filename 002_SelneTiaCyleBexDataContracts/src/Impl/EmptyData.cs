/*
 * Shared result for the nine listed data interfaces whose JSON must be empty.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class EmptyData : IDeviceInfoSavedData, 
        IErrorLoggedData, 
        IFavouriteGameAddedData,
        IFavouriteGameRemovedData,
        IGeotrackingData,
        ILogEventsData,
        IPermissionsUpdatedData,
        ITutorialSeenData,
        IToggleSoundData
    {
        /// <summary>
        /// A null or empty object is accepted; any member at all throws JSonException.
        /// </summary>
        public void Read(IJSonObject input)
        {
            if (input != null && input.Count > 0)
            {
                throw new JSonException("Non empty response");
            }
        }
    }
}
