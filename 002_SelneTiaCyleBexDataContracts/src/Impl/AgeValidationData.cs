/*
 * Reads an age-validation result, a status string and an optional unblock time, after the
 * inherited ErrorableData.Read has run on the same object.
 */
using System;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class AgeValidationData : ErrorableData, IAgeValidationData
    {
        private const string StatusKey = "status";
        private const string UnblockByKey = "unblock_by";
        public string Status { get; private set; }
        public DateTime? UnblockBy { get; private set; }

        public override void Read(IJSonObject input)
        {
            base.Read(input);
            if (input.Contains(StatusKey))
                Status = input[StatusKey].StringValue;
            // UnblockBy stays null when the key is missing or holds JSON null. Otherwise the value
            // is converted from an epoch time.
            if (input.Contains(UnblockByKey) && !input[UnblockByKey].IsNull)
                UnblockBy = Json.ToDateTimeFromEpoch(input[UnblockByKey]);
        }
    }
}
