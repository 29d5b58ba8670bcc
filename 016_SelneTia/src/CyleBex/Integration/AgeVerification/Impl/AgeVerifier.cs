using System;
using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.Core.Types;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient;

namespace SelneTia.CyleBex.Integration.AgeVerification.Impl
{
    /// <summary>
    ///     Responsible for age validation logic such as age checking, retry attempt handling and blocking
    /// </summary>
    internal class AgeVerifier : IAgeVerifierWritable
    {
        /// <summary>
        ///     The IoC interface provide access to the current time
        /// </summary>
        private readonly ITime _time;

        /// <summary>
        ///     The blocking expiration timer
        /// </summary>
        private IDeferredCall _timer;

        /// <summary>
        ///     A wrapper around the Atlas interface
        /// </summary>
        private readonly IAtlas _atlas;

        /// <summary>
        ///     The age below which players will be denied registration. <para />
        ///     This is read from the /configuration endpoint
        /// </summary>
        public int AgeLimit { get; private set; }

        /// <summary>
        ///     The maximum number of retry attempts (on top of the initial verification attempt). <para />
        ///     This is read from the /configuration endpoint
        /// </summary>
        public int MaxRetries { get; private set; }

        /// <summary>
        ///     Represents the date/time at which a user should be unblocked (if they are blocked). <para />
        ///     This is read from the /me/status endpoint
        /// </summary>
        private DateTime BlockExpiry { get; set; }

        private readonly IDeferredCallFactory _deferredCallFactory;

        public AgeVerifier(ITime time, IAtlas atlas, IDeferredCallFactory deferredCallFactory)
        {
            if(time == null)
            {
                time = new Time();
            }

            if(deferredCallFactory == null)
            {
                throw new ArgumentNullException("deferredCallFactory");
            }

            this._time = time;
            this._atlas = atlas;
            this._deferredCallFactory = deferredCallFactory;
        }

        /// <summary>
        /// calculates the age
        /// Note: Take consideration if the dob provided is in a different timezone
        /// Note: Use DateTime.Today vs Datetime.Now where it is possible.
        /// </summary>
        public bool ValidateAge(DateTime dob)
        {
            // The year difference overcounts by one when the birthday has not come yet this year,
            // and GetYearOffset takes that one off. Example: born 2000-12-31, now 2024-06-01 gives
            // 24 - 1 = 23.
            return this.Validate(_time.Now.Year - dob.Year + GetYearOffset(dob, _time.Now));
        }

        private int GetYearOffset(DateTime dob, DateTime now)
        {
            // both or neither of the years are leap years, so the days of the year line up
            if(DateTime.IsLeapYear(dob.Year) == DateTime.IsLeapYear(now.Year))
            {
                // If both years are leap or both are not, the day of the year lines up with the
                // same date. Example: Mar 1 is day 60 in 2001 and in 2023.
                return dob.DayOfYear > now.DayOfYear ? -1 : 0;
            }

            // only one of the years is a leap year, so compare month and day instead
            if(dob.Month < now.Month)
            {
                return 0;
            }

            if(dob.Month > now.Month)
            {
                return -1;
            }

            // On the birthday itself the offset is 0, so the age counts as reached that day.
            return dob.Day > now.Day ? -1 : 0;
        }

        public bool ValidateAge(int age)
        {
            return this.Validate(age);
        }

        /// <summary>
        ///     Performs age validation logic
        /// </summary>
        /// <param name="age">The age to validate</param>
        /// <returns>True if the age is deemed to be valid</returns>
        private bool Validate(int age)
        {
            // Perform a simple pass if no age validation checks need to occur
            // Or when the age has already been validated
            if(!this.ShouldValidateAge || this.IsAgeValidated)
            {
                // Reset runs even on a pass, so retries go back to full each time validation is
                // skipped.
                this.Reset();
                return true;
            }

            // Short circuit if the user is blocked, neither pass or fail
            // Blocking logic will be handled by SetAccountStatus function, which occurs upon login
            if(this.IsUserBlocked)
            {
                return false;
            }

            // AgeLimit is 0 until Configure runs, so any age of 0 or more passes before
            // configuration arrives.
            var isValid = age >= AgeLimit;

            if(isValid)
            {
                this.IsAgeValidated = true;

                // Lock down future attempts
                // Doesn't matter if future calls to validate result in having an indeterminate player age
                // Calls Validate(age) will return true if age passed is not valid, which will be ignored
                this.Reset();

                this.ValidateOnServer(age);
            }
            else
            {
                // Once retries reach 0, IsUserBlocked turns true and later calls return false
                // before reaching this line.
                this.RetriesRemaining -= 1;

                if(this.IsUserBlocked)
                {
                    // The server is only told about a failed age once this attempt has used the
                    // last retry.
                    ValidateOnServer(age);
                }
            }

            return isValid;
        }

