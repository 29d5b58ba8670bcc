namespace SelneTia.CyleBex.Integration.IronSource 
{    
    /*
     * Interface defines IronSource automation plugin specific functions which are not part portable API for other ad agnostic providers 
     * IIrincentivisedAdProvider interface defines all portable functions anf following functions are speciifc to IronSource ad plugin only (interstitial)
     */
    
    public interface IIronSourceService : IIncentivisedAdProvider
    {  
		/*
		Paused switch should be controleld by user service for entering/exiting background/modal states of the app
		If video service does not receive this event it will degrade itself to non-paused mode - but video that is playing while the app is in normal mode cannot be paused afterwards
		The expected behavior of pausing video is that both audio and graphics are in paused state and resume when the state is switched 
		The pause has effect only if video is currently playing otherwise it has no effect and is ignored (pause is off by default unless set by program)
		*/
		void Pause(bool paused);

		/*
		Debug mode may be independently enabled & disabled regardless of service state -  this affect debug logging while video is playing (may affect pausing as well)
		*/
  		bool Debug { set; }
  			        
        }
    }
