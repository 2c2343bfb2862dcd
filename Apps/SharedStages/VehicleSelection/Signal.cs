using System.Collections.Generic;
using AlvoMex;
using IxteVos;
using Models;

namespace Apps.SharedStages.VehicleSelection
{
    /// <summary>
    /// One vehicle signal of the selected profile: the sources the vehicle offers for it and the one chosen.
    /// </summary>
    public class Signal
    {
        public Signal(SignalType_e signalType, string reportSignalName, CanMessage canMessage)
        {
            SignalType = signalType;
            ReportSignalName = reportSignalName;
            CanMessage = canMessage;

            // The CAN2 bus only when the profile carries the signal's message; the unit's AUX wire for any on/off
            // signal (the analog speed wire is offered by the stage itself); speed cannot be left out.
            SupportedSources = new List<SignalSource_e>();
            if (canMessage != null)
                SupportedSources.Add(SignalSource_e.Digital);
            if (signalType != SignalType_e.VehicleSpeed)
            {
                SupportedSources.Add(SignalSource_e.Aux);
                SupportedSources.Add(SignalSource_e.AuxInvert);
                SupportedSources.Add(SignalSource_e.Disabled);
            }
            SelectedSource = canMessage != null ? SignalSource_e.Digital : SignalSource_e.Disabled;
        }

        public SignalType_e SignalType { get; private set; }

        /// <summary>
        /// The SignalName of the back-end's signal type (LookupTables.SignalTypes).
        /// </summary>
        public string ReportSignalName { get; private set; }

        /// <summary>
        /// The profile's CAN message of the signal; null when it has none.
        /// </summary>
        public CanMessage CanMessage { get; private set; }

        public List<SignalSource_e> SupportedSources { get; private set; }

        public SignalSource_e SelectedSource { get; set; }
    }
}
