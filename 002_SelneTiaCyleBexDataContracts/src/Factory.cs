/*
 * Turns JSON objects into data-contract instances chosen by the generic argument TType. Initialize
 * fills three static registries on the first Parse, CreateType or Deserialize call. Parsers build
 * an IJSonReadable class and call Read, Creators forward to a static Create method, and TypeMakers
 * build GenericSpecialization wrappers without JSON. As static fields of a generic class, each
 * closed Factory<TType> keeps its own copies and registers the whole list again. Failures either
 * raise DataContractsErrors with a null result or come back through an out ParseException.
 */
using System;
using System.Collections.Generic;
using CodeTitans.JSon;
using SelneTia.CyleBex.DataContracts.Impl;
using SelneTia.CyleBex.DataContracts.Missions;
using SelneTia.CyleBex.DataContracts.Missions.Impl;
using SelneTia.CyleBex.DataContracts.Tournaments;
using SelneTia.CyleBex.DataContracts.Tournaments.Impl;
using SelneTia.CyleBex.DataContracts.GDPR;
using SelneTia.CyleBex.DataContracts.GDPR.Impl;
using SelneTia.CyleBex.DataContracts.Rewards;
using SelneTia.CyleBex.DataContracts.Rewards.Impl;
using SelneTia.CyleBex.DataContracts.DeviceData;
using SelneTia.CyleBex.DataContracts.DeviceData.Impl;