        /// <summary>
        ///     Resets RetriesRemaining to the configured limit + 1 (the initial verification attempt)
        /// </summary>
        public void Reset()
        {
            // With MaxRetries 2 this gives 3, the first try plus two retries.
            this.RetriesRemaining = MaxRetries + 1;
        }

        /// <summary>
        /// Performs an AtlasCall to validate age on the server
        ///
        /// Not maintained as a seperate object for a couple of reasons
        /// 1. Retries and the fact that results must be cached locally
        /// 2. Because this service does not actually do what we want - we can't pass dob to it
        /// 
        /// IMO, the fact that the server cannot perform validation means the ClientSide validation should be maintained within it's own clearer object
        /// </summary>
        /// <param name="age"></param>
        private void ValidateOnServer(int age)
        {
            _atlas.ValidateAge(age)
                .Then(data =>
                {
                    if(data == null)
                    {
                        return;
                    }

                    if(data.Status == "blocked" && data.UnblockBy != null)
                    {
                        this.BlockExpiry = data.UnblockBy.Value;
                    }
                }).Finally(() =>
                {
                    // This runs whether the server call succeeds or fails, so the timer uses the
                    // BlockExpiry the server sent or, if none was sent, the last one known.
                    if( IsUserBlocked )
                    {
                        Console.WriteLine("reset");
                        ScheduleBlockTimer();
                    }
                });
        }

        private void ScheduleBlockTimer()
        {
            // Any earlier timer is aborted so only one unblock callback can be pending.
            if(this._timer != null)
            {
                this._timer.Abort();
            }

            this._timer = this._deferredCallFactory.Execute(
                BlockedExpiration,
                () => 
                { 
                    // The unblock callback puts retries back to full before BlockedExpired is
                    // raised, so listeners already see the user as unblocked.
                    Reset();

                    if(this.BlockedExpired != null)
                    {
                        this.BlockedExpired();
                    }
                }
            );
        }

        /// <summary>
        ///     The amount of time until blocking expires. <para />
        ///     Returns TimeSpan.Zero if there is no active expiration (ie. no blocking)
        /// </summary>
        public TimeSpan BlockedExpiration
        {
            get
            {
                if(this.IsUserBlocked)
                {
                    // This can come out negative if the expiry has already passed.
                    return this.BlockExpiry - this._time.Now;
                }

                return TimeSpan.Zero;
            }
        }

        /// <summary>
        ///     True when no retries remain
        /// </summary>
        public bool IsUserBlocked
        {
            // RetriesRemaining starts at 0 before Configure or Reset runs, so a new instance reads
            // as blocked.
            get { return this.RetriesRemaining == 0; }
        }

        /// <summary>
        ///     Raised when blocked expired
        /// </summary>
        public event Action BlockedExpired;

        public bool ShouldValidateAge
        {
            get; 
            private set;
        }

        public int RetriesRemaining
        {
            get; 
            private set;
        }

        public bool IsAgeValidated
        {
            get; 
            private set;
        }

        public string DisplayText
        {
            get; 
            private set;
        }

        public BlockReason Reason
        {
            get; 
            private set;
        }

        /// <summary>
        ///     Updates the state of the object based upon an IAccountStatus object
        /// </summary>
        public void SetAccountStatus(IAccountStatus status)
        {
            if(status == null)
            {
                return;
            }

            // A server block sets retries to zero, so IsUserBlocked agrees with the server's
            // block.
            if(status.Blocked)
            {
                this.BlockExpiry = status.UnblockBy;
                this.RetriesRemaining = 0;

                ScheduleBlockTimer();
            }

            // Reason and DisplayText are updated even when the status is not blocked.
            this.Reason = status.Reason;
            this.DisplayText = status.DisplayText;
        }

        /// <summary>
        ///     Initializes the object using an IAgeValidation object
        /// </summary>
        public void Configure(IAgeValidation configuration)
        {
            if(configuration == null)
            {
                return;
            }

            this.ShouldValidateAge = configuration.PerformAgeValidation;
            this.AgeLimit = configuration.MinimumAge;
            this.MaxRetries = configuration.AllowedRetries;

            // New limits take effect at once, and any attempts already used are thrown away.
            Reset();
        }

        public void Dispose()
        {
            if(this._timer != null)
            {
                this._timer.Abort();
            }
        }
    }
}
