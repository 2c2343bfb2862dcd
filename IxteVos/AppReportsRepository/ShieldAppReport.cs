/*
 * Shield unit report: creates an AppReportShieldUnitModel and sends it with
 * SendAppReportShieldUnit. Files land in a ShieldAppReport folder because no report name is passed
 * to the base.
 */
using SOLSANEX.SharedModels;
using AlvoMex;
using DataLayer;

namespace IxteVos.AppReportsRepository
{
    /// <summary>
    /// ShieldAppReport
    /// </summary>
    public class ShieldAppReport : AbstractAppReport
    {
        public ShieldAppReport() : base()
        {
        }
        protected override DataRequest_e ReportDataRequest => DataRequest_e.SendAppReportShieldUnit; // send report

        protected override BaseAppReportModel InitIReportModel()
        {
            return new AppReportShieldUnitModel();
        }

        public override void OnStageLeave(StageReport report)
        {
            base.OnStageLeave(report);
        }
    }
}
