/*
 * A full-system shield report: it links to its app report, holds the unit and side-display counts,
 * and owns the detected positions, detected units and recipients that the certificate model reads.
 * The constructor starts all three collections empty, but they are nullable and can be set to null
 * later.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using SOLSANEX.Model;

namespace SOLSANEX.SharedModels
{
    public class AppReportShieldFullSystemModel: BaseAppReportModel
    {
        public AppReportShieldFullSystemModel()
        {
            AppReportShieldFullSystemDetectedPosition = new HashSet<AppReportShieldFullSystemDetectedPositionModel>();
            AppReportShieldFullSystemDetectedUnit = new List<AppReportShieldFullSystemDetectedUnitModel>();
            AppReportShieldFullSystemRecipient = new List<AppReportShieldFullSystemRecipientModel>();
        }

        public System.Guid AppReportShieldFullSystemId { get; set; }
        public System.Guid AppReportId { get; set; }
        /// <summary>
        /// NumberOfUnits is valid only from 0 through 500 inclusive.
        /// </summary>
        [Range(0, 500)]
        public int NumberOfUnits { get; set; }
        public int? NumberOfSideDisplays { get; set; }

        public ICollection<AppReportShieldFullSystemDetectedPositionModel>? AppReportShieldFullSystemDetectedPosition { get; set; }

        public List<AppReportShieldFullSystemDetectedUnitModel>? AppReportShieldFullSystemDetectedUnit { get; set; }
        public List<AppReportShieldFullSystemRecipientModel>? AppReportShieldFullSystemRecipient { get; set; }

        public UserInfoModel? CreatedByNavigation { get; set; }
    }

}
