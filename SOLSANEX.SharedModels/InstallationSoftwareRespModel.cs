/*
 * Groups a software group name with its version details and a list of app versions. The nested
 * details and the list start null.
 */
using SOLSANEX.Model.Validation;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels
{
    public class InstallationSoftwareRespModel
    {
        public string InstalaltionSoftwareGroupName { get; set; }
        public InstallationSoftwareVersionsDetailsModel InstallationSoftwareVersion { get; set; }
        public List<InstallationSoftwareAppVersionModel> InstallationSoftwareAppVersion { get; set; }
    }
}
