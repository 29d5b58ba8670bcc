/*
 * Parses an after-spin update into a player, a season and two jackpot lists, on top of whatever
 * ErrorableData's own Read takes from the same object. Read calls the base reader first. It then
 * takes one jackpot data timestamp from the top-level object and hands it to every jackpot status
 * it builds, so all statuses of one update share that value. Each section is read only when its
 * key is present: absent sections leave User and Season null and the lists empty. The two lists
 * are created once in the constructor and only ever appended to, so calling Read twice on the same
 * instance keeps the earlier entries.
 */
using System;
using System.Collections.Generic;
using CodeTitans.JSon;
using SelneTia.CyleBex.DataContracts.Jackpots.Impl;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class AfterSpinUpdateData : ErrorableData, IAfterSpinUpdateData
    {
        private const string UserKey = "user";
        private const string JackpotWinsKey = "jackpots_wins";
        private const string TypeKey = "type";
        private const string JackpotStatusesKey = "jackpots";
        private const string JackpotDataTimestampKey = "jackpot_data_timestamp";
        private const string SeasonKey = "season";

        public IPlayer User { get; private set; }
        public ISeason Season { get; private set; }

        #region Jackpots data

        /// <summary>
        /// Backing lists returned directly by JackpotWins and JackpotStatuses; being readonly, they
        /// are never replaced after construction.
        /// </summary>
        private readonly List<IJackpotWin> _jackpotWins;
        private readonly List<IJackpotStatus> _jackpotStatuses;

        /// <summary>
        /// Gets jackpot wins in spin
        /// </summary>
        public IEnumerable<IJackpotWin> JackpotWins
        {
            get { return _jackpotWins; }
        }

        /// <summary>
        /// Gets list of jackpot statuses associated with bet placed action.
        /// </summary>
        public IEnumerable<IJackpotStatus> JackpotStatuses
        {
            get { return _jackpotStatuses; }
        }

        #endregion

        public AfterSpinUpdateData()
        {
            _jackpotWins = new List<IJackpotWin>();
            _jackpotStatuses = new List<IJackpotStatus>();
        }

        public override void Read(IJSonObject input)
        {
            base.Read(input);

            // Read before the jackpots section so that the same timestamp, or null, reaches every
            // status built below.
            DateTime? timestamp = JackpotDataTimestampParser.GetTimestamp(input);

            if (input.Contains(UserKey))
            {
                var user = new Player();
                user.Read(input[UserKey]);
                User = user;
            }

            if (input.Contains(JackpotWinsKey))
            {
                ReadJackpotWins(input[JackpotWinsKey]);
            }

            if (input.Contains(JackpotStatusesKey))
            {
                ReadJackpotStatuses(input[JackpotStatusesKey], timestamp);
            }

            if (input.Contains(SeasonKey))
            {
                var season = new Season();
                season.Read(input[SeasonKey]);
                Season = season;
            }
        }

        #region Private methods

        private void ReadJackpotWins(IJSonObject input)
        {
            foreach (var jackpotInput in input.ArrayItems)
            {
                // A null result from JackpotWin.Create is dropped, so the wins list can be shorter
                // than the JSON array.
                var wonJackpot = JackpotWin.Create(jackpotInput);

                if (wonJackpot != null)
                {
                    _jackpotWins.Add(wonJackpot);
                }
            }
        }

        private void ReadJackpotStatuses(IJSonObject input, DateTime? timestamp)
        {
            foreach (var statusInput in input.ArrayItems)
            {
                var status = new JackpotStatus(timestamp);
                status.Read(statusInput);
                _jackpotStatuses.Add(status);
            }
        }

        #endregion  
    }
}
