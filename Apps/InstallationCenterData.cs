using System.Collections.Generic;
using Models;
using SOLSANEX.SharedModels;

namespace Apps
{
    /// <summary>
    /// What the Installation Center hands to a tool (as JSON, through the tool's AppDomain): the
    /// logged-in user, the back-end's lookup tables, the server and token, and what the tools share.
    /// </summary>
    public class InstallationCenterData
    {
        public InstCenterInitModel LookupTables { get; set; }

        public ME8SystemInfo SystemInfo { get; set; } = new ME8SystemInfo();

        public UserInfo UserInfo { get; set; }

        public List<string> FeaturesDenied { get; set; } = new List<string>();

        public SelectedVehicle selectedVehicle { get; set; }

        /// <summary>
        /// The tool that opened this one ("IC" for the Installation Center itself).
        /// </summary>
        public string FromTool { get; set; }

        public SiteModel SelectedSite { get; set; }

        public string WebServiceUrl { get; set; }

        public string BackOfficeUrl { get; set; }

        public string AccessToken { get; set; }
    }

    /// <summary>
    /// The logged-in user, with the roles of the login and the units the user chose.
    /// </summary>
    public class UserInfo : UserInfoModel
    {
        public List<string> UserRoles { get; set; } = new List<string>();

        public bool? UseImperialUnits { get; set; }
    }

    /// <summary>
    /// The vehicle chosen in one tool and handed on to the next.
    /// </summary>
    public class SelectedVehicle
    {
        public string ProjectName { get; set; }
        public string ManufacturerName { get; set; }
        public string VehicleModelName { get; set; }
        public int ProductionYear { get; set; }
        public string EngineType { get; set; }
        public string EngineCapacity { get; set; }
        public string ProductionCountry { get; set; }
        public string Trim { get; set; }
        public string Profile { get; set; }

        public override string ToString()
        {
            return ManufacturerName + " " + VehicleModelName + " " + ProductionYear;
        }
    }
}
