/*
 * Holds one jackpot's current state read from JSON: template id, starting fund, current value,
 * scalable flag and a list of per-tier statuses. The timestamp comes from the caller at
 * construction and is not read from the object itself. Read sets only the scalar fields whose keys
 * are present, and appends tier statuses from the instances array.
 */
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class JackpotStatus : IJackpotStatus
	{
        private const string TemplateIdKey = "template_id";
        private const string StartingFundKey = "starting_fund";
        private const string ValueKey = "value";
        private const string JackpotTierStatusesKey = "instances";
        private const string ScalableKey = "scalable";

        /// <summary>
        /// Created once in the constructor, appended to by each Read and never cleared, so repeated
        /// reads add their entries to the existing ones.
        /// </summary>
        private readonly List<IJackpotTierStatus> _jackpotTierStatuses;

        public JackpotStatus(System.DateTime? timestamp)
        {
            Timestamp = timestamp;
            _jackpotTierStatuses = new List<IJackpotTierStatus>();
        }
                
        public int TemplateId { get; private set; }
        public long StartingFund  { get; private set; }
        public long Value  { get; private set; }        
        public bool IsScalable { get; private set; }
        
        public System.DateTime? Timestamp { get; }
        /// <summary>
        /// Returns the backing list itself, not a copy or a read-only view.
        /// </summary>
        public ICollection<IJackpotTierStatus> JackpotTierStatuses => _jackpotTierStatuses;

        public void Read(IJSonObject input)
        {
            if (input.Contains(TemplateIdKey))
            {
                TemplateId = input[TemplateIdKey].Int32Value;
            }

            if (input.Contains(StartingFundKey))
            {
                StartingFund = input[StartingFundKey].Int64Value;
            }

            if (input.Contains(ValueKey))
            {
                Value = input[ValueKey].Int64Value;
            }
            
            if (input.Contains(JackpotTierStatusesKey))
            {
                ReadJackpotTierStatuses(input[JackpotTierStatusesKey]);
            }
            // IsScalable is false both when the key is missing and when it holds false.
            IsScalable = input.Contains(ScalableKey) && input[ScalableKey].BooleanValue;
        }
        
		private void ReadJackpotTierStatuses(IJSonObject input)
        {
            foreach (IJSonObject item in input.ArrayItems)
            {
                JackpotTierStatus status = new JackpotTierStatus();
                status.Read(item);
                _jackpotTierStatuses.Add(status);
            }
        }

    }
}
