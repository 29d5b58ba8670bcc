/*
 * Reads one reporting reason as an id and its text. Both keys are optional, leaving Id 0 and
 * Reason null when missing, so an id of 0 cannot be told apart from an absent one.
 */
using System;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class ReportingReason : IReportingReason, IJSonReadable
    {
        private const string IdKey = "id";
        private const string ReasonKey = "reason";

        public int Id { get; private set; }

        public string Reason { get; private set; }

        public void Read(IJSonObject input)
        {
            if (input.Contains(IdKey))
            {
                Id = input[IdKey].Int32Value;
            }

            if (input.Contains(ReasonKey))
            {
                Reason = input[ReasonKey].StringValue;
            }
        }
    }
}
