namespace SelneTia.CyleBex.Integration.Session
{
    using SelneTia.CyleBex.Core.Promises;
    using SelneTia.CyleBex.DataContracts;

    // To keep the core services resuleable, iongame object shouldn't be
    // accepted as a visible dependency (it's fuzzy which accepted inteface it should
    // compile to, it has to aggregare multiple inteface versions).
    // Making IGameConfiguration seems to be the best option as one possible supergroup.
    //passing null means the setting of game isn't touched but the updateLaunch and device constants are
    //will not include aggregators.
    public interface IPeriodicUpdater
    {
        /// <summary>
        /// A null game leaves the game settings untouched; when startImmediately is false, the
        /// first update waits one period.
        /// </summary>
        void StartUpdating(IGameConfiguration game = null, bool startImmediately = true);
        /// <summary>
        /// Stops the periodic updates; UpdateOnce can still be called.
        /// </summary>
        void StopUpdating();
    }

    // seperate interface defining durometric updater.
    public interface IPeriodicUpdater<TReq, TRes> : IPeriodicUpdater
    {
        /// <summary>
        /// Runs one update outside the schedule and resolves with the response.
        /// </summary>
        IPromise<TRes> UpdateOnce(TReq request);
    }
}
