using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using AlvoMex;
using IxteVos;
using Models;

namespace Apps.SharedStages.VehicleSelection
{
    /// <summary>
    /// The vehicle and signals profile chosen in the vehicle selection, with the source chosen for each signal.
    /// </summary>
    public class SelectedProfile
    {
        /// <param name="profile">null for a vehicle without CAN profiles: then no signal can come from the CAN2 bus.</param>
        /// <param name="canMessages">The vehicle's CAN messages, which the profile names by id.</param>
        public SelectedProfile(VehicleInfo vehicleInfo, Profile profile, List<CanMessage> canMessages)
        {
            SelectedVehicleInfo = vehicleInfo;
            SelectedProfileInfo = profile;

            Signals = new List<Signal>()
            {
                new Signal(SignalType_e.VehicleSpeed, "Speed", GetCanMessage(canMessages, profile?.speedCanMsgID)),
                new Signal(SignalType_e.Turn_Indicator_Left, "BlinkLeft", GetCanMessage(canMessages, profile?.blinkerLeftCanMsgID)),
                new Signal(SignalType_e.Turn_Indicator_Right, "BlinkRight", GetCanMessage(canMessages, profile?.blinkerRightCanMsgID)),
                new Signal(SignalType_e.Brake, "Brake", GetCanMessage(canMessages, profile?.brakeCanMsgID)),
                new Signal(SignalType_e.HighBeamOn, "HighBeam", GetCanMessage(canMessages, profile?.highBeamCanMsgID)),
                new Signal(SignalType_e.WipersOn, "Wipers", GetCanMessage(canMessages, profile?.wipersCanMsgID)),
                new Signal(SignalType_e.ReverseGear, "ReverseGear", GetProfileCanMessage(profile, "reverseGear")),
                new Signal(SignalType_e.CruiseControl, "CruiseControl", GetProfileCanMessage(profile, "cruiseControl")),
                new Signal(SignalType_e.AcceleratorPedalPressed, "AcceleratorPedalPressed", GetProfileCanMessage(profile, "acceleratorPedal"))
            };
        }

        public VehicleInfo SelectedVehicleInfo { get; private set; }

        public Profile SelectedProfileInfo { get; private set; }

        public List<Signal> Signals { get; private set; }

        /// <summary>
        /// J1939 and ECAN buses use extended (29-bit) CAN identifiers.
        /// </summary>
        public bool IsExtended
        {
            get
            {
                string bus = SelectedProfileInfo?.signalcommunicationbustype?.signalCommunicationBusName?.ToUpper();
                return bus == "J1939" || bus == "ECAN";
            }
        }

        /// <summary>
        /// The unit's etc/GS_CAN2.csv: the CAN messages of the signals taken from the CAN2 bus (Digital), each once.
        /// </summary>
        public string GetGS_Can2File()
        {
            StringBuilder file = new StringBuilder(CanMessage.CsvHeader);
            foreach (CanMessage canMessage in Signals.Where(x => x.SelectedSource == SignalSource_e.Digital).Select(x => x.CanMessage).Distinct())
            {
                file.Append(canMessage.ToString());
            }
            return file.ToString();
        }

        private static CanMessage GetCanMessage(List<CanMessage> canMessages, Guid? canMessageId)
        {
            if (canMessageId == null)
                return null;
            return canMessages.FirstOrDefault(x => x.canMessageID == canMessageId && x.deleted != true);
        }

        private static CanMessage GetProfileCanMessage(Profile profile, string fieldName)
        {
            return profile?.vehicleSignalsProfileCanMessages?.FirstOrDefault(x => string.Equals(x.fieldName, fieldName, StringComparison.OrdinalIgnoreCase));
        }
    }
}
