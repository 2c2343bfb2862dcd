using System;

namespace Models
{
    /// <summary>
    /// A vehicle of the catalogue, filled from the back-end's JSON (camel-case names).
    /// </summary>
    public class VehicleInfo
    {
        public Guid manufacturerID { get; set; }

        public string modelName { get; set; }

        public string productionYearBegin { get; set; }

        public string productionYearEnd { get; set; }

        public Guid vehicleID { get; set; }

        public Guid? engineType { get; set; }

        public int? engineCapacity { get; set; }

        public Guid? productionCountryID { get; set; }

        public string trim { get; set; }

        /// <summary>
        /// The ids of the vehicle's signals profiles (Profile.vehicleSignalsProfileID).
        /// </summary>
        public Guid?[] canProfiles { get; set; } = new Guid?[0];

        public string vehiclePictureGeneralPath { get; set; }

        /// <summary>
        /// Pulses of the analog speed wire (VSS); 0 when unknown.
        /// </summary>
        public int speedAnalogVSS { get; set; }

        /// <summary>
        /// Where each signal can be wired analog: SignalSource.VehicleInfo when this vehicle's
        /// record describes the wire.
        /// </summary>
        public ulong? speedAnalog { get; set; }
        public ulong? blinkerRightAnalog { get; set; }
        public ulong? blinkerLeftAnalog { get; set; }
        public ulong? wipersAnalog { get; set; }
        public ulong? brakeAnalog { get; set; }
        public ulong? highBeamAnalog { get; set; }

        public string speedAnalogDescription { get; set; }
        public string speedAnalogPicturePath { get; set; }
        public string blinkerRightAnalogDescription { get; set; }
        public string blinkerLeftAnalogDescription { get; set; }
        public string wipersAnalogDescription { get; set; }
        public string brakeAnalogDescription { get; set; }
        public string highBeamAnalogDescription { get; set; }

        public bool IHCAvailable { get; set; }
        public string IHCDescription { get; set; }
        public string IHCPicturePath { get; set; }
    }
}
