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
        /// The CAN messages (CanMessage.canMessageID) of the profile's signals.
        /// </summary>
        public Guid? speedCanMsgID { get; set; }

        public Guid? blinkerRightCanMsgID { get; set; }

        public Guid? blinkerLeftCanMsgID { get; set; }

        public Guid? wipersCanMsgID { get; set; }

        public Guid? brakeCanMsgID { get; set; }

        public Guid? highBeamCanMsgID { get; set; }

        /// <summary>
        /// Further CAN messages of the profile, each named by the unit's signal field (e.g. "reverseGear").
        /// </summary>
        public List<ProfileCanMessage> vehicleSignalsProfileCanMessages { get; set; } = new List<ProfileCanMessage>();

        public CanBaudrate canBaudrate { get; set; } = new CanBaudrate();

        public SignalCommunicationBusTypeModel signalcommunicationbustype { get; set; } = new SignalCommunicationBusTypeModel();

        public string profileDescription { get; set; }

        public string CanWiresDescription { get; set; }

        public string CanHighWireDescription { get; set; }

        public string CanLowWireDescription { get; set; }

        public string canHighODBIIPin { get; set; }

        public string canLowODBIIPin { get; set; }

        public ProfilePictureStruct[] profilePictures { get; set; } = new ProfilePictureStruct[0];
    }
}
