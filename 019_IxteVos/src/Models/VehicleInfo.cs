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
    }
}
