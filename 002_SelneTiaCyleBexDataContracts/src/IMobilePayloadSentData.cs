namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// The data model that is send to the client every time a payment is created
    /// </summary>
    public interface IMobilePayloadSentData : IErrorableData
    {
        /// <summary>
        /// The user information
        /// </summary>
        IPlayer User { get; }

        /// <summary>
        /// The CRM for this to be sent to the QA Console
        /// </summary>
        ICrm Crm { get; }
    }
}
