/*
 * Clone tool report: pairs an AppReportCloneToolModel with the SendAppReportCloneTool request. Its
 * stage-leave override only calls the base save, and files go under a CloneToolAppReport folder.
 */
using SOLSANEX.SharedModels;
using AlvoMex;
using DataLayer;

namespace IxteVos.AppReportsRepository
{
    public class CloneToolAppReport : AbstractAppReport
    {
        public CloneToolAppReport() : base()
        {

        }

        protected override DataRequest_e ReportDataRequest => DataRequest_e.SendAppReportCloneTool;

        public override void OnStageLeave(StageReport report)
        {
            base.OnStageLeave(report);
        }

        protected override BaseAppReportModel InitIReportModel()
        {
            return new AppReportCloneToolModel();
        }
    }
}
