using System;

namespace SOLSANEX.SharedModels
{
    /// <summary>
    /// Signal Type Model (Same as LkSignalCommunicationType)
    /// </summary>
    public class SignalTypeModel
    {
        /// <summary>
        /// Signal type lookup.
        /// </summary>
        public Guid SignalTypeId { get; set; }

        public string SignalName { get; set; }
    }
}
