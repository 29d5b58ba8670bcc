/*
 * Tracks animated ticker values for one jackpot, one tier per position, and rebuilds them from the
 * jackpot's template and status each time UpdateTiers is called. A single-level jackpot is held as
 * one tier at position 0, while in-game jackpots pair template tiers with status entries of the
 * same position. Each update sets a tier's target value and, for the interpolated types, an
 * interval from the current ticker value to that target. Tick then moves the ticker across the
 * interval as progress goes from 0 to 1. Existing tiers are reused across updates, so the ticker
 * continues from where it was last shown.
 */
namespace SelneTia.Framework.Mvp.Models.Jackpots {
  using System;
  using System.Collections.Generic;
  using System.Text;
  using SelneTia.CyleBex.DataContracts;
  using SelneTia.CyleBex.Domain.Jackpots;

  public class TickableJackpot : ITickableJackpot {
    public IJackpot Jackpot { get; private set; }
    public TickableJackpot(IJackpot jackpot) {
      Jackpot = jackpot;
      _tickableTiers = new Dictionary<int, ITickableTier>();
      UpdateTiers(jackpot);
    }
    
    /// <summary>
    /// Keyed by tier position; single-level jackpots use key 0.
    /// </summary>
    private Dictionary<int, ITickableTier> _tickableTiers { get; set; }

    public ICollection<ITickableTier> TickableTiers {
      get {
        // Returns a fresh list on each read, so callers iterate a snapshot rather than the
        // dictionary.
        if (_tickableTiers != null && _tickableTiers.Values != null) {
          return _tickableTiers.Values.ToList();
        }
        return null;
      }
    }

    public void UpdateTiers(IJackpot jackpot) {
      Jackpot = jackpot;
      // Jackpot types other than these three leave the tiers untouched; only the stored jackpot
      // reference changes.
      switch (jackpot.Template.Type) {
      case JackpotTemplateType.SingleLevelProgressive:
        CreateOrUpdateTier(0, JackpotTemplateType.SingleLevelProgressive, jackpot.Status.StartingFund, jackpot.Status.Value);
        break;
      case JackpotTemplateType.InGameProgressiveSinglePlay:
        // Both in-game types share the same matching logic and differ only in the template
        // interface their tiers come from.
        ICollection<IJackpotTier> tierTemplates = (jackpot.Template as IJackpotSapTemplate).Tiers;
        UpdateInGameJackpotTiers(tierTemplates, jackpot.Status.JackpotTierStatuses);
        break;
      case JackpotTemplateType.InGameProgressiveSinglePlayReconcilable:
        tierTemplates = (jackpot.Template as IJackpotWapTemplate).Tiers;
        UpdateInGameJackpotTiers(tierTemplates, jackpot.Status.JackpotTierStatuses);
        break;
      }
    }

    private void UpdateInGameJackpotTiers(ICollection<IJackpotTier> tierTemplates, ICollection<IJackpotTierStatus> tierStatuses) {
      int position;
      foreach (IJackpotTier tierTemplate in tierTemplates) {
        position = tierTemplate.Position;
        // A template tier with no status at its position is skipped, and only the first matching
        // status is used.
        foreach (IJackpotTierStatus tierStatus in tierStatuses) {
          if (tierStatus.Position == position) {
            CreateOrUpdateTier(position, tierTemplate.Type, tierStatus.StartingFund, tierStatus.Value);
            break;
          }
        }
      }
    }

    private void CreateOrUpdateTier(int position, JackpotTemplateType type, long startingFund, long value) {
      ITickableTier tickableTier;
      if (_tickableTiers.ContainsKey(position)) {
        tickableTier = _tickableTiers[position];
      } else {
        // A new tier starts its ticker at the starting fund; later updates keep the stored
        // starting fund and type.
        tickableTier = new TickableTier(type, startingFund, value);
        _tickableTiers[position] = tickableTier;
      }

      // The branch follows the jackpot's template type rather than the tier's own type, while Tick
      // below chooses by the tier's type.
      switch(Jackpot.Template.Type) {
      case JackpotTemplateType.SingleLevelProgressive:
        tickableTier.Value = value;
        // Example: ticker 900 and status value 1000 give start 900 and range 100; if the value
        // fell to 800, the start becomes 800 with range 0, so the ticker drops straight to it.
        tickableTier.IntervalStartValue = Math.Min(tickableTier.TickerValue, Jackpot.Status.Value);
        tickableTier.IntervalRange = tickableTier.Value - tickableTier.IntervalStartValue;
        break;
      case JackpotTemplateType.InGameProgressiveSinglePlay:
        tickableTier.Value = value;
        tickableTier.TickerValue = value;
        break;
      case JackpotTemplateType.InGameProgressiveSinglePlayReconcilable:
        tickableTier.Value = value;
        tickableTier.IntervalStartValue = Math.Min(tickableTier.TickerValue, tickableTier.Value);
        tickableTier.IntervalRange = tickableTier.Value - tickableTier.IntervalStartValue;
        break;
      }
    }

    public void Tick(double progress) {
      if (TickableTiers != null) {
        foreach (var tickableTier in TickableTiers) {
          if (tickableTier.Type == JackpotTemplateType.SingleLevelProgressive
          ||  tickableTier.Type == JackpotTemplateType.InGameProgressiveSinglePlayReconcilable) {
            // With start 900, range 100 and progress 0.425, the ticker shows 900 + ceil(42.5) =
            // 943.
            tickableTier.TickerValue = tickableTier.IntervalStartValue + (long)Math.Ceiling(tickableTier.IntervalRange * progress);
          } else if (tickableTier.Type == JackpotTemplateType.InGameProgressiveSinglePlay) {
            tickableTier.TickerValue = tickableTier.Value;
          }
        }
      }
    }

    public override string ToString() {
      StringBuilder sb = new StringBuilder();
       // Each tier is written as " > key:" followed by its position and " value:" followed by the
       // tier's own text, with no other separator.
       foreach (KeyValuePair<int, ITickableTier> kvp in _tickableTiers) {
        sb.Append(string.Format(" > key:{0} value:{1}", kvp.Key, kvp.Value.ToString()));
      }
      return sb.ToString();
    }
  }
  
  public class TickableTier : ITickableTier {
    public TickableTier(JackpotTemplateType type, long startingFund, long value) {
      Type = type;
      // The ticker begins at the starting fund, so the first interval animates up from it.
      StartingFund = TickerValue = startingFund;
      Value = value;
    }

    public JackpotTemplateType Type { get; private set; }
    public long StartingFund { get; private set; }
    public long Value { get; set; }
    public long TickerValue { get; set; }
    public long IntervalStartValue { get; set; }
    public long IntervalRange { get; set; }

    public override string ToString() {
      return string.Format("Type:{0} StartingFund:{1} Value:{2} TickerValue:{3} IntervalStartValue:{4} IntervalRange:{5}", Type.ToString(), StartingFund, Value, TickerValue, IntervalStartValue, IntervalRange);
    }
  }
}
