/*
 * Lookup entry pairing a communication bus type id with its name.
 */
using System;

namespace SOLSANEX.SharedModels
{
    public class SignalCommunicationBusTypeModel
    {
        public Guid signalCommunicationBusTypeID { get; set; }
        public string signalCommunicationBusName { get; set; }
    }
}
