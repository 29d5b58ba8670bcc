/*
 * Reads the chat reporting reasons from an optional JSON array. When the key is missing,
 * ReportingReasons stays null rather than empty.
 */
using CodeTitans.JSon;
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class ChatSettings : IChatSettings
	{
		private const string ReportingReasonsKey = "reporting_reasons";

		public IEnumerable<IReportingReason> ReportingReasons { get; private set; }

		public void Read(IJSonObject input)
		{
			if (input.Contains(ReportingReasonsKey))
			{
				ReportingReasons = ReadReportingReasons(input[ReportingReasonsKey]);
			}
		}

		/// <summary>
		/// Walks the array in order and builds each non-null entry with Json.ToObject, skipping
		/// null entries. It returns a list that is empty for an empty array.
		/// </summary>
		private ICollection<IReportingReason> ReadReportingReasons(IJSonObject reportingReasonsJsonObject)
		{
			var reportingReasons = new List<IReportingReason>();

			foreach (IJSonObject reportingReasonJsonNode in reportingReasonsJsonObject.ArrayItems)
			{
				if (reportingReasonJsonNode != null)
				{
					reportingReasons.Add(Json.ToObject<ReportingReason>(reportingReasonJsonNode));
				}
			}

			return reportingReasons;
		}
	}
}
