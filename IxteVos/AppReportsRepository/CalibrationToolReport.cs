/*
 * Calibration tool report that uses the wizard model and the SendAppReportWizard request, the same
 * pair WizardAppReport uses, but stores its files under its own type-named folder.
 */
using DataLayer;
using SOLSANEX.SharedModels;
using AlvoMex;
using Newtonsoft.Json;

namespace IxteVos.AppReportsRepository
{
    public class CalibrationToolReport : AbstractAppReport
    {
       public CalibrationToolReport() : base()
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
