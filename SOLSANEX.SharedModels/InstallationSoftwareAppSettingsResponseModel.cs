/*
 * Groups an app's setting params and files into two dictionaries keyed by string.
 */
using System.Collections.Generic;

namespace SOLSANEX.SharedModels
{
    public class InstallationSoftwareAppSettingsResponseModel
    {
        /// <summary>
        /// Both dictionaries start empty. They use the default case-sensitive string comparer, so
        /// keys that differ only in case are distinct entries.
        /// </summary>
        public InstallationSoftwareAppSettingsResponseModel()
        {
            Params = new Dictionary<string, InstallationSoftwareAppSettingsParamResponseModel>();
            Files = new Dictionary<string, InstallationSoftwareAppSettingsFileResponseModel>();
        }
        public Dictionary<string, InstallationSoftwareAppSettingsParamResponseModel> Params { get; set; }
        public Dictionary<string, InstallationSoftwareAppSettingsFileResponseModel> Files { get; set; }
    }
}
