/*
 * Links an app version to a software group. It holds both ids, the group name and the nested app
 * version, which starts null.
 */
using System;

namespace SOLSANEX.SharedModels
{
    public class InstallationSoftwareAppGroupVersionModel
    {
        public Guid InstallationSoftwareAppGroupVersionId { get; set; }
        public Guid InstallationSoftwareAppVersionsId { get; set; }
        public Guid InstalaltionSoftwareGroupId { get; set; }
        public string InstalaltionSoftwareGroupGroupName { get; set; }
        public InstallationSoftwareAppVersionModel InstallationSoftwareAppVersion { get; set; }
    }
}
