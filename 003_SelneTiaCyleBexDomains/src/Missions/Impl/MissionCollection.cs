/*
 * Tracks missions for the configured games. Update(games) registers and drops game ids.
 * Update(missions) creates, updates and removes missions keyed by InstanceId, placing each only in
 * the sets of games already registered, so games must be registered first or their missions are
 * not created. A reference count per mission records how many game sets hold it, so dropping a
 * game removes only missions left in no other game. The collection re-raises each created
 * mission's objective and completion events. Removal unsubscribes and disposes the mission and
 * reports its objectives as removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.DataContracts.Missions;

namespace SelneTia.CyleBex.Domains.Missions.Impl
{
    internal class MissionCollection : IEnumerable<IMission>, IDisposable
    {
        private readonly Func<IMutableMission> _createMission;
        /// <summary>
        /// One instance per InstanceId; the game sets below hold these same objects.
        /// </summary>
        private readonly IDictionary<string, IMutableMission> _missions = new Dictionary<string, IMutableMission>();

        /// <summary>
        /// Maps game id to the missions in that game. A key exists only for games in the last games
        /// configuration, and AddMission uses the keys to decide where a mission may go.
        /// </summary>
        private readonly IDictionary<int, HashSet<IMutableMission>> _gamesToMissions =
            new Dictionary<int, HashSet<IMutableMission>>();

        /// <summary>
        /// Counts how many game sets hold each mission. It grows only when HashSet.Add actually
        /// adds, so re-adding a mission to the same game does not count twice.
        /// </summary>
        private readonly IDictionary<string, int> _missionRefCount = new Dictionary<string, int>();

        public event Action<IEnumerable<IMission>> MissionsRemoved;
        public event Action<IEnumerable<IMission>> MissionsAdded;
        public event Action<IEnumerable<IObjective>> ObjectivesAdded;
        public event Action<IEnumerable<IObjective>> ObjectivesRemoved;
        public event Action<IEnumerable<IReward>> MissionCompleted;

        public MissionCollection(Func<IMutableMission> createMission)
        {
            if (createMission == null)
                throw new ArgumentNullException("createMission");

            _createMission = createMission;
        }

        public IEnumerable<IMission> GetCurrentMissionsForGame(IGameConfiguration game)
        {
            if (game == null || !_gamesToMissions.ContainsKey(game.GameId))
                return Enumerable.Empty<IMission>();

            // Only missions whose lifecycle state is Running. The filter is lazy, so state is read
            // when the result is enumerated.
            return _gamesToMissions[game.GameId].Where(m => m.Lifecycle.State == State.Running).Cast<IMission>();
        }

        public IEnumerable<IObjective> GetObjectivesForGame(IGameConfiguration game)
        {
            if (game == null || !_gamesToMissions.ContainsKey(game.GameId))
                return Enumerable.Empty<IObjective>();

            // Objectives of every mission in the game regardless of state, since each mission
            // enumerates its own objectives.
            return _gamesToMissions[game.GameId].SelectMany(m => m);
        }
        
        public bool TryGetMission(string id, out IMutableMission mission)
        {
            return _missions.TryGetValue(id, out mission);
        }
        
        public void Update(IEnumerable<DataContracts.Missions.IMission> missions, IQuest parentQuest = null)
        {
            if (missions == null)
                return;

            var newMissions = new List<IMission>();
            // Starts as all known missions. Each id present in the data is taken out, leaving the
            // missions absent from the data to be removed.
            var oldMissions = _missions.Values.ToList();

            foreach (var mission in missions)
            {
                if (mission == null)
                    continue;

                if (_missions.ContainsKey(mission.InstanceId))
                    oldMissions.Remove(_missions[mission.InstanceId]);

                // Missions for all games go into every currently registered game. The others use
                // their parsed GameIds, where a non-numeric id throws FormatException.
                var missingMission = AddMission(
                    mission,
                    mission.GameAssignment == GameAssignmentType.All ?
                        _gamesToMissions.Keys :
                        mission.GameIds.Select(int.Parse),
                    parentQuest
                );

                // Only newly created missions come back non-null, so updated missions and those
                // matching no registered game are not reported as added.
                if (missingMission != null)
                    newMissions.Add(missingMission);
            }

            if (newMissions.Any())
                MissionsAdded?.Invoke(newMissions);
            if (oldMissions.Any())
            {
                // RemoveMissions reports the objectives as removed before MissionsRemoved fires.
                RemoveMissions(oldMissions);
                MissionsRemoved?.Invoke(oldMissions.Cast<IMission>());
            }
        }

        /// <summary>
        /// For data listing games 1 and 5 with only 1 registered, the mission is created once,
        /// added to game 1's set with a count of 1, and game 5 is skipped. With neither game
        /// registered, nothing is created or updated.
        /// </summary>
        private IMission AddMission(DataContracts.Missions.IMission mission, IEnumerable<int> gameIds, IQuest parentQuest)
        {
            IMutableMission missingMission = null;
            var foundGame = false;
            foreach (var gameId in gameIds)
            {
                if (!_gamesToMissions.ContainsKey(gameId))
                    continue;

                if (!_missions.ContainsKey(mission.InstanceId))
                {
                    missingMission = _createMission();
                    missingMission.ObjectivesAdded += HandleObjectivesAdded;
                    missingMission.ObjectivesRemoved += HandleObjectivesRemoved;
                    missingMission.Completed += HandleMissionCompleted;

                    _missions[mission.InstanceId] = missingMission;
                }

                foundGame = true;
                if (_gamesToMissions[gameId].Add(_missions[mission.InstanceId]))
                    IncreaseMissionRefCount(mission.InstanceId);
            }

            // The data and parent are applied once after all games, not once per game.
            if (foundGame)
            {
                _missions[mission.InstanceId].Update(mission);
                // A non-null parentQuest must be an IMutableQuest or the cast throws
                // InvalidCastException; null clears the parent.
                _missions[mission.InstanceId].Update((IMutableQuest)parentQuest);
            }

            return missingMission;
        }

        public void Update(IGamesConfiguration games)
        {
            if (games == null)
                return;

            // Starts as all registered ids. Ids still in the configuration are taken out, leaving
            // the games that were dropped.
            var removedGames = _gamesToMissions.Keys.ToList();
            foreach (var game in games.Games.Values)
            {
                removedGames.Remove(game.GameId);
                // Existing sets are kept, so missions already in them stay.
                if (!_gamesToMissions.ContainsKey(game.GameId))
                    _gamesToMissions[game.GameId] = new HashSet<IMutableMission>();
            }

            foreach (var gameId in removedGames)
            {
                // ToList runs the lazy decrement exactly once; enumerating the iterator again
                // would decrement again. A mission in games 1 and 2 has a count of 2: dropping
                // game 1 leaves 1 and keeps it, and dropping game 2 as well reaches 0 and removes
                // it.
                var missionsToRemove = DecreaseMissionsRefCount(_gamesToMissions[gameId]).ToList();
                // false skips the sweep over all game sets, because a mission that reached zero is
                // in no other set and this game's set is removed just below.
                RemoveMissions(missionsToRemove, false);
                if(missionsToRemove.Count > 0)
                    MissionsRemoved?.Invoke(missionsToRemove.Cast<IMission>());
                _gamesToMissions.Remove(gameId);
            }
        }

        private void HandleMissionCompleted(IEnumerable<IReward> rewards)
        {
            MissionCompleted?.Invoke(rewards);
        }

        private void HandleObjectivesRemoved(IEnumerable<IObjective> objectives)
        {
            ObjectivesRemoved?.Invoke(objectives);
        }

        private void HandleObjectivesAdded(IEnumerable<IObjective> objectives)
        {
            ObjectivesAdded?.Invoke(objectives);
        }

        private void RemoveMissions(IEnumerable<IMutableMission> missions, bool updateGameMapping = true)
        {
            var removedObjectives = new List<IObjective>();
            foreach (var mission in missions)
            {
                // Objectives are collected before disposal and reported in one ObjectivesRemoved
                // call after the loop, which fires even with an empty list.
                removedObjectives.AddRange(mission);
                mission.ObjectivesAdded -= HandleObjectivesAdded;
                mission.ObjectivesRemoved -= HandleObjectivesRemoved;
                mission.Completed -= HandleMissionCompleted;
                _missions.Remove(mission.InstanceId);
                _missionRefCount.Remove(mission.InstanceId);

                if (updateGameMapping)
                {
                    // Mission.GameIds comes from mission data, so for missions assigned to all
                    // games it may not list every set the mission was added to; every set is checked.
                    foreach (var gameMissions in _gamesToMissions.Values)
                    {
                        gameMissions.Remove(mission);
                    }
                }

                mission.Dispose();
            }
            HandleObjectivesRemoved(removedObjectives);
        }

        private IEnumerable<IMutableMission> DecreaseMissionsRefCount(IEnumerable<IMutableMission> missions)
        {
            foreach (var mission in missions)
            {
                // Missions with no count entry are skipped and never returned.
                if (!_missionRefCount.ContainsKey(mission.InstanceId))
                    continue;
                
                _missionRefCount[mission.InstanceId]--;
                if (_missionRefCount[mission.InstanceId] > 0)
                    continue;

                yield return mission;
            }
        }

        private void IncreaseMissionRefCount(string instanceId)
        {
            if (!_missionRefCount.ContainsKey(instanceId))
            {
                _missionRefCount[instanceId] = 0;                
            }
            _missionRefCount[instanceId]++;
        }

        public IEnumerator<IMission> GetEnumerator()
        {
            return _missions.Values.Cast<IMission>().GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
            // Removes every mission without the game-set sweep and raises MissionsRemoved even
            // when there were none.
            var missions = _missions.Values.ToList();
            RemoveMissions(missions, false);
            MissionsRemoved?.Invoke(missions.Cast<IMission>());
        }
    }
}
