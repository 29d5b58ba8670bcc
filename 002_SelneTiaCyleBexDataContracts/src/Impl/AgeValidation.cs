/*
 * Reads age-validation settings from a JSON object: whether to validate, the minimum age, the
 * number of retries allowed, and the URL used for validation.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class AgeValidation : IAgeValidation, IJSonReadable
    {
        private const string PerformAgeValidationKey = "perform_age_validation";
        private const string MinimumAgeKey = "minimum_age";
        private const string AllowedRetriesKey = "allowed_retries";
        private const string ValidateAgeUrlKey = "validate_age_url";
        public bool PerformAgeValidation { get; private set; }
        public int MinimumAge { get; private set; }
        public int AllowedRetries { get; private set; }
        public string ValidateAgeUrl { get; private set; }

        public void Read(IJSonObject input)
        {
            // Only this flag is reset to false when its key is absent. The other three properties
            // keep their previous values, which are 0, 0 and null on a fresh instance.
            PerformAgeValidation = input.Contains(PerformAgeValidationKey)
                ? input[PerformAgeValidationKey].BooleanValue
                : false;
            if (input.Contains(MinimumAgeKey))
                MinimumAge = input[MinimumAgeKey].Int32Value;
            if (input.Contains(AllowedRetriesKey))
                AllowedRetries = input[AllowedRetriesKey].Int32Value;
            if (input.Contains(ValidateAgeUrlKey))
                ValidateAgeUrl = input[ValidateAgeUrlKey].StringValue;
        }
    }
}
