using System;
using System.Collections.Generic;
using SOLSANEX.SharedModels;

namespace Models
{
    /// <summary>
    /// A signals profile of a catalogue vehicle.
    /// </summary>
    public class Profile
    {
        public Guid vehicleSignalsProfileID { get; set; }

        /// <summary>
        /// The CanMessage (canMessageID) each signal is read from; null when it has none.
        /// </summary>
        public Guid? speedCanMsgID { get; set; }
        public Guid? blinkerRightCanMsgID { get; set; }
        public Guid? blinkerLeftCanMsgID { get; set; }
        public Guid? wipersCanMsgID { get; set; }
        public Guid? brakeCanMsgID { get; set; }
        public Guid? highBeamCanMsgID { get; set; }

        /// <summary>
        /// Further messages of the profile, each named by the vehicle field it carries.
        /// </summary>
        public List<ProfileCanMessage> vehicleSignalsProfileCanMessages { get; set; }

        public string CanHighWireDescription { get; set; }
        public string CanLowWireDescription { get; set; }
        public string CanWiresDescription { get; set; }
        public string canHighODBIIPin { get; set; }
        public string canLowODBIIPin { get; set; }
        public string profileDescription { get; set; }

        public CanBaudrate canBaudrate { get; set; }

        public SignalCommunicationBusTypeModel signalcommunicationbustype { get; set; }

        public ProfilePictureStruct[] profilePictures { get; set; }
    }
}
