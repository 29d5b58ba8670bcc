namespace SelneTia.CyleBex.Integration.IronSource 
{    
    using System;
    using System.Collections.Generic;
    using SelneTia.CyleBex.DataContracts;
    using SelneTia.CyleBex.Core.Promises;

    /*
     * A provider supporting traditional preloaded incentivised ('ad for reward') ad unit placements 
     * like IronSource, but with may provide addtional interface for loading/showing supplemental banner 
     * or interstitial placements 
     */
    
    public interface IIncentivisedAdProvider
	{  
		/*
		 * Available rewarded 'video' placements 
		 * Multiple rewarded placements can be supported by provider plugins
		 * Given placement name can be passed to ShowVideo() that should return with 'undefined' tag on empty
		 */
		HashSet<string> RewardedVideoPlacements { get; }

		/*
		 * Available interstitials placements 
		 * Multiple interstitial placements can be supported by provider plugins
		 * Given placement name can be passed to LoadInterstitial() and ShowInterstitial() methods
		 */
		HashSet<string> InterstitialPlacements { get; }
		
		/*
		 * Whether any rewarded video ad is currently available
		 */
		bool IsVideoAvailable { get; }

		/*
		 * Whether any interstitial placemnet is currently available
		 */
		bool IsInterstitialAvailable { get; }
		             
		/*
		 * Fires when any rewarded video becomes available again after completion and reload
		 */
		event Action VideoAvailable;

		/*
		 * Fires during ShowVideo() when provider processing a final ad reward
		 * The value passed as argument is a present placement resulting in reward completion
		 */
		event Action<IronSourcePlacement> ProcessingAdReward;

		/*
		 * Fires during ShowVideo() upon rewards 
		 * If the value of placementName parameter is non-null, than it can be assumed that the  
		 * placement name is valid as is listed in RewardedVideoPlacements list; if null, a resulting 
		 * placement is unknown and will depend on the provider/platform settings
		 */
		event Action<IEnumerable<IPaymentTransaction>> CompletedAdReward;        
 
		/*
         * Show incentivised ad (has to be preloaded to succeed)
         * A valid tracking tag has to be passed via configuration (Platform.GetTag(), or Platform.GetTag("extra", "<platform-type>") etc)
         * A timeout value for loading ad may be passed; if loadTimeout is a negative value (e.g. TimeSpan.FromSeconds(-1)) then only 
         * load status valid at the moment of calling is taken into account and its possible that the video will attempt to load later, 
         * or the status of it may change for better to be ready for the next attempt, what will not result in rejection, but in timeout. 
  		 * The rejection is only a result of real errors that video cannot be opened e.g. no signal. Those reasons for rejection are unknown 
         * for a higher layer calling ShowVideo() unless the plugin provides such detailed errors (all native plugin issues are passed via 
         * Analytics.ReportAdVideoResponse() already).
		 * placementName is an optional name that should correspond with one of RewardedVideoPlacements names for connecting a name
		 * with reward and analytics tag based on plugin's internal configuration
         */
		IPromise ShowVideo(TimeSpan? loadTimeout = null, string placementName = null);
        
		/*
         * Load interstitial ad unit by accessing ad provider network  
		 * Only load support is implemented (based on IronSource SDK)
		 * To gain more mediation options within iS a LOAD call for interstitial should be made prior to the SHOW call
		 * Unlike Show method (video ad), that has internal loading/waiting for video to load, the load here is optional and performed by developer
		 * LOAD option allows to load ad prior scene change hence for it to be smoothly transitioned into view while being on a previous scene   
		 * This load method also allows for ads that are paused to be returned into loading and becoming playable again when the game resumes 
		 * The force parameter allows to actual reload interstitial ad again
         */
		IPromise LoadInterstitial(bool force = false); 

		/*
		 * Show loaded interstitial ad unit  
         * Rewards are not supported in interstitials
		 * To show an interstitial LOAD method should be called first and only when loading confirms successfully, the interstitial 
		 * can be shown with this method. This method has two forms of behavior depending on loadOnDemand switch. By default, it will 
         * effectively combine Load and Show in one method (load will happen in background - oppose to smooth and visible Load method pre-call). 
		 * When developer wants to manually control loading time it will set loadOnDemand to true in which case the method will 
		 * only call shows and will reject if interstitial is not ready - this mode should be used (for production) only when the theoretical 
         * min load time is less then show delay in unity (eg. double-scene transition), otherwise in practice no need to use it to much optimize loading,     
		 */
		IPromise ShowInterstitial(bool loadOnDemand = false); 
	}
}
