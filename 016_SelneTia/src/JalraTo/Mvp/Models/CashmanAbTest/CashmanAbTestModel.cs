/*
 * Holds client A/B-test flags. Initialize registers a parser for each known experiment name and
 * subscribes to init data. Each IInitData delivery runs the matching parser for every listed
 * experiment, which sets a bindable flag to true only when the experiment's value equals its
 * enabled string. The event-logger experiment also switches New Relic interactions on or off.
 * Reset puts both flags back to false and flushes their listeners.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Integration.NewRelic;
using SelneTia.Framework.Mvp;

namespace SelneTia.JalraTo.Mvp.Models.CashmanAbTest
{
	public class CashmanAbTestModel : Framework.Mvp.Model, ICashmanAbTestModel
	{
		private INewRelicService _newRelicServiceComponent;
		private IDictionary<string, Action<IAbTest>> _abTestParser;

		private const string ExperimentNameShopCoinDesign = "coin_store_design";
		private const string ExperimentNameShopCoinDesignIncluded = "v2_design";
		private readonly MutableBindableProperty<bool> _isAbTestCoinDesign = new MutableBindableProperty<bool>(false);

		private const string ExperimentNameEventLogger = "new_relic_activate_logs_on_client";
		private const string ExperimentNameEventLoggerIncluded = "enabled";
		private readonly MutableBindableProperty<bool> _isAbTestEventLogger = new MutableBindableProperty<bool>(false);

		protected virtual INewRelicService NewRelicServiceComponent
		{
			get
			{
				if (_newRelicServiceComponent == null)
				{
					_newRelicServiceComponent = CoreTechContext.NewRelic;
				}
				return _newRelicServiceComponent;
			}
		}

		protected override void Initialize()
		{
			// The parsers are built before subscribing, so the dictionary already exists when the
			// first init data arrives.
			CreateAbTestParsers();
			CoreTechContext.Router.Subscribe<IInitData>(OnInitData);
		}

		public override void Reset()
		{
			ResetAbTestShopCoinDesign();
			ResetAbTestEventLogger();
		}

		private void CreateAbTestParsers()
		{
			_abTestParser = new Dictionary<string, Action<IAbTest>>
			{
				{ExperimentNameShopCoinDesign, ParseAbTestShopCoinDesign},
				{ExperimentNameEventLogger, ParseAbTestEventLogger}
			};
		}

		private void OnInitData(IInitData initData)
		{
			foreach (IAbTest abTestData in initData.AbTesting)
			{
				// Experiment names without a parser are skipped. If a name repeats within one
				// list, the last entry decides the flag.
				if (_abTestParser.ContainsKey(abTestData.ExperimentName))
				{
					_abTestParser[abTestData.ExperimentName](abTestData);
				}
			}
		}
		public BindableProperty<bool> IsAbTestCoinDesign
		{
			get { return _isAbTestCoinDesign; }
		}

		private void ParseAbTestShopCoinDesign(IAbTest abTestData)
		{
			// This is an ordinal, case-sensitive match, so any other value, including null, sets
			// false.
			_isAbTestCoinDesign.Value = string.Equals(abTestData.Value, ExperimentNameShopCoinDesignIncluded);
		}

		private void ResetAbTestShopCoinDesign()
		{
			_isAbTestCoinDesign.Value = false;
			_isAbTestCoinDesign.FlushListeners();
		}

		public BindableProperty<bool> IsAbTestEventLogger
		{
			get { return _isAbTestEventLogger; }
		}

		private void ParseAbTestEventLogger(IAbTest abTestData)
		{
			var isAbTestEventLogger = string.Equals(abTestData.Value, ExperimentNameEventLoggerIncluded);
			// The service is configured before the flag changes, so listeners reacting to the flag
			// see interactions already set.
			NewRelicServiceComponent.AreInteractionsEnabled = isAbTestEventLogger;
			_isAbTestEventLogger.Value = isAbTestEventLogger;
		}

		private void ResetAbTestEventLogger()
		{
			_isAbTestEventLogger.Value = false;
			_isAbTestEventLogger.FlushListeners();
		}
	}
}
