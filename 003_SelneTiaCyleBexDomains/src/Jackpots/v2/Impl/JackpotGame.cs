/*
 * Sorts a game's jackpots into in-game progressive and bolt-on sets and answers queries about
 * their tiers, wager ranges, types and links. AssignJackpots fills both maps from the game
 * configuration and sets IsSinglePlayerGame, so it must run before the queries return anything
 * useful. Tier lookups choose templates by comparing a bet against each template's MinWager and
 * MaxWager. Removal goes through both maps and raises JackpotRemoved for each entry actually
 * removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Jackpots.v2.Impl {
  internal class JackpotGame : IJackpotGame {
    /// <summary>
    /// Supplies GameJackpotTemplates, whose ids decide which offered jackpots this game keeps.
    /// </summary>
    private IGameConfiguration _gameConfiguration;

    /// <summary>
    /// Keyed by template id; a jackpot goes into this map or the in-game map, never both.
    /// </summary>
    private readonly IDictionary<int, Jackpot> _boltOnJackpots =
      new Dictionary<int, Jackpot>();

    private readonly IDictionary<int, Jackpot> _inGameProgressiveJackpots
      = new Dictionary<int, Jackpot>();

    public JackpotGame(IGameConfiguration game) {
      _gameConfiguration = game;
    }

    #region Implementation of IJackpotGame

    public event Action<IJackpot> JackpotRemoved;

    /// <summary>
    /// Ids listed in the configuration but absent from the argument are skipped, and entries from
    /// earlier calls are not cleared. IsSinglePlayerGame starts true only when at least one
    /// template is configured, then stays true only while every found jackpot is InGameStandard or
    /// InGameUnlinked.
    /// </summary>
    public void AssignJackpots(IDictionary<int, Jackpot> jackpots) {
      IsSinglePlayerGame = _gameConfiguration.GameJackpotTemplates.Count > 0;
      foreach (var gameJackpot in _gameConfiguration.GameJackpotTemplates) {
        Jackpot jackpot;
        if (jackpots.TryGetValue(gameJackpot.Id, out jackpot)) {
          IsSinglePlayerGame &= IsSinglePlayerJackpot(jackpot.Template.Type);
          if (IsInGameProgressive(jackpot.Template.Type)) {
            _inGameProgressiveJackpots[gameJackpot.Id] = jackpot;
          } else {
            _boltOnJackpots[gameJackpot.Id] = jackpot;
          }
        }
      }
    }

    /// <summary>
    /// Chooses one template per tier position. It prefers the affordable template with the highest
    /// MinWager, and otherwise the cheapest template above the bet. Example: A (MinWager 10, tiers
    /// 0,1) and B (MinWager 50, tiers 0,1,2) at bet 20 give positions 0 and 1 from A and position 2
    /// from B. The default bet lets every template qualify in the first pass.
    /// </summary>
    public ICollection<ITier> GetInGameProgressiveTiers(long betLevel = long.MaxValue) {
      var tierMap = new Dictionary<int, int>();

      foreach (var pair in
        from arg in _inGameProgressiveJackpots.Values
        where arg.Template.MinWager <= betLevel
        from tier in ((IInGameProgressiveJackpotTemplate) arg.Template).Tiers
        select new {Position = tier.Position, TemplateId = arg.Template.Id}) {
        // The strict comparison keeps the first template seen when two templates share a MinWager.
        if (!tierMap.ContainsKey(pair.Position) ||
            (_inGameProgressiveJackpots[pair.TemplateId].Template.MinWager >
             _inGameProgressiveJackpots[tierMap[pair.Position]].Template.MinWager)) {
          tierMap[pair.Position] = pair.TemplateId;
        }
      }

      // ToList runs the tierMap filter before the loop adds anything. Several unaffordable
      // templates can therefore still compete for the same position, which the lower-MinWager test
      // below settles.
      foreach (var pair in
        (from arg in _inGameProgressiveJackpots.Values
         where arg.Template.MinWager > betLevel
         from tier in ((IInGameProgressiveJackpotTemplate) arg.Template).Tiers
         where !tierMap.ContainsKey(tier.Position)
         select new {Position = tier.Position, TemplateId = arg.Template.Id}).ToList()) {
        if (!tierMap.ContainsKey(pair.Position) ||
            (_inGameProgressiveJackpots[pair.TemplateId].Template.MinWager <
             _inGameProgressiveJackpots[tierMap[pair.Position]].Template.MinWager)) {
          tierMap[pair.Position] = pair.TemplateId;
        }
      }

      // The SortedList returns the tiers ordered by position.
      var tiers = new SortedList<int, ITier>();

      foreach (var pair in tierMap) {
        tiers.Add(pair.Key, _inGameProgressiveJackpots[pair.Value].GetTier(pair.Key));
      }
      return tiers.Values;
    }

    /// <summary>
    /// Returns tier 0 of the single-player bolt-on that GetBoltOnJackpot picks, or null if it picks
    /// none.
    /// </summary>
    public ITier GetSingleTierJackpot(long totalBet = Int64.MaxValue) {
      var jackpot = GetBoltOnJackpot(JackpotTemplateType.SinglePlayer, totalBet);
      if (jackpot == null) return null;
      return jackpot.GetTier(0);
    }

    /// <summary>
    /// Returns an empty list, not null, when no multi-level progressive matches the bet.
    /// </summary>
    public ICollection<ITier> GetMultiLevelProgressiveTiers(long totalBet = Int64.MaxValue) {
      var tiers = new List<ITier>();
      var jackpot = GetBoltOnJackpot(JackpotTemplateType.MultiLevelProgressive, totalBet);
      if (jackpot != null) {
        foreach (var tier in jackpot) {
          tiers.Add(tier);
        }
      }

      return tiers;
    }

    public bool HasTemplate(int templateId) {
      return
        _inGameProgressiveJackpots.ContainsKey(templateId) || _boltOnJackpots.ContainsKey(templateId);
    }

    public bool IsLightningLinkGame {
      get {
        return
          _inGameProgressiveJackpots.Values.Where(
                                                  jackpot =>
                                                  jackpot.IsLinked && jackpot.Template.Type == JackpotTemplateType.InGameLinked).
            Any();
      }
    }

    public bool IsSinglePlayerGame { get; private set; }

    public bool HasInGameProgressives {
      get { return _inGameProgressiveJackpots.Count > 0; }
    }

    public bool HasBoltOnJackpots {
      get { return _boltOnJackpots.Count > 0; }
    }

    public int GameId {
      get { return _gameConfiguration.GameId; }
    }

    /// <summary>
    /// A bet qualifies when it lies within MinWager and MaxWager, bounds included, of any jackpot
    /// in either set.
    /// </summary>
    public bool HasQualifyingJackpots(long betLevel) {
      return (HasQualifyingJackpot(_inGameProgressiveJackpots.Values, betLevel) || HasQualifyingJackpot(_boltOnJackpots.Values, betLevel));
    }

    /// <summary>
    /// Searches only the map that a jackpot of this type would have been stored in.
    /// </summary>
    public bool HasJackpotsOfType(JackpotTemplateType type) {
      return IsInGameProgressive(type)
               ? HasJackpotsOfType(type, _inGameProgressiveJackpots.Values)
               : HasJackpotsOfType(type, _boltOnJackpots.Values);
    }

    /// <summary>
    /// Lists in-game tiers before bolt-on tiers.
    /// </summary>
    public ICollection<ITier> GetAllTiers() {
      var tiers = new List<ITier>();
      foreach (var jackpot in _inGameProgressiveJackpots.Values) {
        tiers.AddRange(jackpot);
      }

      foreach (var jackpot in _boltOnJackpots.Values) {
        tiers.AddRange(jackpot);
      }

      return tiers;
    }

    public void RemoveJackpot(IJackpot jackpot) {
      RemoveJackpot(jackpot.Template.Id);
    }

    /// <summary>
    /// The id is tried in both maps, so the event can fire once for each map that held it.
    /// </summary>
    public void RemoveJackpot(int templateId) {
      RemoveJackpot(_inGameProgressiveJackpots, templateId);
      RemoveJackpot(_boltOnJackpots, templateId);
    }

    private void RemoveJackpot(IDictionary<int, Jackpot> collection, int id) {
      Jackpot jackpot;
      if (collection.TryGetValue(id, out jackpot)) {
        // The local copy avoids a subscriber change between the null check and the call. The event
        // fires only when Remove succeeds.
        var handler = JackpotRemoved;
        if (collection.Remove(id) && (handler != null)) {
          handler(jackpot);
        }
      }
    }

    public bool HasTemplates {
      get { return (_inGameProgressiveJackpots.Count + _boltOnJackpots.Count) > 0; }
    }

    public IEnumerable<int> Templates {
      // The concatenation is lazy, so enumerating it later reflects jackpots removed in the
      // meantime.
      get { return _inGameProgressiveJackpots.Keys.Concat(_boltOnJackpots.Keys); }
    }

    public bool IsLinked {
      get { return JackpotIterator.FirstOrDefault(arg => arg.Template.LinkType != LinkType.None) != null; }
    }

    public bool HasLink(LinkType linkType) {
      return
        JackpotIterator.FirstOrDefault(
                                       arg =>
                                       arg.Template.LinkType == linkType) != null;
    }

    #endregion

    #region Private Methods

    private static bool IsInGameProgressive(JackpotTemplateType type) {
      return (type == JackpotTemplateType.InGameStandard) ||
             (type == JackpotTemplateType.InGameLinked) ||
             (type == JackpotTemplateType.InGameUnlinked);
    }

    private static bool HasJackpotsOfType(JackpotTemplateType type, IEnumerable<Jackpot> jackpots) {
      return jackpots.FirstOrDefault(arg => arg.Template.Type == type) != null;
    }

    /// <summary>
    /// With the default bet, this picks the matching jackpot with the highest MinWager and ignores
    /// MaxWager. Otherwise it takes the first match, in dictionary order, whose range contains the
    /// bet. Example: ranges 0–100 and 100–500 at bet 150 select the second.
    /// </summary>
    private IJackpot GetBoltOnJackpot(JackpotTemplateType type, long totalBet = long.MaxValue) {
      return
        totalBet == (long.MaxValue)
          ? _boltOnJackpots.Values.Where(arg => arg.Template.Type == type).OrderByDescending(arg => arg.Template.MinWager).
              FirstOrDefault()
          : _boltOnJackpots.Values.FirstOrDefault(
                                                  arg =>
                                                  arg.Template.Type == type && arg.Template.MinWager <= totalBet &&
                                                  !(totalBet > arg.Template.MaxWager));
    }

    private static bool HasQualifyingJackpot(IEnumerable<Jackpot> jackpots, long betLevel) {
      return jackpots.FirstOrDefault(arg => (arg.Template.MinWager <= betLevel) && !(betLevel > arg.Template.MaxWager)) != null;
    }

    private static bool IsSinglePlayerJackpot(JackpotTemplateType type) {
      return type == JackpotTemplateType.InGameStandard || type == JackpotTemplateType.InGameUnlinked;
    }

    /// <summary>
    /// Yields in-game jackpots first, then bolt-ons, reading the maps lazily on each enumeration.
    /// </summary>
    private IEnumerable<Jackpot> JackpotIterator {
      get {
        foreach (var pair in _inGameProgressiveJackpots) {
          yield return pair.Value;
        }

        foreach (var pair in _boltOnJackpots) {
          yield return pair.Value;
        }
      }
    }

    #endregion
  }
}
