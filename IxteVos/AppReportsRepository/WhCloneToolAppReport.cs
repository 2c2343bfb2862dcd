/*
 * WH clone tool report: an AppReportWhCloneToolModel sent with SendAppReportWHCloneTool. It is
 * stored under a WhCloneToolAppReport folder because the base receives no name.
 */
using SOLSANEX.SharedModels;
using AlvoMex;
using DataLayer;

namespace IxteVos.AppReportsRepository
{
    public class WhCloneToolAppReport : AbstractAppReport
    {
        public WhCloneToolAppReport() : base()
        {

        }

        protected override DataRequest_e ReportDataRequest => DataRequest_e.SendAppReportWHCloneTool;

        public override void OnStageLeave(StageReport report)
        {
            base.OnStageLeave(report);
        }

        protected override BaseAppReportModel InitIReportModel()
        {
            return new AppReportWhCloneToolModel();
        }
    }
}
