/*
 * Keeps jackpots by template id and jackpot games by game id, and serves both the reading and
 * writing interfaces over them. Init rebuilds the jackpots from templates, carrying over each
 * known jackpot's last status, then Update(games) reconciles which games use which jackpots.
 * Status updates reach only jackpots already created by Init, and a status batch can prune
 * jackpots or game links missing from it. Most writes end in Notify, which raises JackpotsUpdated
 * with tiers, while removals raise JackpotRemoved or JackpotGameRemoved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Domains.Jackpots.v2.Impl;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Jackpots.v2
{
    public class JackpotManager : IJackpotsWriter, IJackpotsReader
    {
        /// <summary>
        /// Replaced wholesale by Init and shared with AssetsProvider.Jackpots as the same instance.
        /// </summary>
        private IDictionary<int, Jackpot> _jackpots = new Dictionary<int, Jackpot>();
        private IDictionary<int, JackpotGame> _jackpotGames = new Dictionary<int, JackpotGame>();
        /// <summary>
        /// Wins only accumulate here, through Update(wins).
        /// </summary>
        private readonly JackpotWinCollection _userWins = new JackpotWinCollection ();

        public AssetsProvider AssetsProvider { get; } = new AssetsProvider();

        public event Action<IJackpotGame> JackpotGameRemoved;
        public event Action<IJackpot> JackpotRemoved;
        public event Action<ICollection<ITier>> JackpotsUpdated;

        #region IJackpotsReader
        public bool TryGetJackpotGame(int gameId, out IJackpotGame jackpotGame)
        {
            jackpotGame = null;

            if (_jackpotGames.ContainsKey(gameId))
            {
                jackpotGame = _jackpotGames[gameId];
                return true;
            }

            return false;
        }

        public IJackpot GetJackpot(int templateId)
        {
            if (_jackpots.ContainsKey(templateId))
            {
                return _jackpots[templateId];
            }

            return null;
        }

        public IJackpotTier GetJackpotTier(int templateId, int position)
        {
            var jackpot = GetJackpot(templateId);

            if (jackpot == null)
            {
                return null;
            }

            // An unknown template gives null, but an unknown position throws from GetTier; the
            // cast reaches the tier's template data.
            return (jackpot.GetTier(position) as IMutableTier).TierTemplate;
        }

        /// <summary>
        /// Builds a new list on every call by enumerating each jackpot's tiers.
        /// </summary>
        public ICollection<ITier> GetAllTiers()
        {
            var tiers = new List<ITier>();
            foreach (var jackpot in _jackpots.Values)
            {
                foreach (var tier in jackpot)
                {
                    tiers.Add(tier);
                }
            }

            return tiers;
        }

        public bool IsJackpotLinked(int templateId)
        {
            return _jackpots.ContainsKey(templateId) && _jackpots[templateId].IsLinked;
        }

        public bool IsLightningLinkJackpot(int templateId)
        {
            // A LightningLink jackpot with a single game reports false, since linking is required
            // too.
            return IsJackpotLinked(templateId) && _jackpots[templateId].Template.Type == JackpotTemplateType.LightningLink;
        }

        public IJackpotWinCollection UserWins => _userWins;

        #endregion
        #region IJackpotsWriter

        /// <summary>
        /// Jackpots already known get their previous Status replayed so values survive; templates
        /// no longer supplied are dropped without raising JackpotRemoved. Game assignments are not
        /// copied; Update(games) rebuilds them from the configs.
        /// </summary>
        public void Init(IEnumerable<IJackpotTemplate> templates, IEnumerable<IGameConfiguration> games)
        {
            var jackpots = new Dictionary<int, Jackpot>();
            foreach (var template in templates)
            {
                jackpots[template.Id] = new Jackpot(template);
                if (_jackpots.ContainsKey(template.Id))
                {
                    jackpots[template.Id].Update(_jackpots[template.Id].Status);
                }
            }

            AssetsProvider.Jackpots = _jackpots = jackpots;

            Update(games);
        }

        public void Update(IEnumerable<IGameConfiguration> gamesConfig)
        {
            // Starts with every known game; each config entry strikes its own id, so the rest are
            // removed at the end.
            var gamesToRemove = new List<int>(_jackpotGames.Keys);

            foreach (var game in gamesConfig)
            {
                gamesToRemove.Remove(game.GameId);

                JackpotGame jpGame;
                if (_jackpotGames.TryGetValue(game.GameId, out jpGame))
                {
                    // Old links are cut first; template ids that no longer have a jackpot are
                    // removed in a second pass after the loop over jpGame.Templates ends.
                    var templates = new List<int>();
                    foreach (var templateId in jpGame.Templates)
                    {
                        if (_jackpots.ContainsKey(templateId))
                        {
                            _jackpots[templateId].UnassignGame(game.GameId);
                        }
                        else
                        {
                            templates.Add(templateId);
                        }
                    }

                    foreach (var templateId in templates)
                    {
                        jpGame.RemoveJackpot(templateId);
                    }
                }

                var assigned = false;
                foreach (var template in game.GameJackpotTemplates)
                {
                    if (_jackpots.ContainsKey(template.Id))
                    {
                        _jackpots[template.Id].AssignGame(game.GameId, template);
                        assigned = true;
                    }
                }

                // A fresh JackpotGame replaces the old object; a game matching no current jackpot
                // is removed.
                if (assigned)
                {
                    jpGame = new JackpotGame(game);
                    jpGame.AssignJackpots(_jackpots);
                    _jackpotGames[game.GameId] = jpGame;
                }
                else
                {
                    RemoveJackpotGame(game.GameId);
                }
            }

            foreach (var gameId in gamesToRemove)
            {
                RemoveJackpotGame(gameId);
            }

            Notify();
        }

        /// <summary>
        /// Statuses for unknown templates are ignored. With shouldTryRemove and no gameId, any
        /// jackpot missing from the batch is removed entirely: jackpots 1, 2, 3 with statuses for 1
        /// and 3 removes 2. With a gameId, only that game's links to missing templates are cut.
        /// </summary>
        public void Update(IEnumerable<IJackpotStatus> statuses, int? gameId = null, bool shouldTryRemove = true)
        {
            // Materialised once because the statuses are enumerated several times.
            var allStatuses = statuses as IList<IJackpotStatus> ?? statuses.ToList();

            var validStatuses = allStatuses.Where(item => _jackpots.ContainsKey(item.TemplateId));
            foreach (var status in validStatuses)
            {
                _jackpots[status.TemplateId].Update (status);
            }
            
            if (shouldTryRemove)
            {
                if (gameId == null)
                {
                    var statusTemplates = allStatuses.Select (item => item.TemplateId);
                    // ToArray snapshots the keys, since RemoveJackpots deletes from _jackpots
                    // inside the loop.
                    foreach (var templateId in _jackpots.Keys.Where (arg => !statusTemplates.Contains (arg)).ToArray ())
                    {
                        RemoveJackpots (templateId);
                    }
                }
                else
                {
                    JackpotGame jpg;
                    if (_jackpotGames.TryGetValue (gameId.Value, out jpg))
                    {
                        var statusTemplates = allStatuses.Select(item => item.TemplateId);
                        foreach (var templateId in jpg.Templates.Where(arg => !statusTemplates.Contains(arg)).ToArray())
                        {
                            RemoveJackpotFromGame (gameId.Value, templateId);
                        }
                    }
                }
            }

            // A known gameId narrows the notification to that game's tiers.
            Notify(gameId);
        }

		/// <summary>
		/// A single status never prunes, and notifies only when its template is known.
		/// </summary>
		public void Update(IJackpotStatus status)
		{
			if (_jackpots.ContainsKey(status.TemplateId))
            {
                _jackpots[status.TemplateId].Update(status);
                Notify ();
            }
		}

        public void Update(IEnumerable<IJackpotWin> wins)
        {
            // Wins do not trigger Notify.
            _userWins.AddWins(wins);
        }

        public void UpdateWinningJackpot(IJackpotStatus status)
        {
            if (_jackpots.ContainsKey(status.TemplateId))
            {
                _jackpots[status.TemplateId].UpdateWinningJackpot(status);
                Notify ();
            }
        }
        #endregion

        #region IJackpotsReader

        /// <summary>
        /// Keeps jackpots whose Games include every given game id: Except yields the ids missing
        /// from the jackpot. An empty game list matches every jackpot.
        /// </summary>
        public IEnumerable<IJackpot> GetCommonJackpots(IEnumerable<IGameConfiguration> games)
        {
            return from jackpot in _jackpots.Values
                   where System.Linq.Enumerable.Any(System.Linq.Enumerable.Except(games.Select(arg => arg.GameId), jackpot.Games.Keys)) == false
                   select jackpot;
        }

        public IEnumerable<IRequirement> GetRequirements(int templateId, int tierPosition = 0)
        {
            Jackpot jackpot;
            if (_jackpots.TryGetValue(templateId, out jackpot))
            {
                // Mini jackpots always use position 0, whatever tierPosition says.
                return jackpot
                    .GetTier(jackpot.Template.Type == JackpotTemplateType.MiniJackpot ? 0 : tierPosition)
                    .Requirements;
            }

            // An unknown template gets a shared empty array rather than null.
            return EmptyRequirements;
        }

        private static readonly IEnumerable<IRequirement> EmptyRequirements = new IRequirement[0];

        #endregion

        #region Private Methods

        /// <summary>
        /// Unknown games are ignored; otherwise the link is cut, and a jackpot left with no games
        /// is removed and reported.
        /// </summary>
        private void RemoveJackpotFromGame(int gameId, int templateId)
        {
            JackpotGame jpg;
            if (!_jackpotGames.TryGetValue(gameId, out jpg))
            {
                return;
            }

            TryRemoveJackpotFromGame(gameId, templateId);

            if (_jackpots.ContainsKey(templateId) && !_jackpots[templateId].HasGames)
            {
                Jackpot jp;
                Action<IJackpot> notif = JackpotRemoved;
                if (_jackpots.TryGetValue(templateId, out jp) && _jackpots.Remove(templateId) && notif != null)
                {
                    notif(jp);
                }
            }
        }

        /// <summary>
        /// Without subscribers no tier list is built; a null or unknown game id reports all tiers.
        /// </summary>
        private void Notify(int? gameId = null)
        {
            var notifier = JackpotsUpdated;
            if (notifier == null)
            {
                return;
            }
            if (gameId == null || !_jackpotGames.ContainsKey((int)gameId))
            {
                notifier(GetAllTiers());
            }
            else
            {
               notifier(_jackpotGames[(int)gameId].GetAllTiers());
            }
        }

        private bool TryRemoveJackpotFromGame(int gameId, int templateId)
        {
            // The indexer throws for an unknown game, so callers pass only known ids: one checks
            // first, the other iterates a key snapshot.
            var jpg = _jackpotGames[gameId];
            if (!jpg.HasTemplate(templateId))
            {
                return false;
            }

            if (_jackpots.ContainsKey(templateId))
            {
                jpg.RemoveJackpot(_jackpots[templateId]);
                _jackpots[templateId].UnassignGame(gameId);
            }
            else
            {
                jpg.RemoveJackpot(templateId);
            }

            // A game left with no templates is removed as well.
            if (!jpg.HasTemplates)
            {
                RemoveJackpotGame(jpg.GameId);
            }

            return true;
        }

        private void RemoveJackpots(int templateId)
        {
            // The key snapshot is needed because TryRemoveJackpotFromGame may remove the current
            // game; it only ever removes that one, so later ids stay valid.
            var gameIds = _jackpotGames.Keys.ToArray();
            for (int i = gameIds.Length - 1; i >= 0; --i)
            {
                TryRemoveJackpotFromGame (gameIds[i], templateId);
            }

            var notif = JackpotRemoved;
            Jackpot jackpot;
            if (_jackpots.TryGetValue (templateId, out jackpot) && _jackpots.Remove (templateId) && notif != null)
            {
                notif (jackpot);
            }
        }

        private void RemoveJackpotGame(int gameId)
        {
            var notif = JackpotGameRemoved;
            JackpotGame jpGame;
            // JackpotGameRemoved fires only when the game was really present and removed.
            if (_jackpotGames.TryGetValue(gameId, out jpGame) && _jackpotGames.Remove(gameId) && notif != null)
            {
                notif(jpGame);
            }
        }

        #endregion
    }
}
