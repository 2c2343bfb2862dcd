/*
 * Settings of one app, identified by their own id and by the app id, with two boolean switches.
 */
using System;

namespace SOLSANEX.SharedModels
{
    public class InstallationSoftwareAppSettingsModel
    {
        public Guid InstallationSoftwareAppSettingsId { get; set; }      
        public Guid InstallationSoftwareAppId { get; set; }
        public bool IsLockedRegulation { get; set; }
        public bool IsRequireFullInstallation { get; set; }
    }
}
