/*
 * A single shield unit report with an optional profile unit and installation key, a master flag,
 * and the units it detected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using SOLSANEX.Model;

namespace SOLSANEX.SharedModels
{
    public class AppReportShieldUnitModel: BaseAppReportModel
    {
        public AppReportShieldUnitModel()
        {
            AppReportShieldUnitDetectedUnit = new List<AppReportShieldUnitDetectedUnitModel>();
        }

        public Guid? ShieldProfileUnitId { get; set; }
        public Guid? InstallationKey { get; set; }
        public bool IsEmptyInstallationKey
        {
            // Null and Guid.Empty both count as having no installation key.
            get => InstallationKey == null || InstallationKey == Guid.Empty;
        }
        public bool IsMaster { get; set; }
        public List<AppReportShieldUnitDetectedUnitModel> AppReportShieldUnitDetectedUnit { get; set; }
    }
}
