/*
 * Wizard report: an AppReportWizardModel sent with SendAppReportWizard, the same pair
 * CalibrationToolReport uses. On stage leave it only saves through the base class.
 */
using SOLSANEX.SharedModels;
using AlvoMex;
using DataLayer;

namespace IxteVos.AppReportsRepository
{
    public class WizardAppReport : AbstractAppReport
    {
        public WizardAppReport() : base()
        {
        }

        protected override DataRequest_e ReportDataRequest => DataRequest_e.SendAppReportWizard;

        protected override BaseAppReportModel InitIReportModel()
        {
            return new AppReportWizardModel();
        }

        public override void OnStageLeave(StageReport report)
        {
            base.OnStageLeave(report);
        }
    }
}
