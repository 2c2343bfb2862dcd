/*
 * Shield full-system report: an AppReportShieldFullSystemModel sent with
 * SendAppReportShieldFullSystem. SystemValidationToolAppReport uses the same model type with a
 * different request, so the two differ only in where they are sent and stored.
 */
using SOLSANEX.SharedModels;
using AlvoMex;
using DataLayer;

namespace IxteVos.AppReportsRepository
{
    /// <summary>
    /// ShieldValidatorAppReport
    /// </summary>
    public class ShieldValidatorAppReport : AbstractAppReport
    {
        public ShieldValidatorAppReport() : base()
        {
        }
        protected override DataRequest_e ReportDataRequest => DataRequest_e.SendAppReportShieldFullSystem; // send report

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
