/*
 * Id, name and version text of one InstallationSoftwareDictVer entry.
 */
using System;

namespace SOLSANEX.SharedModels
{
    public class InstallationSoftwareDictVerModel
    {
        public Guid InstallationSoftwareDictVerId { get; set; }
        public string Name { get; set; }
        public string Version { get; set; }
    }
}
