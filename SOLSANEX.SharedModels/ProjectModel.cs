using System;
using System.Collections.Generic;

namespace SOLSANEX.SharedModels
{
    /// <summary>
    /// Project with its fleets and profiles.
    /// </summary>
    public class ProjectModel
    {
        public String Name { get; set; }

        public List<ProjectFleetModel> ProjectFleet { get; set; }

        public List<ShieldProfileModel> ShieldProfile { get; set; }
    }
}
