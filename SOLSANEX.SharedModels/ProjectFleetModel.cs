using System;

namespace SOLSANEX.SharedModels
{
    /// <summary>
    /// Fleet of a project.
    /// </summary>
    public class ProjectFleetModel
    {
        public Guid ProjectFleetId { get; set; }

        public String FleetName { get; set; }
    }
}
