/*
 * Holds a trading status as two Int64 values and converts it to and from a JSON object. Write
 * emits the duplicate_balance and time_until_next_trade members in that order, and Read takes them
 * back by key.
 */
using System;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.Infrastructure.Rest;

namespace SelneTia.CyleBex.Collectables.Model.Impl
{
    public class TradingStatus : ITradingStatus, CodeTitans.JSon.IJSonSerializable, CodeTitans.JSon.IJSonWritable, CodeTitans.JSon.IJSonReadable
    {
        private const String DuplicateBalanceKey = "duplicate_balance";
        private const String TimeUntilNextTradeKey = "time_until_next_trade";

        public TradingStatus()
        {
        }

        public Int64 DuplicateBalance { get; set; }

        public Int64 TimeUntilNextTrade { get; set; }

        /// <summary>
        /// Looks up both members by key and reads each as an Int64. Other members of the input
        /// object are never read, so extra members have no effect.
        /// </summary>
        public virtual void Read(CodeTitans.JSon.IJSonObject input)
        {
            CodeTitans.JSon.IJSonObject inputChild;
            inputChild = input[DuplicateBalanceKey];
            this.DuplicateBalance = inputChild.Int64Value;
            inputChild = input[TimeUntilNextTradeKey];
            this.TimeUntilNextTrade = inputChild.Int64Value;
        }

        public virtual void Write(CodeTitans.JSon.IJSonWriter output)
        {
            output.WriteMember(TradingStatus.DuplicateBalanceKey, this.DuplicateBalance);
            output.WriteMember(TradingStatus.TimeUntilNextTradeKey, this.TimeUntilNextTrade);
        }

        public override String ToString()
        {
            return ToJson();
        }

        /// <summary>
        /// Wraps Write in a fresh root object. The using block closes that object before
        /// writer.ToString reads the text, so a balance of 5 and a wait of 60 yield one object with
        /// exactly those two members.
        /// </summary>
        public String ToJson()
        {
            CodeTitans.JSon.JSonWriter writer;
            writer = new CodeTitans.JSon.JSonWriter();
            using (CodeTitans.JSon.IJSonWriterObjectItem objectWriter = writer.WriteObject())
            {
                objectWriter.Write(this);
            }
            return writer.ToString();
        }
    }
    
}
