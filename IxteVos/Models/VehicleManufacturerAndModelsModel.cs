using System.Collections.Generic;
using SOLSANEX.SharedModels;

namespace Models
{
    /// <summary>
    /// A manufacturer of the vehicle catalogue with its models (one VehicleInfo per model name).
    /// </summary>
    public class VehicleManufacturerAndModelsModel
    {
        public VehicleManufacturerModel Manufacturer { get; set; }

        public List<VehicleInfo> VehicleInfo { get; set; }
    }
}
