/*
 * Certification tool report: builds an AppReportCertToolModel, sends it with the
 * SendAppCertToolReport request, and on stage leave only saves, as the base class does.
 */
using AlvoMex;
using DataLayer;
using SOLSANEX.SharedModels;

namespace IxteVos.AppReportsRepository
{
    public class CertificationToolAppReport : AbstractAppReport
    {
        public CertificationToolAppReport() : base()
        {
        }

        protected override DataRequest_e ReportDataRequest => DataRequest_e.SendAppCertToolReport;

        protected override BaseAppReportModel InitIReportModel()
        {
            return new AppReportCertToolModel();
        }

        public override void OnStageLeave(StageReport report)
        {
            base.OnStageLeave(report);
        }
    }
}
