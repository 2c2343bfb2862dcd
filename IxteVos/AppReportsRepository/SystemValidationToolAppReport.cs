/*
 * System validation tool report: reuses the shield full-system model but sends it with
 * SendAppSystemValidationToolReport. On stage leave it only saves the file through the base class.
 */
using SOLSANEX.SharedModels;
using AlvoMex;
using DataLayer;

namespace IxteVos.AppReportsRepository
{
    public class SystemValidationToolAppReport : AbstractAppReport
    {
        public SystemValidationToolAppReport() : base()
        {
        }
        protected override DataRequest_e ReportDataRequest => DataRequest_e.SendAppSystemValidationToolReport; // send report

        protected override BaseAppReportModel InitIReportModel()
        {
            return new AppReportShieldFullSystemModel();
        }

        public override void OnStageLeave(StageReport report)
        {
            base.OnStageLeave(report);
        }
    }
}
