/*
 * Extends the base app report with wizard results: an optional vehicle profile link, optional
 * source ids for six signals, and a list of per-signal source entries.
 */
using SOLSANEX.Model.Validation;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLSANEX.SharedModels
{
    public class AppReportWizardModel : BaseAppReportModel
    {
        public Guid? VehicleProfileLinkId { get; set; }

        public Guid? SpeedSourceId { get; set; }
        public Guid? BlinkLeftSourceId { get; set; }
        public Guid? BlinkRightSourceId { get; set; }
        public Guid? HighBeamSourceId { get; set; }
        public Guid? BrakeSourceId { get; set; }
        public Guid? WipersSourceId { get; set; }

        public List<AppReportWizardSignalSourceModel> AppReportWizardSignalSource { get; set; }

        /// <summary>
        /// Starts the list empty rather than null, so a fresh model can be added to or iterated at
        /// once; a caller may still assign null later.
        /// </summary>
        public AppReportWizardModel()
        {
            AppReportWizardSignalSource = new List<AppReportWizardSignalSourceModel>();
        }
    }

}
