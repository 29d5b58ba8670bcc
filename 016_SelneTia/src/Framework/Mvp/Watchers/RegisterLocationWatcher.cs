/*
 * Reports to analytics only moves between registered locations. It uses the last reported location
 * rather than the event's previous one, so unregistered steps in between are skipped. The game
 * location is reported under the current game's internal name, and reaching the lobby location
 * also logs the lobby events.
 */
using System.Collections.Generic;
using System.Linq;
using SelneTia.JalraTo.Core;
using UnityEngine;

namespace SelneTia.Framework.Mvp.Watchers
{
    public class RegisterLocationWatcher : LocationWatcher
    {
        /// <summary>
        /// Last reported registered location; its starting value serves as the previous location of
        /// the first report.
        /// </summary>
        protected string _location = "ApplicationPreloader";
        private List<string> _locations = new List<string>();

        public RegisterLocationWatcher()
        {
            
        }

        #region Game-related Stuff

        private string _gameLocation = "Game";

        protected virtual Models.Games.GameModel GameModel
        {
            get { return Locator.Get<Models.Games.GameModel>(); }
        }

        #endregion

        // locations
        private string _lobbyLocation = "Lobby";

        protected override void OnLocationChanged(string current, string previous)
        {
            // With Lobby and Game registered, the sequence Lobby, then unregistered Loading, then
            // Game reports one move from Lobby to Game; a repeated Game reports nothing.
            if (IsRegisteredLocation(current) && current != _location)
            {
                ReportLocationChanged(current, _location);
                if (IsLobbyLocation(current))
                {
                    LogLobbyEvents();
                }

                // Updated after reporting, so ReportLocationChanged still receives the old value
                // as previous.
                _location = current;
            }
        }

        protected virtual void ReportLocationChanged(string current, string previous)
        {
            current = IsGameLocation(current) ? CurrentGame : current;
            previous = IsGameLocation(previous) ? CurrentGame : previous;
            base.OnLocationChanged(current, previous);
        }

        #region Register Machine Locations

        protected virtual void RegisterLocation(string location)
        {
            // Duplicates are kept; lookup only tests Contains.
            _locations.Add(location);
        }

        protected virtual bool IsRegisteredLocation(string location)
        {
            return _locations.Contains(location);
        }

        #endregion

        protected virtual void RegisterGamesLocation(string location)
        {
            _gameLocation = location;
        }

        protected virtual bool IsGameLocation(string location)
        {
            return location == _gameLocation;
        }

        protected virtual string CurrentGame
        {
            get
            {
                // Without a current game, the location name itself is reported, "Game" by default.
                if (GameModel.HasCurrentGame)
                {
                    return GameModel.CurrentGame.Value.InternalName;
                }

                return _gameLocation;
            }
        }

        protected virtual void RegisterLobbyLocation(string location)
        {
            _lobbyLocation = location;
        }

        protected virtual bool IsLobbyLocation(string location)
        {
            return location == _lobbyLocation;
        }

        protected virtual void LogLobbyEvents()
        {
            AnalyticsModel.LogLobbyLoaded();
            AnalyticsModel.LogLobbyReady();
        }
    }
}
