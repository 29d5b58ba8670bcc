/*
 * Holds one event's fields (timestamp, location, action and item details, an argument change and
 * new value, device and network text) and writes or reads them as flat JSON members. The timestamp
 * is kept as whole seconds since 1970 in an int field, and the Timestamp property converts to and
 * from DateTime. Write skips null strings and zero numbers, so such values are simply absent from
 * the output. Read turns most absent members back into null or 0.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    #region Using Directives

    using System;

    #endregion

    internal class EventData : IEventData
    {
        /// <summary>
        /// Holds seconds counted from the Unix epoch expressed in local time. As an int it holds at
        /// most 2,147,483,647 seconds, about 68 years past 1970, and 0 means no timestamp to Write.
        /// </summary>
        private int _timestamp;
        private const string TimestampKey = "timestamp";
        private const string LocationKey = "location";
        private const string ActionTypeKey = "action_type";
        private const string ItemIdKey = "item_id";
        private const string ItemTypeKey = "item_type";
        private const string ArgumentTypeKey = "argument_type"; 
        private const string ArgumentChangeKey = "argument_change";
        private const string ArgumentNewValueKey = "argument_new_value";
        private const string DeviceOsKey = "device_os";
        private const string NetworkKey = "network";
        private const string DeviceHighLevelKey = "device_high_level";

        #region Implemented Interfaces

        #region IJSonSerializable

        /// <summary>
        /// Every member is optional in the output. Null strings and zero numbers are skipped, so
        /// Read restores them as null or 0.
        /// </summary>
        public void Write(IJSonWriter output)
        {
            // This tests the raw field, not the property, so an event exactly at the epoch (0
            // seconds) is omitted like an unset one.
            if (_timestamp != 0)
            {
                output.WriteMember(TimestampKey, this.Timestamp);
            }
            if (this.Location != null)
            {
                output.WriteMember(LocationKey, this.Location);
            }
            if (this.ActionType != null)
            {
                output.WriteMember(ActionTypeKey, this.ActionType);
            }
            if (this.ItemType != null)
            {
                output.WriteMember(ItemTypeKey, this.ItemType);
            }
            if (this.ItemId != null)
            {
                output.WriteMember(ItemIdKey, this.ItemId);
            }
            if (ArgumentType != null)
            {
                output.WriteMember(ArgumentTypeKey, this.ArgumentType);
            }
            // A change of 0 is not written, so Read cannot tell it apart from no change being
            // given; both come back as 0. ArgumentNewValue behaves the same way.
            if (ArgumentChange != 0)
            {
                output.WriteMember(ArgumentChangeKey, this.ArgumentChange);
            }
            if (ArgumentNewValue != 0)
            {
                output.WriteMember(ArgumentNewValueKey, this.ArgumentNewValue);
            }
            if (DeviceOs != null)
            {
                output.WriteMember(DeviceOsKey, this.DeviceOs);
            }
            if (Network != null)
            {
                output.WriteMember(NetworkKey, this.Network);
            }
            if (DeviceHighLevel != null)
            {
                output.WriteMember(DeviceHighLevelKey, this.DeviceHighLevel);
            }
        }
        /// <summary>
        /// Each member not found is reset to null or 0, so a reused instance carries those values
        /// over from nothing. Network and DeviceHighLevel are the exceptions and keep their earlier
        /// values when missing.
        /// </summary>
        public void Read(IJSonObject input)
        {
            if ( input.Contains( TimestampKey))
            {
                this._timestamp = input[TimestampKey].Int32Value;
            }
            else
            {
                _timestamp = 0;
            }

            if (input.Contains(LocationKey))
            {
                this.Location = input[LocationKey].StringValue;
            }
            else
            {
                this.Location = null;
            }

            if (input.Contains(ActionTypeKey))
            {
                this.ActionType = input[ActionTypeKey].StringValue;
            }
            else
            {
                this.ActionType= null;
            }

            if (input.Contains(ItemTypeKey))
            {
                this.ItemType = input[ItemTypeKey].StringValue;
            }
            else
            {
                this.ItemType = null;
            }

            if (input.Contains(ItemIdKey))
            {
                this.ItemId = input[ItemIdKey].StringValue;
            }
            else
            {
                this.ItemId= null;
            }

            if (input.Contains(ArgumentTypeKey))
            {
                ArgumentType = input[ArgumentTypeKey].StringValue;
            }
            else
            {
                ArgumentType = null;
            }

            if (input.Contains(ArgumentChangeKey))
            {
                ArgumentChange = input[ArgumentChangeKey].Int64Value;
            }
            else
            {
                ArgumentChange = 0;
            }

            if (input.Contains(ArgumentNewValueKey))
            {
                ArgumentNewValue = input[ArgumentNewValueKey].Int64Value;
            }
            else
            {
                ArgumentNewValue = 0;
            }

            if (input.Contains(DeviceOsKey))
            {
                DeviceOs = input[DeviceOsKey].StringValue;
            }
            else
            {
                DeviceOs = null;
            }

            // Unlike the members above, there is no else branch here, so a missing network leaves
            // the previous value in place.
            if (input.Contains(NetworkKey))
            {
                Network = input[NetworkKey].StringValue;
            }

            if (input.Contains(DeviceHighLevelKey))
            {
                DeviceHighLevel = input[DeviceHighLevelKey].StringValue;
            }
        }

        #endregion

        #endregion

        public DateTime Timestamp
        {
            get{
                // The epoch is built with Kind Unspecified, which ToLocalTime treats as UTC and
                // converts to local time. The result is therefore local, and for example
                // _timestamp 60 gives one minute after the epoch in local time.
                var t = new DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime();
                return t.AddSeconds(_timestamp);
            }
            set{
                var t = new DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime();
                // Both sides are in local time before subtracting. The cast drops fractional
                // seconds toward zero, so a value 90.7 seconds past the epoch stores 90.
                var span = (value.ToLocalTime() - t);
                _timestamp = (int)span.TotalSeconds;
            }
        }

        public string Location { get; set; }

        public string ActionType { get; set; }

        public string ItemType { get; set; }

        public string ItemId { get; set; }

        public string ArgumentType { get; set; }

        public long ArgumentChange { get; set; }

        public long ArgumentNewValue { get; set; }

        public string DeviceOs { get; set; }

        public string Network { get; set; }

        public string DeviceHighLevel { get; set; }
    }
}
