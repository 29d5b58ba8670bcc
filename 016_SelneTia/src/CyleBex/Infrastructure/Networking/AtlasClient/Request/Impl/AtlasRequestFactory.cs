/*
 * Builds the typed HTTP request objects the Atlas client sends. Most methods stamp in the API
 * token from GetApiToken, the platform name from Platform.AsString and the version fixed at
 * construction. A few wrap a caller-built request unchanged. The install and jackpots-win builders
 * fill in only the fields the caller left null, changing the object passed in. The token and
 * device id are read through virtual getters on each call, so a subclass can change them for every
 * request built afterwards.
 */
using System.Linq;
using SelneTia.CyleBex.Core.Types;
using SelneTia.CyleBex.DataContracts;
using System.Collections.Generic;
using System.Text;
using System;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
	class AtlasRequestFactory : IRequestFactory
	{
		/// <summary>
		/// May be null. GetApiToken returns it as is, and requests are built with whatever it
		/// holds.
		/// </summary>
		private string _apiToken;
		private string _deviceId;

		public AtlasRequestFactory(Platform platform, string version, string apiToken = null, string deviceId = null)
		{
			Platform = platform;
			Version = version;
			_apiToken = apiToken;
			// Without a device id, one is made from the current UTC ticks and a random int joined
			// by a dash. Ticks 100 and random 42 give "100-42". The value is fixed for the
			// factory's lifetime.
			_deviceId = deviceId ?? string.Format("{0}-{1}", DateTime.UtcNow.Ticks, new Random().Next());
		}

		public string Version { get; private set; }
		public Platform Platform { get; private set; }

		/// <summary>
		/// Each factory method calls this at build time rather than reading the field, so an
		/// override's value is picked up per request.
		/// </summary>
		protected virtual string GetApiToken()
		{
			return _apiToken;
		}

		/// <summary>
		/// Used only by the install builders, which send a device id in place of an API token.
		/// </summary>
		protected virtual string GetDeviceId()
		{
			return _deviceId;
		}

		/// <summary>
		/// Changes the caller's payload. A missing utcOffset is added as whole hours: an offset of
		/// +05:30 gives "5" and -03:30 gives "-3", since TimeSpan.Hours truncates toward zero. A
		/// utcOffset already present is kept.
		/// </summary>
		public SendMobilePayloadHttpRequest CreateMobilePayloadRequest(IDictionary<string, string> payload, string name = null, ITime time = null)
		{
			if (!payload.ContainsKey("utcOffset"))
				payload["utcOffset"] = (time ?? new Time()).GetUtcOffset().Hours.ToString();
			return new SendMobilePayloadHttpRequest(GetApiToken(), Platform.AsString(), Version, payload, name);
		}

		public ContactUsHttpRequest CreateContactUsRequest(string userId, string sessionId, string email, string name, string subject, string message, string location)
		{
			// Message packs the user id, version, location and text into one string, with location
			// and text on the same line separated by a space. OriginalMessage keeps the raw text.
			return new ContactUsHttpRequest(GetApiToken(), Platform.AsString(), Version)
			{
				Email = email,
				Name = name,
				Subject = subject,
				OriginalMessage = message,
				UserId = userId,
				SessionToken = sessionId,
				Message = string.Format("User Platform ID : {0}\nApp version number: {1}\nLocation: {2} {3} ", userId, Version, location, message)
			};
		}

		/// <summary>
		/// Common base for the plainer requests. The optional dictionary is passed on as extra
		/// parameters.
		/// </summary>
		public DefaultHttpRequest CreateDefaultRequest(IDictionary<string, string> optional = null)
		{
			return new DefaultHttpRequest(GetApiToken(), Platform.AsString(), Version, optional);
		}

		public SelectGameHttpRequest CreateSelectGameRequest(int gameId)
		{
			return new SelectGameHttpRequest(gameId, GetApiToken(), Platform.AsString(), Version);
		}

		public GeotrackingHttpRequest CreateGeotrackingRequest()
		{
			return new GeotrackingHttpRequest(GetApiToken(), Platform.AsString(), Version);
		}

		public LoadCatalogHttpRequest CreateLoadCatalogRequest(string location = null, string type = null)
		{
			return new LoadCatalogHttpRequest(GetApiToken(), Platform.AsString(), Version, location, type);
		}

		/// <summary>
		/// Converts each CatalogType to its string with AsString. types must be non-null here
		/// because Select runs on it directly.
		/// </summary>
		public LoadCatalogHttpRequest CreateLoadCatalogRequest(string location = null, IEnumerable<CatalogType> types = null)
		{
			return new LoadCatalogHttpRequest(GetApiToken(), Platform.AsString(), Version, location, types.Select(t => t.AsString()));
		}

		public ConsumePaymentHttpRequest CreateConsumePaymentRequest(ConsumePaymentRequest request)
		{
			return new ConsumePaymentHttpRequest(GetApiToken(), Platform.AsString(), Version, request);
		}

		public LogEventsHttpRequest CreateLogEventsRequest(IEventData data)
		{
			// Only the token is attached. Platform and version are not passed to this request.
			return new LogEventsHttpRequest(GetApiToken(), data);
		}

		public CollectBonusesHttpRequest CreateCollectBonusesRequest(IEnumerable<string> bonusTypes)
		{
			return new CollectBonusesHttpRequest(GetApiToken(), Platform.AsString(), Version, bonusTypes);
		}

		/// <summary>
		/// Starts from a default request and, when bonus types are given, adds them under
		/// bonus_types as one comma-joined string. ["daily", "hourly"] becomes "daily,hourly", an
		/// empty sequence adds "", and null leaves the key out.
		/// </summary>
		public DefaultHttpRequest CreateLoadBonusesStatus(IEnumerable<string> bonusTypes = null)
		{
			var result = CreateDefaultRequest();
			if (bonusTypes != null)
			{
				StringBuilder sb = new StringBuilder();
				foreach (var bonusType in bonusTypes)
				{
					// The comma goes before every item except the first, so there is no leading or
					// trailing comma.
					if (sb.Length != 0) sb.Append(",");
					sb.Append(bonusType);

				}
				result.FormData.Add("bonus_types", sb.ToString());
			}
			return result;
		}

		public LoadLeaderboardHttpRequest CreateLoadLeaderboardRequest(IEnumerable<string> ids)
		{
			return new LoadLeaderboardHttpRequest(GetApiToken(), Platform.AsString(), Version, ids);
		}

		public CreatePaymentHttpRequest CreatePaymentRequest(CreatePaymentRequest request)
		{
			return new CreatePaymentHttpRequest(GetApiToken(), Platform.AsString(), Version, request);
		}

		/// <summary>
		/// The recovery log builders take only the token and name plus either the raw bytes or a
		/// string.
		/// </summary>
		public SendGdkRecoveryLogHttpRequest CreateGdkRecoveryLogRequest(string internalName, byte[] recoveryBlob)
		{
			return new SendGdkRecoveryLogHttpRequest(GetApiToken(), internalName, recoveryBlob);
		}

		public SendGdkRecoveryLogHttpRequest CreateGdkRecoveryLogRequest(string internalName, string recoveryStr)
		{
			return new SendGdkRecoveryLogHttpRequest(GetApiToken(), internalName, recoveryStr);
		}

		public InstallHttpRequest CreateInstallRequest(IDictionary<string, string> optional = null, string language = null)
		{
			// Install sends the device id where other builders send the API token.
			return new InstallHttpRequest(GetDeviceId(), Platform.AsString(), Version, optional, language);
		}

		/// <summary>
		/// A null request is replaced by a new one. Version, Client and DeviceId are filled only
		/// where null, so values the caller set win. The passed object is changed in place.
		/// </summary>
		public InstallHttpRequest CreateInstallRequest(InstallRequest request)
		{
			request = request ?? new InstallRequest();
			request.Version = request.Version ?? Version;
			request.Client = request.Client ?? Platform.AsString();
			request.DeviceId = request.DeviceId ?? GetDeviceId();
			return new InstallHttpRequest(request);
		}

		/// <summary>
		/// Process spin, place bet, settle bet and feature-total-win requests are wrapped as given,
		/// with no token, platform or version added here.
		/// </summary>
		public ProcessSpinHttpRequest CreateProcessSpinRequest(ProcessSpinRequest request)
		{
			return new ProcessSpinHttpRequest(request);
		}

		public ConnectFacebookHttpRequest CreateConnectFacebookRequest(ConnectFacebookRequest request)
		{
			return new ConnectFacebookHttpRequest(GetApiToken(), Platform.AsString(), Version, request);
		}

		public SaveDeviceInfoHttpRequest CreateSaveDeviceInfoRequest(SaveDeviceInfoRequest request)
		{
			return new SaveDeviceInfoHttpRequest(GetApiToken(), Platform.AsString(), Version, request);
		}

		public AddFavouriteGameHttpRequest CreateAddFavouriteGameRequest(string gameConfigurationId)
		{
			return new AddFavouriteGameHttpRequest(GetApiToken(), Platform.AsString(), Version, gameConfigurationId);
		}

		public RemoveFavouriteGameHttpRequest CreateRemoveFavouriteGameRequest(string gameConfigurationId)
		{
			return new RemoveFavouriteGameHttpRequest(GetApiToken(), Platform.AsString(), Version, gameConfigurationId);
		}

		public LogCrmActionHttpRequest CreateLogCrmActionRequest(string eventType, string offerId = null, string data = null, string token = null)
		{
			return new LogCrmActionHttpRequest(GetApiToken(), Platform.AsString(), Version)
			{
				EventType = eventType,
				OfferId = offerId,
				Data = data,
				Token = token
			};
		}

		public TriggerPromotionHttpRequest CreateTriggerPromotionRequest(string promotionCode)
		{
			return new TriggerPromotionHttpRequest(GetApiToken(), Platform.AsString(), Version, promotionCode);
		}

		public PlaceBetHttpRequest CreatePlaceBetRequest(PlaceBetRequest request)
		{
			return new PlaceBetHttpRequest(request);
		}

		public SettleBetHttpRequest CreateSettleBetRequest(SettleBetRequest request)
		{
			return new SettleBetHttpRequest(request);
		}

		public LoadJackpotsHttpRequest CreateLoadJackpotsRequest(int? gameId)
		{
            // The game id is not passed to the constructor. It is set afterwards only when
            // present, so null leaves whatever the constructor set.
            var result = new LoadJackpotsHttpRequest(GetApiToken(), Platform.AsString(), Version, null);
            if (gameId != null)
                result.GameId = gameId.Value;
            return result;
		}

		public CollectJackpotWinHttpRequest CreateCollectJackpotWinRequest(int uncollectedWinId)
		{
			return new CollectJackpotWinHttpRequest(GetApiToken(), Platform.AsString(), Version, uncollectedWinId);
		}

		/// <summary>
		/// Like the install builder, it fills only null fields and changes the caller's object.
		/// request must be non-null since it is dereferenced at once.
		/// </summary>
		public JackpotsWinHttpRequest CreateJackpotsWinRequest(JackpotsWinRequest request)
		{
			request.ApiToken = request.ApiToken ?? GetApiToken();
			request.Client = request.Client ?? Platform.AsString();
			request.Version = request.Version ?? Version;
			return new JackpotsWinHttpRequest(request);
		}

		public CollectTournamentWinHttpRequest CreateCollectTournamentWinRequest(int uncollectedTournamentWinId)
		{
			return new CollectTournamentWinHttpRequest(GetApiToken(), Platform.AsString(), Version, uncollectedTournamentWinId);
		}

		public GameUpdateHttpRequest CreateGameUpdateRequest(GameUpdateRequest request)
		{
            var result = new GameUpdateHttpRequest(GetApiToken(), Platform.AsString(), Version, request);

            // Game is set only when GameId has a value.
            if (request.GameId != null)
                result.Game = request.GameId.GetValueOrDefault();

            // Bonus types are comma-joined the same way as in CreateLoadBonusesStatus.
            if (request.BonusTypes != null)
            {
                StringBuilder sb = new StringBuilder();
                foreach (var bonusType in request.BonusTypes)
                {
                    if (sb.Length != 0) sb.Append(",");
                    sb.Append(bonusType);
                }
                result.FormData.Add("bonus_types", sb.ToString());
            }
            // Copied only when true, so false leaves the constructor's value in place.
            if (request.ProgressionMeter)
            {
                result.ProgressionMeter = request.ProgressionMeter;
            }
			return result;
		}

        public GetMissionsHttpRequest CreateGetMissionsRequest(int? gameId)
        {
            // Same pattern as the jackpots request: game id set afterwards and only when present.
            var result = new GetMissionsHttpRequest(GetApiToken(), Platform.AsString(), Version, null);
            if (gameId != null)
                result.GameId = gameId.Value;
            return result;
        }

        public FeatureTotalWinChangedHttpRequest CreateFeatureTotalWinChangedRequest(FeatureTotalWinChangedRequest request)
        {
            return new FeatureTotalWinChangedHttpRequest(request);
        }

        /// <summary>
        /// Sends the reward id as a decimal string in the default request's parameters, so 42 goes
        /// as "42".
        /// </summary>
        public DefaultHttpRequest CreateCollectProgressionMeterRequest(int uncollectedRewardId)
        {
            var param = new Dictionary<string, string>();
            param.Add("uncollected_reward_id", uncollectedRewardId.ToString());
            return CreateDefaultRequest(param);
        }

        public SetSeasonInfoPopUpSeenHttpRequest CreateSetSeasonInfoPopUpSeenRequest(bool isPopUpSeen)
        {
            return new SetSeasonInfoPopUpSeenHttpRequest(isPopUpSeen, GetApiToken(), Platform.AsString(), Version);
        }

        public TournamentUpdateHttpRequest CreateTournamentUpdateRequest(TournamentUpdateRequest request)
        {
            return new TournamentUpdateHttpRequest(GetApiToken(), Platform.AsString(), Version, request);
        }

        public CollectRewardsHttpRequest CreateCollectRewardsRequest(IEnumerable<int> uncollectedRewardIds)
        {
            return new CollectRewardsHttpRequest(GetApiToken(), Platform.AsString(), Version, uncollectedRewardIds);
        }

        public UpdatePermissionsHttpRequest CreateUpdatePermissionsRequest(string permissions)
        {
            return new UpdatePermissionsHttpRequest(GetApiToken(), Platform.AsString(), Version, permissions);
        }

        public LogErrorHttpRequest CreateLogErrorRequest(string type, string message, IDictionary<string, string> customParams = null)
        {
            var result = new LogErrorHttpRequest(GetApiToken(), Platform.AsString(), Version)
            {
                Type = type,
                Message = message
            };
            // Custom params are added after Type and Message are set.
            result.AddCustomParams(customParams);
            return result;
        }

        public GetUncollectedRewardsRequest CreateGetUncollectedRewardsRequest(IEnumerable<string> sourceTypes)
        {
            return new GetUncollectedRewardsRequest(GetApiToken(), Platform.AsString(), Version, sourceTypes);
        }

        public ValidateAgeHttpRequest CreateValidateAgeRequest(int age)
        {
            return new ValidateAgeHttpRequest(GetApiToken(), Platform.AsString(), Version, age);
        }

        public RecurringRewardsUpdatesHttpRequest CreateRecurringRewardsUpdatesRequest(string recurringRewardOption, bool includeRewards)
        {
            return new RecurringRewardsUpdatesHttpRequest(GetApiToken(), Platform.AsString(), Version, recurringRewardOption, includeRewards);
        }

        /// <summary>
        /// This overload asks which profile parts to fetch. The string overload below sets a new
        /// player name instead.
        /// </summary>
        public PlayerProfileDataHttpRequest CreatePlayerProfileRequest(bool shouldGetBadges, bool shouldGetStats, bool shouldGetName)
        {
            var request = new PlayerProfileDataHttpRequest(GetApiToken(), Platform.AsString(), Version);
            request.Name = shouldGetName;
            request.Badges = shouldGetBadges;
            request.Stats = shouldGetStats;
            return request;
        }

        public PlayerProfileDataHttpRequest CreatePlayerProfileRequest(string playerName)
        {
            var request = new PlayerProfileDataHttpRequest(GetApiToken(), Platform.AsString(), Version);
            request.SetName = playerName;
            return request;
        }
    }
}