namespace SelneTia.CyleBex.DataContracts
{
	public class
		Factory<TType>
		where TType : class
	{
		#region Fields

		static readonly IDictionary<Type, Parser> Parsers =
			new Dictionary<Type, Parser>();

		static readonly IDictionary<Type, TypeMaker> TypeMakers =
			new Dictionary<Type, TypeMaker>();

		static readonly IDictionary<Type, Creator> Creators =
			new Dictionary<Type, Creator>();

		#endregion

		#region Methods

		/// <summary>
		/// Registers everything only while Parsers is empty; because the first Add happens here,
		/// each later call returns at once.
		/// </summary>
		static void Initialize()
		{
			if( Parsers.Count > 0 ) return;

			AddParser<IInstallData, InstallData>();
			AddParser<IInitData, InitData>();
			AddParser<IAfterSpinUpdateData, AfterSpinUpdateData>();
			AddParser<ISelectedGameConfiguration, SelectedGameConfiguration >();
			AddParser<IPaymentCreatedData, PaymentCreatedData>();
			AddParser<ICatalogData, CatalogData>();
			AddParser<IPaymentsConsumedData, PaymentsConsumedData>();
			AddParser<IBonusesCollectedData, BonusesCollectedData>();
			AddParser<IBonusesStatus, BonusesStatus>();
			AddParser<ILeaderboard, Leaderboard>();
			AddParser<IProcessedSpinData, ProcessedSpinData>();
			AddParser<IFacebookConnectedData, FacebookConnectedData>();
			AddParser<IMobilePayloadSentData, MobilePayloadSentData>();
			AddParser<IPlatformAccountDeactivatedData, PlatformAccountDeactivatedData>();
			AddParser<ICrmActionLoggedData, CrmActionLoggedData>();
			AddParser<IPromotionTriggeredData, PromotionTriggeredData>();
			AddParser<IBetPlacedData, BetPlacedData>();
			AddParser<IBetSettledData, BetSettledData>();
			AddParser<ICrm, Crm>();
			AddParser<IVersionControl, VersionControl>();
			AddParser<IJackpotWinCollectedData, JackpotWinCollectedData>();
			AddParser<IJackpotsUpdate, JackpotsUpdate>();
			AddParser<IJackpotsWinData, JackpotsWinData>();
			AddParser<ILevelUpBonusNotification, LevelUpBonusNotification>();
			AddParser<IBonusUpdateNotification, BonusUpdateNotification>();
			AddParser<IRewardBonusInfoNotification, RewardBonusInfoNotification>();
			AddParser<IGameUpdate, GameUpdate>();
			AddParser<IJackpotWinInfoPush, JackpotWinInfoPush>();
			AddParser<IWebCacheData, WebCacheData>();
			AddParser<ICacheEntry, CacheEntry>();
			AddParser<ICacheEntryData, CacheEntryData>();
			AddParser<IPlayerProfile, PlayerProfile>();
			AddParser<IUncollectedReward, UncollectedReward>();
			AddParser<ISeasonUpdate, SeasonUpdate>();

			// Empty Values: No other data to parse but event is sent by platform.
			AddEmptyParser<IGeotrackingData>();
			AddEmptyParser<ITutorialSeenData>();
			AddEmptyParser<ILogEventsData>();
			AddEmptyParser<IToggleSoundData>();
			AddEmptyParser<IDeviceInfoSavedData>();
			AddEmptyParser<IFavouriteGameAddedData>();
			AddEmptyParser<IFavouriteGameRemovedData>();
			AddEmptyParser<IPermissionsUpdatedData>();
			AddEmptyParser<IErrorLoggedData>();

			AddParser<IMissionProgressPush, MissionProgressPush>();
			AddParser<IMissionsData, MissionsData>();
			AddParser<IQuestsData, QuestsData>();
			AddParser<IFeatureTotalWinChangedData, FeatureTotalWinChangedData>();
			AddParser<IFacebookLogout, FacebookLogout>();
			AddParser<IProgressionMeterRewardPush, ProgressionMeterRewardPush>();
			AddParser<IProgressionMeterCollectedData, ProgressionMeterCollectedData>();

			// TypeMakers is a separate dictionary, so three of these four interfaces can also
			// appear in Parsers above without a duplicate-key error.
			AddType<IEventData, EventData>();
			AddType<ICacheEntryData, CacheEntryData>();
			AddType<IWebCacheData, WebCacheData>();
			AddType<ICacheEntry, CacheEntry>();

			AddParser<IGdkRecoveryLogResponse, GdkRecoveryLogResponse >();

			AddParser<ITournamentUpdate, TournamentUpdate>();
			AddParser<ITournamentWin, TournamentWin>();
			AddParser<ITournamentContributionResultPush, TournamentContributionResultPush>();
			AddParser<ITournamentWinCollectedData, TournamentWinCollectedData>();
			AddParser<IGDPRConsentData, GDPRConsentData>();
			AddParser<IRewardsCollectedData, RewardsCollectedData>();
			AddParser<IUncollectedRewardsData, UncollectedRewardsData>();
			AddParser<IAgeValidationData, AgeValidationData>();
			AddParser<IRecurringRewardsUpdatesData, RecurringRewardsUpdatesData>();
			AddParser<IPiggyBankUpdate, PiggyBankUpdate>();
			AddParser<ICollectRewardPush, CollectRewardPush>();
			AddParser<IDeviceData, DeviceData.Impl.DeviceData>();


			// Creators cover types built by a static Create method instead of a new() class with
			// Read; Parse tries them only when no parser matches.
			AddCreator<IReward>( Impl.Reward.Create );
			AddCreator<IAward>( Impl.Award.Create );
		}

		static void AddCreator<T> ( Func<IJSonObject, T> creator )
		{
			Creators.Add( typeof( T ), obj => creator( obj ) );
		}

		/// <summary>
		/// Any exception, from lookup or from the parser, is caught, reported with the type's full
		/// name and obj.ToString("c"), and turned into a null result. If obj is null, that ToString
		/// call in the catch block throws to the caller.
		/// </summary>
		public static TType Parse ( IJSonObject obj )
		{
			Initialize();

			try
			{
				var t = typeof( TType );
				if ( Parsers.ContainsKey( t ) )
				{
					// AddParser does not require TClass to implement the interface, so a mismatch
					// gives null here rather than an error.
					return Parsers[ t ]( obj ) as TType;
				}

				if ( Creators.ContainsKey( t ) )
				{
					return Creators[ t ]( obj ) as TType;
				}

				// Types found only in TypeMakers, such as IEventData, also end up here; the catch
				// below turns this into the error event and a null return.
				throw new Exception( "No parser registered for type" );
			}
			catch ( Exception ex )
			{
				OnDataContractsErrors( ex, typeof( TType ).FullName, obj.ToString( "c" ) );
			}

			return default( TType );
		}

		/// <summary>
		/// Consults Parsers only, so IReward and IAward, which are registered through AddCreator,
		/// come back null with ex set. On success ex stays null.
		/// </summary>
		public static TType Parse ( IJSonObject obj, out ParseException ex )
		{
			Initialize();
			ex = null;

			try
			{
				if ( Parsers.ContainsKey( typeof( TType ) ) )
				{
					return  Parsers[ typeof( TType ) ]( obj ) as TType;
				}

				throw new Exception( "No parser registered for type" );
			}
			catch ( Exception ex1 )
			{
				ex = new ParseException( ex1, typeof( TType ).FullName, obj.ToString( "c" ) );
			}

			return default ( TType );
		}

		/// <summary>
		/// Builds an instance without JSON through TypeMakers; an unregistered TType gives null
		/// rather than an exception.
		/// </summary>
		public static TType CreateType()
		{
			Initialize();

			if ( !TypeMakers.ContainsKey( typeof( TType ) ) )
				return default( TType );
			
			var generic = TypeMakers[ typeof( TType ) ]();

			generic.MakeType();

			return generic.Data as TType;
		}

		[Obsolete( "Use Deserialize(string, out ParserException) to get exception" )]
		public static TType Deserialize ( string source )
		{
			// ReadAsJSonObject runs outside Parse's try block, so whatever it throws reaches the
			// caller unreported, in both Deserialize overloads.
			var obj = new JSonReader().ReadAsJSonObject( source );

			return Parse( obj );
		}

		public static TType Deserialize ( string source, out ParseException ex )
		{
			var obj = new JSonReader().ReadAsJSonObject( source );

			return Parse( obj, out ex );
		}

		/// <summary>
		/// Writes source between WriteObjectBegin and WriteObjectEnd. No registry is used, so
		/// Initialize is not needed.
		/// </summary>
		public static string Serialize ( TType source )
		{
			var jsonWriter = new JSonWriter();
			jsonWriter.WriteObjectBegin();
			jsonWriter.Write( source );
			jsonWriter.WriteObjectEnd();

			return jsonWriter.ToString();
		}

		/// <summary>
		/// Each closure creates a fresh TClass per parse. Dictionary.Add throws on a repeated
		/// interface, so each interface may be registered only once.
		/// </summary>
		static void AddParser<TInterface, TClass>()
			where TClass : IJSonReadable, new()
		{
			Parsers.Add( typeof( TInterface ), obj =>
			{
				var ret = new TClass();
				ret.Read( obj );
				return ret;
			} );
		}

		/// <summary>
		/// Pairs an interface with EmptyData so events without a payload still have a parser entry.
		/// </summary>
		static void AddEmptyParser<TInterface>()
		{
			AddParser<TInterface, EmptyData>();
		}

		static void AddType<TInterface, TClass>()
			where TClass : class,new()
		{
			TypeMakers.Add( typeof( TInterface ),
				() => new GenericSpecialization<TClass>()
				);
		}

		#endregion

		#region Events

		/// <summary>
		/// A separate event exists for each closed Factory&lt;TType&gt;, so a handler on
		/// Factory&lt;IInitData&gt; sees only errors from parsing IInitData.
		/// </summary>
		public static event Action<Exception, string, string> DataContractsErrors;

		static void OnDataContractsErrors ( Exception ex, string type, string json )
		{
			// With no subscribers the error is dropped, and the caller sees only a null result.
			if ( DataContractsErrors != null )
				DataContractsErrors( ex, type, json );
		}

		#endregion

		/// <summary>
		/// Returns IJSonReadable so one delegate type fits every registered class; Parse casts the
		/// result to TType.
		/// </summary>
		delegate IJSonReadable Parser ( IJSonObject obj );

		delegate GenericSpecialization TypeMaker();

		delegate object Creator( IJSonObject obj );
	}
}
