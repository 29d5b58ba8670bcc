/*
 * Names the Atlas client's error codes. Each member is pinned to an explicit integer, so casting a
 * received code lands on the matching member. The codes fall into bands: low numbers for game,
 * bonus and session problems, 1000s for validation and accounts, 2000s for transactions, 4000s for
 * provider and spin checks, and 5000s for arguments and social accounts.
 */
namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient
{
    public enum AtlasError
    {
        /// <summary>
        /// UnknownError is the only negative value.
        /// </summary>
        UnknownError = -1,
        /// <summary>
        /// NoError is 0, so default(AtlasError) and any unassigned field read as NoError, not
        /// UnknownError.
        /// </summary>
        NoError = 0,
        NotEnoughBalanceToPerformOperation = 1,
        SomeParamRequired = 2,
        GameWithGivenIdDoesntExist = 3,
        BonusOfTheGivenTypeDoesntExist = 4,
        VersionIsInvalidOrNotSpecified = 5,
        InvalidParameterFormat = 6,
        ChangesCantBeApplied = 7,
        ProductHasGameCurrencyWhichIsNotSupportedByApplication = 8,
        UpsaleMultiplierDoesntExists = 9,
        GameManifestIsNotConfiguredForThisVersion = 10,
        GameRemoved = 11,
        /// <summary>
        /// Numbering jumps from 11 to 23 here. Casting any int from 12 to 22 gives an unnamed
        /// value, as it does for any code not listed.
        /// </summary>
        EitherSignedRequestOrFacebookUserIdParamIsRequired = 23,
        ZendeskTicketDetailsAreNotValid = 24,
        UnableToCreateZendeskTicket = 25,
        SessionTokenIsNotValid = 26,
        UncollectedJackpotWinWithGivenIdDoesntExist = 27,
        WardenAuthError = 28,
        WeWillBeRightBackSoon = 29,
        BalanceCanNotBeUpdated = 30,
        /// <summary>
        /// 1000 to 1012 cover validation, tokens, authentication, account merging, social
        /// connection, geo lookup and request signing.
        /// </summary>
        ValidationFails = 1000,
        ParamApiTokenIsRequired = 1001,
        UserWithGivenTokenNotFound = 1002,
        HasOffersApiRespondsWithError = 1003,
        EitherTokenOrPlatformDeviceIdRequired = 1004,
        UnknownAuthenticationStrategy = 1005,
        AuthenticationFailed = 1006,
        FailedToMergeAccounts = 1007,
        FailedToConnectSocialAccount = 1008,
        GameAccountIsAlreadyConnectedToDifferentSocialAccountForThisDevice = 1009,
        AccountsLocationTrackingWorkerGeoIpDatabasePoolIsNotConfigured = 1010,
        GeoIpDatabaseIsMissing = 1011,
        TheRequestWasNotSignedProperly = 1012,
        /// <summary>
        /// 2001 to 2010 cover payment transactions, from parameter and verification failures to
        /// duplicates, races and store receipt errors.
        /// </summary>
        TransactionParamsAreInvalid = 2001,
        TransactionVerificationFailed = 2002,
        GivenPaymentProviderIsNotSupported = 2003,
        CouldNotFindProductWithGivenProductId = 2004,
        CouldNotConvertCurrency = 2005,
        SomeErrorWasOccurredWhileReportingToPaymentServer = 2006,
        DuplicateTransaction = 2007,
        TransactionFailedDueToRaceCondition = 2008,
        PaypalGenericError = 2009,
        AppStoreReceiptError = 2010,
        /// <summary>
        /// 4001 to 4009 cover provider and asset setup, signatures, balance, spin tokens, expiry
        /// and bet amounts.
        /// </summary>
        ProviderIsNotConfigured = 4001,
        GameAssetsWereNotConfiguredProperly = 4002,
        GameConfigurationIsNotValid = 4003,
        RequestSignatureIsNotValid = 4004,
        InsufficientBalance = 4005,
        SpinTokenIsNotValid = 4006,
        GameSignatureIsNotValid = 4007,
        RequestIsAlreadyExpired = 4008,
        BetWithSpecifiedAmountDoesNotExists = 4009,
        /// <summary>
        /// 5000 to 5003 cover invalid arguments, Facebook OAuth, counter types and social account
        /// lookup.
        /// </summary>
        InvalidArguments = 5000,
        FacebookOauthError = 5001,
        CounterTypeDoesNotExists = 5002,
        SocialAccountCouldNotBeFoundByGivenIdn = 5003
    }
}
