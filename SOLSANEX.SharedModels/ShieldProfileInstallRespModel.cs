/*
 * Returns an installation key together with one shield profile unit in a single response.
 */
using System;

namespace SOLSANEX.SharedModels
{
    public class ShieldProfileInstallRespModel
    {
        // Installation Key
        public Guid InstallationKey { get; set; }
        public ShieldProfileUnitModel ShieldProfileUnit { get; set; }
    }
}
