/*
 * Wizard report extras: an optional vehicle profile link id and the reported signal sources.
 */
using System;
using System.Collections.Generic;

namespace SOLSANEX.SharedModels {
    public class AppReportWizardDetailsModel {
        public Guid? VehicleProfileLinkId { get; set; }
        public List<AppReportWizardSignalSourceViewModel> AppReportWizardSignalSource { get; set; }
    }
}
