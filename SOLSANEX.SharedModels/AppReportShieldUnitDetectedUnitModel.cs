/*
 * One unit detected by a single shield unit report, with a serial number of at most 20 characters,
 * an installation key and a master flag.
 */
using System;
using System.ComponentModel.DataAnnotations;
using SOLSANEX.Model;
using SOLSANEX.Model.Validation;

namespace SOLSANEX.SharedModels
{
    public class AppReportShieldUnitDetectedUnitModel: BaseAppReportModel
    {
        public Guid AppReportShieldUnitDetectedUnitId { get; set; }
        public Guid AppReportShieldUnitId { get; set; }
        [MaxLength(20)]
        [AlphaNumericRegx]
        public string SerialNumber { get; set; } = null!;
        /// <summary>
        /// Unlike the full-system detected unit, this installation key is not nullable.
        /// </summary>
        public Guid InstallationKey { get; set; }
        public bool IsMaster { get; set; }
    }
}
