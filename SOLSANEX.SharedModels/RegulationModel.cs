using System;

namespace SOLSANEX.SharedModels
{
    /// <summary>
    /// Regulation row of the regulations list.
    /// </summary>
    public class RegulationModel
    {
        public Guid RegulationID { get; set; }

        public String Name { get; set; }

        public String Description { get; set; }
    }
}
