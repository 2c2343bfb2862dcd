/*
 * Represents one unit detected in a full system: its serial number, optional installation key and
 * app report, master flag, and field and file collections. The certificate code keys its unit maps
 * by SerialNumber and treats a null or Guid.Empty AppReportId as a unit without an app report.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using SOLSANEX.Model;
using SOLSANEX.Model.Validation;

namespace SOLSANEX.SharedModels
{
    public class AppReportShieldFullSystemDetectedUnitModel
    {
        public AppReportShieldFullSystemDetectedUnitModel()
        {
            // Both collections start empty, so a unit with no loaded fields or files still gives
            // an empty loop instead of a null.
            AppReportShieldFullSystemDetectedUnitField = new HashSet<AppReportShieldFullSystemDetectedUnitFieldModel>();
            AppReportShieldFullSystemDetectedUnitFile = new HashSet<AppReportShieldFullSystemDetectedUnitFileModel>();
        }

        [MaxLength(20)]
        [AlphaNumericRegx]
        public string SerialNumber { get; set; } = null!;
        public System.Guid? InstallationKey { get; set; }
        public bool IsMaster { get; set; }
        public System.Guid? AppReportId { get; set; }

        public AppReportModelExt? AppReport { get; set; }

        public ICollection<AppReportShieldFullSystemDetectedUnitFieldModel> AppReportShieldFullSystemDetectedUnitField { get; set; }

        public ICollection<AppReportShieldFullSystemDetectedUnitFileModel> AppReportShieldFullSystemDetectedUnitFile { get; set; }
    }
}
