/*
 * Keeps jackpot templates, the games that carry them and the set of templates shared by several
 * games, and raises events when tiers change or when a game or template is dropped. Init builds
 * the jackpot map, carrying over the status of ids already known, and then calls Update(games),
 * which rebuilds the game and link maps from scratch. Status updates go to the jackpots, and the
 * batch overload can then drop templates missing from the batch, either everywhere or from one
 * game. Most update paths end in Notify, which hands listeners all tiers, deduplicated by hash, or
 * one game's tiers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SelneTia.CyleBex.Domain.Jackpots.v2.Impl;
using SelneTia.CyleBex.Domain.Jackpots.Impl;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domain.Jackpots.v2
{
  public class JackpotManager
  {
    public event Action<IJackpotGame> JackpotGameRemoved;
    public event Action TemplateRemoved;
    public event Action<ICollection<IJackpotGameTier>> JackpotsUpdated;

    /// <summary>
    /// Only games with at least one known template are stored, so a game whose templates are all
    /// unknown gives false here.
    /// </summary>
    public bool TryGetJackpotGame(int gameId, out IJackpotGame jackpotGame)
    {
      jackpotGame = null;
      if ( _jackpotGames.ContainsKey(gameId) )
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
      IJackpot jackpot = GetJackpot(templateId);
      if (jackpot == null)
      {
        return null;
      }

      // Only these three template types yield tiers, and any other type returns null. The tier
      // returned is the first with a matching position, or null if none matches.
      switch (jackpot.Template.Type)
      {
        case JackpotTemplateType.InGameProgressive:
        case JackpotTemplateType.LightningLink:
          IInGameProgressiveJackpotTemplate standardTemplate = jackpot.Template as IInGameProgressiveJackpotTemplate;
          return standardTemplate.Tiers.FirstOrDefault(arg => arg.Position == position);
        case JackpotTemplateType.MultiTierInGameProgressive:
          IJackpotMultiTierTemplate mtjTemplate = jackpot.Template as IJackpotMultiTierTemplate;
          return mtjTemplate.Tiers.FirstOrDefault(arg => arg.Position == position);
      }

      return null;
    }

    public ICollection<IJackpotGameTier> GetAllTiers()
    {
      // Keying by Hash makes a tier shared by linked games appear once, and the last one seen
      // wins.
      var uniqueTiers = new Dictionary<string, IJackpotGameTier>();

      foreach(var jackpotGameTier in _jackpotGames.Values.SelectMany(
          arg => arg.GetAllTiers()))
      {
        uniqueTiers[jackpotGameTier.Hash] = jackpotGameTier;
      }

      return uniqueTiers.Values;
    }

    public bool IsTemplateLinked(int templateId)
    {
      return _linkedGames.ContainsKey(templateId);
    }

    public bool IsLightningLinkTemplate(int templateId)
    {
      // This needs the template to be shared, which after Update means at least two games carry
      // it.
      return _jackpots.ContainsKey(templateId) && _jackpots[templateId].Template.Type == JackpotTemplateType.LightningLink && _linkedGames.ContainsKey(templateId);
    }

    public IJackpotWinCollection UserWins
    {
      get { return _userWins; }
    }

    public void Init(IEnumerable<IJackpotTemplate> templates, IEnumerable<IGameConfiguration> games)
    {
      var jackpots = new Dictionary<int, Jackpot>();

      foreach (var template in templates)
      {
        // Each template gets a fresh Jackpot but keeps the previous status for the same id, so
        // re-initialising does not lose current values. Templates missing from the list are
        // dropped.
        jackpots[template.Id] = new Jackpot(template);
        if (_jackpots.ContainsKey(template.Id))
        {
          jackpots[template.Id].Update(_jackpots[template.Id].Status);
        }
      }

      _jackpots = jackpots;
      Update(games);
    }

    public void Update(IEnumerable<IGameConfiguration> games)
    {
      // Both maps are rebuilt, so games missing from the list disappear without raising
      // JackpotGameRemoved.
      _jackpotGames = new Dictionary<int, JackpotGame>();
      _linkedGames = new Dictionary<int, IList<JackpotGame>>();

      foreach (var game in games)
      {
        JackpotGame jackpotGame = new JackpotGame(game);

        // The Select records each known template id against this game in _linkedGames.
        // ToDictionary forces it to run, and unknown ids are filtered out first.
        var jackpots = game.
          JackpotTemplateIds
          .Where(arg => _jackpots.ContainsKey(arg))
          .Select(arg =>
          {
            if (!_linkedGames.ContainsKey(arg))
            {
              _linkedGames[arg] = new List<JackpotGame>();
            }

            _linkedGames[arg].Add(jackpotGame);
            return arg;
          })
          .ToDictionary(
            arg => arg, 
            arg => _jackpots[arg]);

        if (jackpots.Count > 0)
        {
          jackpotGame.AssignJackpots(jackpots);
          _jackpotGames[game.GameId] = jackpotGame;
        }
      }

      // Only templates carried by two or more games stay linked, and each of those games is told.
      // For example, template 7 in games 1 and 2 stays, while template 8 in game 3 alone is
      // dropped from the map.
      _linkedGames = _linkedGames.Where(arg => arg.Value.Count > 1).Select(arg =>
      {
        foreach (JackpotGame jackpotGame in arg.Value)
        {
          jackpotGame.LinkTemplate(arg.Key);
        }
        return arg;
      }).ToDictionary(arg => arg.Key, arg => arg.Value);

      Notify();
    }

    /// <summary>
    /// Statuses for unknown templates are ignored. With shouldTryRemove false, nothing is removed.
    /// </summary>
    public void Update(IEnumerable<IJackpotStatus> statuses, int? gameId = null, bool shouldTryRemove = true)
    {
      foreach(var status in statuses.Where(item => _jackpots.ContainsKey(item.TemplateId)))
      {
        _jackpots[status.TemplateId].Update(status);
      }

      if (shouldTryRemove)
      {
        // With no gameId, known templates absent from the batch are removed everywhere. For
        // example, jackpots {1,2,3} with statuses for 1 and 3 removes template 2.
        if (!gameId.HasValue)
        {
          var statusTemplates = statuses.Select(arg => arg.TemplateId);

          // The ids are copied because RemoveTemplate changes _jackpots during the loop.
          var missingTemplates = _jackpots.Keys.Where(arg => !statusTemplates.Contains(arg)).ToArray();

          foreach (var missingTemplate in missingTemplates)
          {
            RemoveTemplate(missingTemplate);
          }
        }
        else
        {
          // With a gameId, only that game's templates absent from the batch are taken off that
          // game.
          JackpotGame jackpotGame;

          if (_jackpotGames.TryGetValue(gameId.Value, out jackpotGame))
          {
            var statusTemplates = statuses.Select(arg => arg.TemplateId);
            var missingTemplates = jackpotGame.Templates.Where(arg => !statusTemplates.Contains(arg)).ToArray();

            foreach (var missingTemplate in missingTemplates)
            {
              RemoveJackpotFromGame(gameId.Value, missingTemplate);
            }
          }
        }
      }

      Notify(gameId);
    }

    public void Update(IJackpotStatus status)
    {
      if (_jackpots.ContainsKey(status.TemplateId))
      {
        _jackpots[status.TemplateId].Update(status);
        Notify();
      }
    }

    /// <summary>
    /// Wins are stored but do not call Notify.
    /// </summary>
    public void Update(IEnumerable<IJackpotWin> wins)
    {
      _userWins.AddWins(wins);
    }

    public void UpdateWinningJackpot(IJackpotStatus status)
    {
      if (_jackpots.ContainsKey(status.TemplateId))
      {
        _jackpots[status.TemplateId].UpdateWinningJackpot(status);
        Notify();
      }
    }

    private void RemoveJackpotFromGame(int gameId, int templateId)
    {
      JackpotGame jackpotGame;
      if (!_jackpotGames.TryGetValue(gameId, out jackpotGame))
      {
        return;
      }

      // A linked template is detached from this game only, so other games keep it. An unlinked one
      // is carried by this game alone, so the whole template is removed.
      if (jackpotGame.HasLinkedTemplate(templateId))
      {
        UnlinkJackpotGame(jackpotGame, templateId);
        TryRemoveTemplateFromJackpotGame(gameId, templateId);
      }
      else
      {
        RemoveTemplate(templateId);
      }
    }

    private void Notify(int? gameId = null)
    {
      var handler = JackpotsUpdated;
      if (handler != null)
      {
        // If the game was removed meanwhile, listeners get all tiers instead.
        if (!gameId.HasValue || !_jackpotGames.ContainsKey(gameId.Value))
        {
          handler(GetAllTiers());
        }
        else
        {
          handler(_jackpotGames[gameId.Value].GetAllTiers());
        }
      }
    }

    private void UnlinkJackpotGame(JackpotGame jackpotGame, int templateId)
    {
      _linkedGames[templateId].Remove(jackpotGame);

      // Once one game or none remains, the template is no longer shared. The remaining game is
      // unlinked and the entry is dropped, keeping only shared templates in the map.
      if (_linkedGames[templateId].Count <= 1)
      {
        foreach (JackpotGame linkedJackpotGame in _linkedGames[templateId])
        {
          linkedJackpotGame.UnlinkTemplate(templateId);
        }

        _linkedGames.Remove(templateId);
      }
    }

    private bool TryRemoveTemplateFromJackpotGame(int gameId, int templateId)
    {
      // The indexer expects gameId to be present, and the callers pass ids taken from
      // _jackpotGames.
      var jackpotGame = _jackpotGames[gameId];

      if (!jackpotGame.HasTemplate(templateId))
      {
        return false;
      }

      jackpotGame.RemoveJackpot(_jackpots[templateId]);

      // Removal is tried only when the game has no templates left, and the event fires only if
      // that removal happened.
      var removedGame = !jackpotGame.HasTemplates && _jackpotGames.Remove(gameId);

      var handler = JackpotGameRemoved;
      if (removedGame && handler != null)
      {
        handler(jackpotGame);
      }

      return true;
    }

    private void RemoveTemplate(int templateId)
    {
      // The keys are copied because TryRemoveTemplateFromJackpotGame may remove games during the
      // loop.
      var jackpotGameIds = _jackpotGames.Keys.ToArray();
      for (var i = jackpotGameIds.Length - 1; i >= 0; i--)
      {
        TryRemoveTemplateFromJackpotGame(jackpotGameIds[i], templateId);
      }
      
      _linkedGames.Remove(templateId);

      var handler = TemplateRemoved;
      // TemplateRemoved fires only for a template that was known.
      if (_jackpots.Remove(templateId) && handler != null)
      {
        handler();
      }
    }

    private readonly JackpotWinCollection _userWins = new JackpotWinCollection();

    private IDictionary<int, Jackpot> _jackpots = new Dictionary<int, Jackpot>();
    private IDictionary<int, JackpotGame> _jackpotGames = new Dictionary<int, JackpotGame>();
    /// <summary>
    /// This maps each template id to the games sharing it, and after Update it holds only entries
    /// with two or more games.
    /// </summary>
    private IDictionary<int, IList<JackpotGame>> _linkedGames = new Dictionary<int, IList<JackpotGame>>();
  }
}
