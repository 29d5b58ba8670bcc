/*
 * Reads CRM settings from one JSON object: two URLs, an interval, a queue limit and an optional
 * availability value.
 */
using System;

using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class CrmConfiguration : ICrmConfiguration
	{
		public string CrmActionUrl { get; private set; }
		
		public string PromotionUrl { get; private set; }
		
		public int IntervalTime { get; private set; }
		
		public int MaxCrmQueue { get; private set; }
		
		public int? AvailableFor { get; private set; }

		public void Read(IJSonObject input)
		{
			CrmActionUrl = input["crm_action_url"].StringValue;
			PromotionUrl = input["promotion_url"].StringValue;
			IntervalTime = input["interval_time"].Int32Value;
			MaxCrmQueue = input["max_crm_queue"].Int32Value;
			// Only available_for is guarded, and it stays null when the key is missing or holds
			// JSON null. The four keys above are read without a presence check.
			if (input.Contains("available_for") && !input["available_for"].IsNull)
			{
				AvailableFor = input["available_for"].Int32Value;
			}
		}
	}
}
