/*
 * Keeps the tournaments built from templates, indexed by template id and by game id, and reports
 * changes through TournamentsAdded, TournamentsRemoved and Updated. Init must run first: it checks
 * the user, syncs the tournament set with the templates, then calls the games-configuration
 * Update, which links tournaments to games and raises one Updated for everything gathered in the
 * shared _updated list. The ITournamentData overloads later update or disqualify tournaments
 * without touching the game index. Wins live in a separate consumable collection whose add event
 * is exposed as WinsAdded.
 */
using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.Core.Types;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.DataContracts.Tournaments;
using SelneTia.CyleBex.Domains.Tournaments.Extensions;
using SelneTia.CyleBex.Domains.Tournaments.Impl;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SelneTia.CyleBex.Domains.Tournaments
{
	public class TournamentsManager : ITournamentsManager
	{
		private readonly ITime _time;
		private readonly IDeferredCallFactory _deferredCallFactory;
		/// <summary>
		/// Wins are kept apart from tournaments; WinsAdded and TournamentWins both read this one
		/// collection.
		/// </summary>
		private readonly IConsumableCollection<ITournamentWin> _winCollection = new WinCollection();

		/// <summary>
		/// Gathers tournaments changed during Init and the games-configuration Update. It is
		/// created in Init, so that Update needs Init to have run, and it is replaced after Updated
		/// fires. A tournament can appear in it more than once.
		/// </summary>
		private ICollection<ITournament> _updated;
		/// <summary>
		/// Game id to (template id to tournament); a game entry is dropped once it holds no
		/// tournaments.
		/// </summary>
		private readonly IDictionary<int, IDictionary<int, ITournamentWritable>> _gameIdToTournaments = new Dictionary<int, IDictionary<int, ITournamentWritable>>();
		private IDictionary<int, ITournamentWritable> _tournaments = new Dictionary<int, ITournamentWritable>();

		public IEnumerator<ITournament> GetEnumerator()
		{
			foreach (var item in _tournaments)
			{
				yield return item.Value;
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public event Action<IEnumerable<ITournament>> TournamentsRemoved;
		public event Action<IEnumerable<ITournament>> TournamentsAdded;
		public event Action<IEnumerable<ITournament>> Updated;

		public IEnumerable<ITournament> GetAllTournamentsForGame(IGameConfiguration game)
		{
			if (game == null || !_gameIdToTournaments.ContainsKey(game.GameId))
			{
				return Enumerable.Empty<ITournament>();
			}

			return _gameIdToTournaments[game.GameId].Values;
		}

		public int GetId(ITournament tournament)
		{
			// Only instances implementing ITournamentWritable are accepted; any other ITournament
			// makes the cast throw InvalidCastException.
			return ((ITournamentWritable)tournament).TemplateId;
		}

		public IConsumableCollection<ITournamentWin> WinCollection => _winCollection;

		public event Action<IEnumerable<ITournamentWin>> WinsAdded
		{
			add { WinCollection.ConsumablesAdded += value; }
			remove { WinCollection.ConsumablesAdded -= value; }
		}

		public IEnumerable<ITournamentWin> TournamentWins => _winCollection;

		public IEnumerable<ITournament> GetQualifiedTournamentsForGame(IGameConfiguration game)
		{
			return GetAllTournamentsForGame(game).Where(t => t.HasQualified);
		}

		public long GetHighestPotForGame(IGameConfiguration game)
		{
			if (game == null || !_gameIdToTournaments.ContainsKey(game.GameId) || _gameIdToTournaments[game.GameId].Count == 0)
			{
				// -1 means no such game or no tournaments for it, the same value GetHighestPot
				// gives for an empty set.
				return -1;
			}

			return GetHighestPot(_gameIdToTournaments[game.GameId].Values);
		}

		public IEnumerable<ITournament> QualifiedTournaments => _tournaments.Values.Where(t => t.HasQualified).Cast<ITournament>();

		public long GetHighestPot()
		{
			return GetHighestPot(_tournaments.Values);
		}

		private long GetHighestPot(IEnumerable<ITournamentWritable> tournaments)
		{
			// Starts at -1 so an empty set gives -1; for pots 5, 12 and 7 the loop keeps 5, then
			// 12, and returns 12.
			var highest = -1L;
			foreach (var t in tournaments)
			{
				if (highest < t.HighestPotAmount)
				{
					highest = t.HighestPotAmount;
				}
			}

			return highest;
		}

		public TournamentsManager(ITime time, IDeferredCallFactory deferredCallFactory)
		{
			_time = time;
			_deferredCallFactory = deferredCallFactory;
		}

		public void Init(IEnumerable<ITournamentTemplate> templates, IGamesConfiguration gamesConfig, IPlayer user)
		{
			// Throws ArgumentException for a missing user or empty PlatformAccountId before any
			// tournament state changes.
			Update(user);

			_updated = new List<ITournament>();

			var tournamentsAdded = new List<ITournament>();
			// Starts with every known tournament; each template still present is crossed off
			// below, leaving only the ones to drop.
			var tournamentsToBeRemoved = _tournaments.Values.ToList();
			
			foreach (var template in templates)
			{
				if (template == null)
				{
					continue;
				}

				var id = template.TemplateId;

				if (!_tournaments.ContainsKey(id))
				{
					_tournaments[id] = new Tournament(_time, template, _deferredCallFactory);
					tournamentsAdded.Add(_tournaments[id]);
				}
				else
				{
					_tournaments[id].UpdateTemplate(template);
					_updated.Add(_tournaments[id]);
				}

				tournamentsToBeRemoved.Remove(_tournaments[id]);
			}

			foreach (var tournament in tournamentsToBeRemoved)
			{
				_tournaments.Remove(tournament.TemplateId);
				foreach (var game in tournament.AssignedGames)
				{
					_gameIdToTournaments[game.GameId].Remove(tournament.TemplateId);
				}
			}

			if (tournamentsAdded.Any())
			{
				TournamentsAdded?.Invoke(tournamentsAdded);
			}

			if (tournamentsToBeRemoved.Any())
			{
				// Removed tournaments are disposed before TournamentsRemoved is raised, so
				// handlers receive disposed objects.
				tournamentsToBeRemoved.ForEach(t =>
				{
					t.Dispose();
				});
				TournamentsRemoved?.Invoke(tournamentsToBeRemoved.Cast<ITournament>());
			}
			
			// Runs last so new tournaments exist before game assignment, and so template updates
			// already in _updated go out in the same Updated event.
			Update(gamesConfig);
		}
		
		public void Update(IGamesConfiguration gamesConfig)
		{
			if (gamesConfig == null)
			{
				return;
			}

			foreach (var game in gamesConfig.Games.Values)
			{
				if (game == null)
				{
					continue;
				}

				if (!_gameIdToTournaments.ContainsKey(game.GameId))
				{
					_gameIdToTournaments[game.GameId] = new Dictionary<int, ITournamentWritable>();
				}

				foreach (var templateId in game.TournamentsTemplateId)
				{
					if (_tournaments.ContainsKey(templateId))
					{
						_tournaments[templateId].AssignToGame(game);
						_updated.Add(_tournaments[templateId]);
						_gameIdToTournaments[game.GameId][templateId] = _tournaments[templateId];
					}
				}
			}

			var keysToBeRemoved = new List<int>();
			// Unlinks tournaments from games that no longer list them; a game missing from the
			// config loses all of its tournaments. Empty game keys are only collected here and
			// removed after the loop, because removing from the outer dictionary while enumerating
			// it would throw.
			foreach (var pair in _gameIdToTournaments)
			{
				var tournamentsToBeRemovedFromGame = gamesConfig.Games.ContainsKey(pair.Key) ? pair.Value.Keys.Except(gamesConfig.Games[pair.Key].TournamentsTemplateId).ToList() : pair.Value.Keys.ToList();
				foreach (var templateId  in tournamentsToBeRemovedFromGame)
				{
					_tournaments[templateId].RemoveFromGame(pair.Key);
					pair.Value.Remove(templateId);
					_updated.Add(_tournaments[templateId]);
				}

				if (pair.Value.Count == 0)
				{
					keysToBeRemoved.Add(pair.Key);	
				}
			}

			foreach (var key in keysToBeRemoved)
			{
				_gameIdToTournaments.Remove(key);
			}

			if (_updated.Any())
			{
				Updated?.Invoke(_updated);
				_updated = new List<ITournament>();
			}
		}

		public void UpdateGroups(int templateId, IEnumerable<IGroup> groups)
		{
			// Unknown template ids are ignored.
			if (!_tournaments.ContainsKey(templateId))
			{
				return;
			}

			_tournaments[templateId].UpdateGroups(groups);
		}
		
		public void Update(IEnumerable<ITournamentData> updates, int? currentGameId = null)
		{
			if (updates == null)
			{
				return;
			}
			
			var updated = new List<ITournament>();
			// Candidates for disqualification: all tournaments when no game id is given, otherwise
			// only those indexed under that game, and none if the game is unknown.
			var outdated = currentGameId == null ? _tournaments.ToDictionary(x => x.Key, x => x.Value) : _tournaments.Where(x => _gameIdToTournaments.ContainsKey(currentGameId.Value) && _gameIdToTournaments[currentGameId.Value].ContainsKey(x.Key)).ToDictionary(x => x.Key, x => x.Value);
			foreach (var update in updates)
			{
				var template = update?.Template;
				if (template == null || !_tournaments.ContainsKey(template.TemplateId))
				{
					continue;
				}
				
				var tournament = _tournaments[template.TemplateId];
				tournament.Update(update);
				
				updated.Add(tournament);
				outdated.Remove(tournament.TemplateId);
			}
			
			// Example: tournaments 1, 2 and 3, with game 7 holding 1 and 2; an update for 1 with
			// currentGameId 7 disqualifies 2 and leaves 3 alone. Disqualified tournaments are not
			// part of the Updated payload.
			foreach (var tournament in outdated.Values)
			{
				tournament.Disqualify();
			}
			
			if (!updated.Any())
			{
				return;
			}
			
			Updated?.Invoke(updated);
		}

		public void UpdateSingle(IEnumerable<ITournamentData> updates, int templateId)
		{
			if (!_tournaments.ContainsKey(templateId))
			{
				return;
			}

			// Takes the first update for templateId; without one, templateId's tournament is
			// disqualified.
			var update = updates.FirstOrDefault(t => t?.Template != null && t.Template.TemplateId == templateId);
			
			ITournamentWritable tournament;
			if (update == null)
			{
				tournament = _tournaments[templateId];
				tournament.Disqualify();
			}
			else
			{
				tournament = _tournaments[update.Template.TemplateId];
				tournament.Update(update);
			}
			
			// Unlike the batch Update, Updated fires here even when the tournament was
			// disqualified.
			Updated?.Invoke(new[] { tournament });
		}

		private void Update(IPlayer user)
		{
			if (user == null || string.IsNullOrEmpty(user.PlatformAccountId))
			{
				throw new ArgumentException("Invalid user: " + user?.PlatformAccountId);
			}

			user.SetUser();
		}
	}
}
