using System.Collections.Generic;
using SOLSANEX.SharedModels;

namespace Models
{
    /// <summary>
    /// A chosen vehicle of the catalogue: its manufacturer, vehicle record, signals profile (null
    /// when the vehicle has none) and the CAN messages of that profile.
    /// </summary>
    public class ProfileData
    {
        public VehicleManufacturerModel Manufacturer { get; set; }

        public VehicleInfo VehicleInfo { get; set; }

        public Profile Profile { get; set; }

        public List<CanMessage> CanMessages { get; set; } = new List<CanMessage>();
    }
}
